/*
 * Active fires the jack-down event only when the MiniGameManager's current stage equals the stage
 * set for this jack.
 */
using UnityEngine;
using UnityEngine.Events;

public class JackController : MonoBehaviour
{
    [SerializeField] private int _needStage;
    [SerializeField] private MiniGameManager gameManager;

    [SerializeField] private UnityEvent _jackDown;

    public void Active()
    {
        if(_needStage == gameManager.currentStage)
        {
            _jackDown.Invoke();
        }
    }
}
