/*
 * Runs a two-slider timing game. Once every ElevSettiings slider is set, two values bounce between
 * 0 and 1 at random speeds, and Check wins if they are close when it is called.
 * CheckIfGameCanBeStarted starts the motion by setting ifStillPlaying, and Update moves the values
 * and mirrors them to the sliders. A win stops both values and turns both handles green.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JALLAREX.Elevator
{
    public class CatchAnElevator : MonoBehaviour
    {

        [SerializeField] Slider _sliderLeft;
        [SerializeField] Slider _sliderRight;
        [SerializeField] Image _handle;
        [SerializeField] Image _handle2;
        [SerializeField] float _leftValue;
        [SerializeField] float _rightValue;
        [SerializeField] float _mistakeValue;
        [SerializeField] ElevSettiings[] _settiings;
        [SerializeField] Vector2 _speedLimitations;
        [SerializeField] bool ifLeftGoingUp = true;
        [SerializeField] UnityEvent _onWin;
        [SerializeField] UnityEvent _onWinFirstGame;
        private bool ifRightGoingUp;
        float speedLeft;
        float speedRight;
        bool ifStillPlaying;
        void Start()
        {
            // Float Random.Range includes both ends, so each speed lies in [_speedLimitations.x,
            // _speedLimitations.y] units per second.
            speedLeft = Random.Range(_speedLimitations.x, _speedLimitations.y);
            speedRight = Random.Range(_speedLimitations.x, _speedLimitations.y);
            

        }

        public void CheckIfGameCanBeStarted()
        {
            // ifStillPlaying ends true only if every entry is set. With an empty array, it keeps
            // its old value.
            foreach (var item in _settiings)
            {
                if (!item.IfSet)
                {
                    ifStillPlaying = false;
                    break;
                }
                else
                {
                    ifStillPlaying = true;
                }
            }

            if (ifStillPlaying)
            {
                _onWinFirstGame.Invoke();
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (!ifStillPlaying)
            {
                return;
            }
            // Exact comparison works because the Clamp below pins the value to exactly 0 or 1 when
            // it overshoots. Example: 0.98 + 0.5 × 0.1 clamps to 1, so on the next frame the value
            // turns downward.
            if (_leftValue == 1)
            {
                ifLeftGoingUp = false;
            }
            else if(_leftValue == 0)
            {
                ifLeftGoingUp = true;
            }


            if (_rightValue == 0)
            {
                ifRightGoingUp = true;
            }
            else if (_rightValue == 1)
            {
                ifRightGoingUp = false;
            }

            _leftValue = Mathf.Clamp(_leftValue + (ifLeftGoingUp ? speedLeft : -speedLeft) * Time.deltaTime, 0, 1);
            _rightValue = Mathf.Clamp(_rightValue + (ifRightGoingUp ? speedRight : -speedRight) * Time.deltaTime, 0, 1);
            _sliderLeft.value = _leftValue;
            _sliderRight.value = _rightValue;
        }

        public void Check()
        {
            // The test amounts to |left − right| < _mistakeValue. With a margin of 0.05, 0.52
            // against 0.48 wins, but 0.55 against 0.48 does not.
            if (_leftValue < _rightValue + _mistakeValue && _leftValue > _rightValue - _mistakeValue || _rightValue < _leftValue + _mistakeValue && _rightValue > _leftValue - _mistakeValue)
            {
                ifStillPlaying = false;
                _onWin.Invoke();
                _sliderLeft.value = _sliderRight.value;
                _handle.color = Color.green;
                _handle2.color = Color.green;
            }
        }
    }
}
