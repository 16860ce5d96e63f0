/*
 * Turns a slider into a target-setting control. ChangeSliderValue locks the slider and sets IfSet
 * once its value is strictly within _mistakeValue of _correctValue; otherwise it tints the
 * background by closeness. CatchAnElevator reads IfSet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JALLAREX.Elevator
{
    public class ElevSettiings : MonoBehaviour
    {
        [SerializeField] float _correctValue;
        [SerializeField] Image _background;
        [SerializeField] private float _mistakeValue = 0.05f;
        [SerializeField] Color _normalColor;
        [SerializeField] Color _correctColor;
        [SerializeField] UnityEvent _onComplete;
        public bool IfSet;
        private Slider slider;
        void Start()
        {
            slider = GetComponent<Slider>();
        }
        public void ChangeSliderValue()
        {
            float sliderValue = slider.value;
            if (sliderValue < _correctValue + _mistakeValue && sliderValue > _correctValue - _mistakeValue)
            {
                slider.interactable = false;
                _background.color = _correctColor;
                IfSet = true;
                _onComplete.Invoke();
            }
            else
            {
                // Lerp clamps its factor to 0..1. A distance of 0.2 gives a factor of 0.6 toward
                // _correctColor, and any distance of 0.5 or more gives _normalColor.
                _background.color = Color.Lerp(_normalColor, _correctColor,1 - 2*Mathf.Abs(_correctValue - sliderValue));
            }
        }
    }
}
