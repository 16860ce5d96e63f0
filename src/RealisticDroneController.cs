/*
 * Flies a Rigidbody drone from two on-screen joysticks plus the keyboard. FixedUpdate applies
 * movement force, yaw and smoothed tilt only while no flip is pending or running. Hover lift and
 * braking run on every physics step. StartFlip opens a timed window in Update, where a strong
 * move-joystick push picks an axis and starts the PerformFlip coroutine. That coroutine spins the
 * drone 360 degrees. EnableLeftJoystickRotation arms a yaw check that raises
 * OnRotationQuestComplete after a turn of more than 100 degrees.
 */
using UnityEngine;
using UnityEngine.Events;

public class RealisticDroneController : MonoBehaviour
{
    [Header("Joysticks")]
    [SerializeField] private Joystick _moveJoystick;
    [SerializeField] private Joystick _rotateJoystick;

    [Header("Movement Settings")]
    [SerializeField] private float _moveSpeed = 10f;
    [SerializeField] private float _rotateSpeed = 80f;
    [SerializeField] private float _liftSpeed = 6f;
    [SerializeField] private float _tiltAmount = 20f;
    [SerializeField] private float _tiltSmooth = 5f;

    [Header("Hover Settings")]
    [SerializeField] private float _hoverForce = 9.81f;
    [SerializeField] private float _hoverDamp = 0.5f;

    [Header("Braking Settings")]
    [SerializeField] private float _brakeForce = 5f;

    [Header("Flip Settings")]
    [SerializeField] private float _flipDuration = 0.8f;
    [SerializeField] private float _flipBoostForce = 3f;
    [SerializeField] private float _flipInputThreshold = 0.5f;
    [SerializeField] private float _flipWaitTime = 1f;

    [Header("Effects")]
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private AudioClip _flipSound;
    [SerializeField] private ParticleSystem _flipParticles;


    private Rigidbody _rb;
    /// <summary>
    /// Target roll and pitch, written by HandleMovement and read by HandleTilt, so FixedUpdate must
    /// run movement before tilt.
    /// </summary>
    private float _currentRollAngle;
    private float _currentPitchAngle;
    private bool _isFlipping;
    /// <summary>
    /// True from StartFlip until flip input or timeout; while set, FixedUpdate skips movement,
    /// rotation and tilt.
    /// </summary>
    private bool _isWaitingForFlip;
    private float _flipWaitTimer;
    /// <summary>
    /// Makes OnFirstFlip fire only on the first flip of this component's lifetime.
    /// </summary>
    private bool firstTimeFlip = true;

    /// <summary>
    /// Set, together with the pastRotation baseline, by EnableLeftJoystickRotation and cleared once
    /// the turn is done.
    /// </summary>
    private bool needToRotateToContinue = false;
    private Quaternion pastRotation;

    public UnityEvent OnRotationQuestComplete;
    public UnityEvent OnFirstFlip;

    private void Start()
    {
        _rb = GetComponent<Rigidbody>();
        // Adds a Rigidbody if none exists, so the force code below always has a body.
        if (_rb == null)
        {
            _rb = gameObject.AddComponent<Rigidbody>();
        }
        _rb.useGravity = true;
    }


    private void Update()
    {
        if (_isWaitingForFlip)
        {
            // Logic for flips, if they are
            _flipWaitTimer += Time.deltaTime;

            // The window counts frame time; with _flipWaitTime 1, input is polled for about one
            // second.
            if (_flipWaitTimer <= _flipWaitTime)
            {
                // We are waiting for input
                float horizontal = _moveJoystick.Horizontal;
                float vertical = _moveJoystick.Vertical;

                // Either axis past the threshold triggers a flip. For example, horizontal 0.3 and
                // vertical -0.8 passes on vertical.
                if (Mathf.Abs(horizontal) > _flipInputThreshold || Mathf.Abs(vertical) > _flipInputThreshold)
                {
                    ExecuteFlip(horizontal, vertical);
                    // StartCoroutine runs PerformFlip up to its first yield at once, so
                    // _isFlipping is already true here and movement stays blocked.
                    _isWaitingForFlip = false;
                }
            }
            else
            {
                // Time out
                _isWaitingForFlip = false;
                Debug.Log("Flip canceled - no input");
            }
        }
    }

