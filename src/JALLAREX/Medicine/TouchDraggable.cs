/*
 * Rotates this rigidbody within yaw and pitch limits while the player drags a finger or the mouse
 * from a press that landed on it. A press raycasts from the main camera: hitting this body raises
 * OnTouch and starts a gesture, while any other press raises OnMissTouch. Each held frame adds the
 * screen movement to accumulated angles, clamps them, and moves the rigidbody to the base rotation
 * turned by those angles, so it never goes past the limits around its starting pose. Angular
 * damping is raised during a gesture and lowered when it ends.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JALLAREX.Medicine{
public class TouchDraggable : MonoBehaviour
{
    [SerializeField] private UnityEvent OnTouch;
    [SerializeField] private UnityEvent OnMissTouch;
    [Header("Настройки вращения")]
[SerializeField] private float _rotationSpeed = 0.2f;
    [SerializeField] private float _maxYawAngle = 45f; // вокруг Y
    [SerializeField] private float _maxPitchAngle = 30f; // вокруг X

    private Camera cam;
    private Rigidbody rb;
    private Quaternion baseRotation; // базовая ориентация — "прямо"
    /// <summary>
    /// Total turn away from baseRotation in degrees. It is kept across gestures, so a new drag
    /// continues from the last pose instead of snapping back.
    /// </summary>
    private float accumulatedYaw;
    private float accumulatedPitch;
    private bool isRotating = false;
    private Vector3 lastInputPos;

    void Start()
    {
        cam = Camera.main;
        rb = GetComponent<Rigidbody>();
        rb.interpolation = RigidbodyInterpolation.Interpolate;
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;

        // Запоминаем "прямое" положение
        baseRotation = transform.rotation.normalized;
        accumulatedYaw = 0f;
        accumulatedPitch = 0f;
        isRotating = false;
    }

    void Update()
    {
        // Mouse input and the first touch are merged into one down, held and up signal.
        bool inputDown = false, inputHeld = false, inputUp = false;
        Vector3 inputPos = Vector3.zero;

        // Унифицируем ввод
        inputDown = Input.GetMouseButtonDown(0) ||
                    (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
        inputHeld = Input.GetMouseButton(0) ||
                    (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved);
        inputUp = Input.GetMouseButtonUp(0) ||
                  (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);

        // The touch position is used whenever any finger is down.
        if (Input.touchCount > 0)
            inputPos = Input.GetTouch(0).position;
        else
            inputPos = Input.mousePosition;

        // Down is checked first, so a new press restarts the gesture even while one is running.
        if (inputDown)
        {
            StartRotationGesture(inputPos);
        }
        else if (inputHeld && isRotating)
        {
            UpdateRotationGesture(inputPos);
        }
        else if (inputUp && isRotating)
        {
            EndRotationGesture();
        }
    }

    void StartRotationGesture(Vector3 screenPos)
    {
        Ray ray = cam.ScreenPointToRay(screenPos);
        // hit.rigidbody is the body that a collider is attached to, so a press on any collider of
        // this body, including child colliders, counts.
        if (Physics.Raycast(ray, out RaycastHit hit) && hit.rigidbody == rb)
        {
            OnTouch.Invoke();
            isRotating = true;
            lastInputPos = screenPos;
            rb.angularDamping = 5f; // увеличим демпфирование во время вращения
        }
        else{
            OnMissTouch.Invoke();
        }
        
    }

    void UpdateRotationGesture(Vector3 screenPos)
    {
        Vector3 delta = screenPos - lastInputPos;

        // Поворот по горизонтали (Yaw) и вертикали (Pitch)
        float yaw = delta.x * _rotationSpeed;
        float pitch = -delta.y * _rotationSpeed; // минус, чтобы вверх двигал смартфон вверх

        // Ограничиваем углы независимо
        accumulatedYaw = Mathf.Clamp(accumulatedYaw + yaw, -_maxYawAngle, _maxYawAngle);
        accumulatedPitch = Mathf.Clamp(accumulatedPitch + pitch, -_maxPitchAngle, _maxPitchAngle);

        // Формируем целевую ориентацию: базовая + накопленные повороты вокруг локальных осей
        Quaternion yawRotation = Quaternion.Euler(accumulatedPitch, -accumulatedYaw, 0f);
        Quaternion targetRotation = (baseRotation * yawRotation).normalized;

        // The rotation is applied at the next physics step, and the interpolation set in Start
        // smooths it between frames.
        rb.MoveRotation(targetRotation); // плавный поворот

        // Because this is updated every frame, delta is the movement since the previous frame, not
        // since the press.
        lastInputPos = screenPos;
    }

    void EndRotationGesture()
    {
        isRotating = false;
        rb.angularDamping = 0.05f; // возвращаем мягкое демпфирование
    }
}
}
