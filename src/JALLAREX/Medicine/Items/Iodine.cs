/*
 * Shows a pair of bottle objects when a touch begins, moves one of them under the finger on a
 * fixed depth plane while the touch continues, and hides both when it ends. Begin and continue are
 * ignored unless the camera is at a listed point, while ending hides both bottles in any case.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace JALLAREX.Medicine.Items
{
    public class Iodine : Item
    {

        [SerializeField] private GameObject _purrableBottle;
        [SerializeField] private GameObject _bottle;
        [SerializeField] private List<Transform> _availableCamPoints;
        public override void OnBeginTouch()
        {
            if (!_availableCamPoints.Contains(CameraManager.CAM_MANAGER.GetTransfomPoint))
            {
                return;
            }
            _bottle.transform.position = _purrableBottle.transform.position;
            _bottle.SetActive(true);
            _purrableBottle.SetActive(true);
        }

        public override void OnContinueTouch(Vector3 coords)
        {
            if (!_availableCamPoints.Contains(CameraManager.CAM_MANAGER.GetTransfomPoint))
            {
                return;
            }
            // The z passed here is the distance from the camera. The bottle then keeps its own z,
            // so only its x and y follow the touch.
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(coords.x, coords.y, -_purrableBottle.transform.position.z));
            _purrableBottle.transform.position = new Vector3(worldPos.x,worldPos.y, _purrableBottle.transform.position.z);
        }

        public override void OnEndTouch()
        {
            _purrableBottle.SetActive(false);
            _bottle.SetActive(false);
        }
    }
}