    private void FixedUpdate()
    {
        if (!_isFlipping && !_isWaitingForFlip)
        {
            HandleMovement();
            HandleRotation();
            HandleTilt();
        }
        // Hover and braking keep running during flips and flip waits.
        HandleHover();
        HandleBraking();

        CheckIfGuideNeedForRotation();
    }

    private void CheckIfGuideNeedForRotation()
    {
        if(needToRotateToContinue == false)
        {
            return;
        }

        // Compares the shortest angle between the two yaws, so crossing north counts as the real
        // turn; for example 350 to 10 gives 20.
        if (Mathf.Abs(Mathf.DeltaAngle(pastRotation.eulerAngles.y, transform.eulerAngles.y)) > 100)
        {
            // Turns the check off and shows the move joystick again before raising the event.
            needToRotateToContinue = false;
            EnableLeftJoystickMovement(true);
            OnRotationQuestComplete.Invoke();
        }
    }

    private void HandleMovement()
    {
        // Get joystick input
        float vertical = _moveJoystick.Vertical;
        float horizontal = _moveJoystick.Horizontal;

        // Calculate movement direction
        Vector3 moveDir = (transform.forward * vertical + transform.right * horizontal);
        // Normalizing means any nonzero stick gives the full _moveSpeed force; stick size only
        // affects tilt. A zero stick normalizes to zero, so no force is added.
        _rb.AddForce(moveDir.normalized * _moveSpeed);

        // Calculate tilt based on movement
        _currentRollAngle = -horizontal * _tiltAmount;
        _currentPitchAngle = vertical * _tiltAmount;

        // Keyboard force is added on top of the joystick force, so together they can reach twice
        // _moveSpeed; keys do not change tilt.
        float horizontalKeyboard = Input.GetAxis("Horizontal");
        float verticalKeyboard = Input.GetAxis("Vertical");

        // 2. Просчитываем направление полёта
        // transform.forward — смотрит куда смотрит сам дрон
        // transform.right — смотрит влево или вправо
        Vector3 keyMoveDir = (transform.forward * verticalKeyboard + transform.right * horizontalKeyboard);

        // 3. Придаём телу дрона физическое ускорение
        // normalized нужно что бы диагональ (от; до) была равномерной как и прямые
        // если этого не сделать то диагональ будет быстрее потому что будет (0,7 + 0,7)
        _rb.AddForce(keyMoveDir.normalized * _moveSpeed);
    }

    private void HandleRotation()
    {
        float horizontal = _rotateJoystick.Horizontal;
        // Time.deltaTime inside FixedUpdate returns the fixed step, so _rotateSpeed is in degrees
        // per second.
        transform.Rotate(Vector3.up * horizontal * _rotateSpeed * Time.deltaTime);
    }

    private void HandleTilt()
    {
        // Keeps the current yaw and blends pitch and roll toward the targets; at a 0.02 s step
        // with _tiltSmooth 5 the factor is 0.1.
        Quaternion tilt = Quaternion.Euler(_currentPitchAngle, transform.eulerAngles.y, _currentRollAngle);
        transform.rotation = Quaternion.Slerp(transform.rotation, tilt, Time.deltaTime * _tiltSmooth);
    }

    private void HandleHover()
    {
        float vertical = _rotateJoystick.Vertical;
        float verticalKeyBoard = 0;
        // Q lifts and E lowers; if both are held, Q wins.
        if (Input.GetKey(KeyCode.Q))
        {
            verticalKeyBoard = 1;
        }
        else if(Input.GetKey(KeyCode.E))
        {
            verticalKeyBoard = -1;
        }
        else
        {
            verticalKeyBoard = 0;
        }

        float hoverValue = verticalKeyBoard + vertical;
        // For example, joystick up at 1 plus Q at 1 gives 2, clamped to 1.
        hoverValue = Mathf.Clamp(hoverValue, -1f, 1);

        // Force is lift input plus _hoverForce minus damped vertical speed. With no input and no
        // vertical speed this is 9.81 up, which matches weight only for a mass-1 body under
        // default gravity. At vy 2 the damping subtracts 1.
        _rb.AddForce(Vector3.up * (hoverValue * _liftSpeed + _hoverForce - _rb.linearVelocity.y * _hoverDamp));
    }

