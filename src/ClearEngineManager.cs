/*
 * Each TouchClear call adds twice the frame time to the slider and fires the end event when the
 * value reads exactly 1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClearEngineManager : MonoBehaviour
{
    [SerializeField] private Slider _sliderFill;
    [SerializeField] private UnityEvent _onEndClearEngine;

    public void TouchClear()
    {
        _sliderFill.value += 2 * Time.deltaTime;
        if(_sliderFill.value == 1)
        {
            _onEndClearEngine.Invoke();
        }
    }
}
