/*
 * Moves the camera between scene points and shows a name and description panel for an inspected
 * item. GoToPoint stores the target in nextPoint and restarts the PointTransmition coroutine. That
 * coroutine blends position and rotation over _speedTransmition seconds, then sets the target pose
 * exactly. The back button shows at every target except _startPoint. ShowItemDesc and HideItemDesc
 * set and clear CurrentInspectItem along with the panel, and the static IsPointerOverUI lets other
 * scripts ignore taps that land on UI.
 */
using JALLAREX.Medicine.Items;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace JALLAREX.Medicine
{
    public class CameraManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance that runs Start; later instances leave it as it is.
        /// </summary>
        public static CameraManager CAM_MANAGER;

        /// <summary>
        /// Returns the latest target given to GoToPoint, or null before the first call.
        /// </summary>
        public Transform GetTransfomPoint => nextPoint;

        [SerializeField] private Transform _currentPoint;
        public Transform ItemShowPosition;
        [SerializeField] private float _speedTransmition;

        [SerializeField] private GameObject _itemDescUI;
        [SerializeField] private GameObject _backButton;
        [SerializeField] private TextMeshProUGUI _textName;
        [SerializeField] private TextMeshProUGUI _textDecription;

        [SerializeField] private Transform _startPoint;

        private Transform nextPoint;
        private Transform oldPos;

        private Camera cam;

        public Items.Item CurrentInspectItem;

        private void Start()
        {
            cam = GetComponent<Camera>();

            transform.position = _currentPoint.position;

            if (CAM_MANAGER == null)
            {
                CAM_MANAGER = this;
            }
        }

        public void GoToPoint(Transform point)
        {
            nextPoint = point;

            // Stopping first cancels a transition still in progress, so the new one starts from
            // the camera's current pose.
            StopAllCoroutines();
            StartCoroutine("PointTransmition");

            _backButton.SetActive(nextPoint != _startPoint);
        }

        public void ShowItemDesc(Item item)
        {
            CurrentInspectItem = item;

            _itemDescUI.SetActive(true);
            _textName.text = item.NameItem;
            _textDecription.text = item.DescItem;
        }

        public void HideItemDesc()
        {
            _itemDescUI.SetActive(false);
            CurrentInspectItem = null;
        }

        public static bool IsPointerOverUI(Vector2 screenPosition)
        {
            // The result is true when the mouse, or any active touch checked by its fingerId, is
            // over a UI object.
            bool isOverUI = EventSystem.current.IsPointerOverGameObject(); // Для мыши

            // Для сенсорного ввода
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
                {
                    isOverUI = true;
                }
            }

            return isOverUI;
        }

        private IEnumerator PointTransmition()
        {
            Vector3 startPos = transform.position;
            Quaternion startRot = transform.rotation;

            Quaternion targetRot = nextPoint.rotation;

            float elapsed = 0f;

            while (elapsed < _speedTransmition)
            {
                // _speedTransmition works as a duration: with 2, after 1 second t is 0.5 and the
                // camera is halfway. nextPoint.position is read on every frame, while the target
                // rotation was captured once.
                float t = elapsed / _speedTransmition;

                // Медленно и плавно двигаем камеру
                transform.position = Vector3.Lerp(startPos, nextPoint.position, t);
                transform.rotation = Quaternion.Slerp(startRot, targetRot, t);


                elapsed += Time.deltaTime;
                yield return null;
            }

            // t stays below 1 inside the loop, so the exact final pose is set here; a duration of
            // zero or less skips the loop and jumps straight to the target.
            transform.position = nextPoint.position;
            transform.rotation = targetRot;
        }
    }
}