    private void HandleBraking()
    {
        // Only the move joystick is checked, so braking also acts while flying by keyboard.
        if (_moveJoystick.Horizontal == 0 && _moveJoystick.Vertical == 0)
        {
            // y is zeroed after normalizing, so climbing or falling shrinks the horizontal brake
            // below _brakeForce; at rest the vector is zero.
            Vector3 brakeForce = -_rb.linearVelocity.normalized * _brakeForce;
            brakeForce.y = 0; // Don't interfere with hover
            _rb.AddForce(brakeForce);
        }
    }

    /// <summary>
    /// Ignores calls while a flip is pending or running.
    /// </summary>
    public void StartFlip()
    {
        if (_isFlipping || _isWaitingForFlip)
            return;

        _isWaitingForFlip = true;
        _flipWaitTimer = 0f;
        Debug.Log("Waiting for flip direction...");
    }

    private void ExecuteFlip(float horizontal, float vertical)
    {
        if (_isFlipping)
            return;

        // Determine flip direction based on joystick position
        Vector3 flipAxis = GetFlipAxis(horizontal, vertical);
        if (flipAxis != Vector3.zero)
        {
            StartCoroutine(PerformFlip(flipAxis));
        }

    }

    /// <summary>
    /// Ties go to the horizontal branch. A forward push spins about the local right axis; a right
    /// push spins about the back axis.
    /// </summary>
    private Vector3 GetFlipAxis(float horizontal, float vertical)
    {
        // Priority to vertical axis flips
        if (Mathf.Abs(vertical) > Mathf.Abs(horizontal))
        {
            return vertical > 0 ? Vector3.right : Vector3.left;
        }
        else
        {
            return horizontal > 0 ? Vector3.back : Vector3.forward;
        }
    }

    private System.Collections.IEnumerator PerformFlip(Vector3 axis)
    {
        if (firstTimeFlip == true)
        {
            firstTimeFlip = false;
            OnFirstFlip.Invoke();
        }
        _isFlipping = true;
        float elapsed = 0f;


        // An upward impulse at flip start gives height for the spin.
        _rb.AddForce(Vector3.up * _flipBoostForce, ForceMode.Impulse);


        if (_audioSource && _flipSound)
            _audioSource.PlayOneShot(_flipSound);

        while (elapsed < _flipDuration)
        {
            // Each frame turns a share of 360 degrees by frame time; with duration 0.8 and
            // deltaTime 0.016 that is 7.2 degrees.
            float step = 360f * (Time.deltaTime / _flipDuration);
            transform.Rotate(axis, step, Space.Self);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // eulerAngles lie in 0 to 360, so rounding to a multiple of 360 sends pitch and roll to 0
        // (for example, 355 becomes 360 and 170 becomes 0) while yaw is kept.
        transform.rotation = Quaternion.Euler(
            Mathf.Round(transform.eulerAngles.x / 360) * 360,
            transform.eulerAngles.y,
            Mathf.Round(transform.eulerAngles.z / 360) * 360
        );


        _isFlipping = false;
    }

    /// <summary>
    /// With true, the rotate joystick gets both axes and the yaw check arms from the current
    /// rotation; with false, it is limited to vertical lift and the check is cleared.
    /// </summary>
    public void EnableLeftJoystickRotation(bool enable)
    {
        if(enable == true)
        {
            _rotateJoystick.AxisOptions = AxisOptions.Both;
        }
        else
        {
            _rotateJoystick.AxisOptions = AxisOptions.Vertical;
        }
        needToRotateToContinue = enable;
        pastRotation = transform.rotation;

    }

    public void EnableLeftJoystickMovement(bool enable)
    {
        _moveJoystick.gameObject.SetActive(enable);
    }
}
