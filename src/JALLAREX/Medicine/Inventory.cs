/*
 * Holds the selected item, shows its sprite in a UI image and passes pointer input to it each
 * frame. Update handles input only while an item is selected. A press outside UI calls
 * OnBeginTouch, and a held or moving pointer outside UI calls OnContinueTouch with the screen
 * position. A release calls OnEndTouch even over UI. SelectItem and DiselectItem keep SelectedItem
 * and the image in step.
 */
using UnityEngine;
using UnityEngine.UI;
using JALLAREX.Medicine.Items;

namespace JALLAREX.Medicine
{
    public class Inventory : MonoBehaviour
    {
        public static Inventory INVENTORY;

        public Item SelectedItem; // Выбранный предмет
        [SerializeField] private Image _imageItem;
        [SerializeField] private Sprite _nullImage;

        void Start()
        {
            if (INVENTORY == null)
            {
                INVENTORY = this;
            }
        }

        private void Update()
        {
            if (SelectedItem != null)
            {
                bool isTapNow = false;
                bool isTapUp = false;
                Vector3 inputPosition = Vector3.zero;

                bool isPressedMouse = Input.GetMouseButtonDown(0);
                bool isPressedTouch = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;

                isTapNow = Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved);
                isTapUp = Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);

                // Whenever any touch is active, the first touch's position is used instead of the
                // mouse position.
                if (Input.touchCount > 0) inputPosition = Input.GetTouch(0).position;
                else inputPosition = Input.mousePosition;

                // The else-if chain makes at most one call per frame; on the press frame
                // GetMouseButton is also true, but only OnBeginTouch runs.
                if ((isPressedMouse || isPressedTouch) && !CameraManager.IsPointerOverUI(new Vector2(inputPosition.x, inputPosition.y)))
                {
                    SelectedItem.OnBeginTouch();
                }
                else if (isTapNow && !CameraManager.IsPointerOverUI(new Vector2(inputPosition.x, inputPosition.y)))
                {
                    SelectedItem.OnContinueTouch(inputPosition);
                }
                else if (isTapUp)
                {
                    SelectedItem.OnEndTouch();
                }
            }
        }
        public void SelectItem(Item item)
        {
            if (SelectedItem != null)
                DiselectItem();

            SelectedItem = item;
            // item must not be null, because its sprite is read here.
            _imageItem.sprite = item.ImgItem;
        }

        public void DiselectItem()
        {
            if (SelectedItem == null) return;

            _imageItem.sprite = _nullImage;
            SelectedItem = null; // Сбрасываем выбор
        }
    }
}
