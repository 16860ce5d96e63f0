/*
 * Lets the player aim a bandage preview over body colliders by dragging, then confirm or reject
 * placing a copy there. Touch callbacks other than the miss are ignored unless the camera is at
 * one of the listed points. While dragging, a raycast against the body layer parents the preview
 * to the hit object, then positions and scales it using any BandageHelp on that collider for
 * offset and size. Releasing opens the confirmation UI at the last touch position. Confirming
 * clones the placed prefab with the preview's parent, position, rotation and scale, and both
 * confirm and reject hide and reset the preview.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using static Mono.Security.Cryptography.ModeWrapper;

namespace JALLAREX.Medicine.Items{
public class Bandage : Item
{
    [SerializeField] private GameObject _aimBandage;
    [SerializeField] private GameObject _placeBandage;
    [SerializeField] private GameObject _confirmUI;
    [SerializeField] private float _maxDistance;
    [SerializeField] private LayerMask _bodyLayerMask;
    [SerializeField] private List<Transform> _availableCamPoints;
    /// <summary>
    /// Preview scale captured in Start; BandageHelp sizes multiply from this base.
    /// </summary>
    private Vector3 startScale;
    private Vector3 lastMousePos;
    private List<BandageHelp> usedHelp = new List<BandageHelp>();

    /// <summary>
    /// Used as a flag: 1 lets the next release open the confirm UI, and it becomes 0 once the UI
    /// has opened. Only a miss touch away from the UI sets it back to 1.
    /// </summary>
    private int touchOutOfobject = 1;
    protected override void Start()
    {
        base.Start();
        startScale = _aimBandage.transform.localScale;
        _aimBandage.SetActive(false);
    }

    public override void OnContinueTouch(Vector3 coords)
    {
        if (!_availableCamPoints.Contains(CameraManager.CAM_MANAGER.GetTransfomPoint))
        {
            return;
        }
        // Kept for OnEndTouch, which places the confirm UI here, and for OnMissTouch, which checks
        // whether this point is over UI.
        lastMousePos = coords;
        Ray ray = Camera.main.ScreenPointToRay(coords);
        
        if (Physics.Raycast(ray, out RaycastHit hit,_maxDistance, _bodyLayerMask))
        {
            _aimBandage.SetActive(true);
            _aimBandage.transform.parent = hit.transform;
            // Only x follows the hit point; y and z come from the hit collider's transform, so the
            // preview sits on that part's axis.
            _aimBandage.transform.position = new Vector3(hit.point.x, hit.collider.transform.position.y, hit.collider.transform.position.z);
            var help = hit.collider.GetComponent<BandageHelp>();
            if (help != null)
            {
                // The position was set fresh above, so this offset is applied once per frame and
                // does not accumulate.
                _aimBandage.transform.position += help.AdditionalPosition;
                // usedHelp holds the last part only; it keeps the size from being applied again on
                // every drag frame over that part.
                if (usedHelp.Contains(help))
                {
                   return; 
                }
                // Resetting to startScale first stops sizes from compounding, e.g. moving from a
                // part with size 2 to one with 1.5 gives 1.5 times startScale, not 3.
                if (_aimBandage.transform.localScale != startScale)
                {
                    _aimBandage.transform.localScale = startScale;
                }
                _aimBandage.transform.localScale *= help.BandageSize;
                usedHelp.Clear();
                usedHelp.Add(help);
            }
            else
            {
                // Parts without BandageHelp get the unscaled preview, and the last part is
                // forgotten, so returning to a sized part rescales it.
                _aimBandage.transform.localScale = startScale;
                usedHelp.Clear();
            }
        }
    }
    public override void OnEndTouch()
    {
        if (!_availableCamPoints.Contains(CameraManager.CAM_MANAGER.GetTransfomPoint))
        {
            return;
        }
        // Nothing opens if the drag never hit the body, because the preview is still inactive.
        if (_aimBandage.activeInHierarchy && touchOutOfobject == 1)
        {
            touchOutOfobject = 0;
            _confirmUI.transform.position = lastMousePos;
            _confirmUI.SetActive(true);
        }

    }
    public override void OnMissTouch()
    {
        // A touch over UI leaves any pending placement as it is.
        if (CameraManager.IsPointerOverUI(new Vector2(lastMousePos.x, lastMousePos.y)))
        {
            return;
        }
        touchOutOfobject = 1;
        print("OverHere");
        RejectPlacement();

        base.OnMissTouch();
    }
    private void HideAimBandage()
    {
        // Unparenting stops the preview from following the body part it last hit.
        _aimBandage.transform.parent = null;
        _aimBandage.transform.localScale = startScale;
        _aimBandage.SetActive(false);
        usedHelp.Clear();
    }
    private void PlaceBandage()
    {
        var placedBandage = Instantiate(_placeBandage, _aimBandage.transform.position, _aimBandage.transform.rotation);
        // Parented to the part the preview was on, so the bandage moves with it. Scale is copied
        // after parenting, so it matches the preview's local size under the same parent.
        placedBandage.transform.parent = _aimBandage.transform.parent;
        placedBandage.transform.localScale = _aimBandage.transform.localScale;
        placedBandage.SetActive(true);
        HideAimBandage();
    }
    public void ConfirmPlacement(){
        print("GOOd");
        PlaceBandage();
        _confirmUI.SetActive(false);
    }
    public void RejectPlacement(){
        HideAimBandage();
        _confirmUI.SetActive(false);
    }
}
}
