/*
 * Base for inspectable tools: tapping one moves it to the camera's show position and opens its
 * description, and tapping it again selects it in the inventory and moves it back. Only one item
 * is inspected at a time, because opening one calls OnMissTouch on the item currently being
 * inspected. Movement runs as a coroutine that interpolates position and rotation over
 * _itemMoveSpeed seconds, starting from wherever the item is. The begin, continue and end touch
 * hooks are empty for subclasses to override.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace JALLAREX.Medicine.Items{
public class Item : MonoBehaviour
{
    [SerializeField] protected string _itemName;
    [SerializeField] protected string _itemDescription;
    [SerializeField] protected float _itemMoveSpeed;
    [SerializeField] protected Sprite _itemImage;
    /// <summary>
    /// True while the item is at the show position with its description open; this decides what the
    /// next tap does.
    /// </summary>
    private bool ifDescriptionIsShown;
    private Vector3 startPosition;
    private Quaternion startRotation;
    public string NameItem{
        get{ return _itemName; }
    }
    public string DescItem{
        get{ return _itemDescription; }
    }
    public Sprite ImgItem{
        get{ return _itemImage; }
    }


    protected virtual void Start()
    {
        // Home pose that every return move targets.
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    protected virtual void OnTouch()
    {
        if (ifDescriptionIsShown)
        {
            Inventory.INVENTORY.SelectItem(this);

            CameraManager.CAM_MANAGER.HideItemDesc();
            ifDescriptionIsShown = false;
            StartCoroutine(MoveObject(startPosition, startRotation));
        }
        else
        {

            if (CameraManager.CAM_MANAGER.CurrentInspectItem != null)
            {

                CameraManager.CAM_MANAGER.CurrentInspectItem.OnMissTouch();
            }
            // Stops a return move still in progress, so two moves do not both drive the transform.
            StopAllCoroutines();
            CameraManager.CAM_MANAGER.ShowItemDesc(this);
            StartCoroutine(MoveObject(CameraManager.CAM_MANAGER.ItemShowPosition.position, CameraManager.CAM_MANAGER.ItemShowPosition.rotation));
            ifDescriptionIsShown = true;
        }
    }
    /// <summary>
    /// Sends the item home only if it is the one being inspected; Bandage calls this after
    /// rejecting a placement.
    /// </summary>
    public virtual void OnMissTouch()
    {
        if (CameraManager.CAM_MANAGER.CurrentInspectItem != this) return;
        CameraManager.CAM_MANAGER.HideItemDesc();
        ifDescriptionIsShown = false;
        StartCoroutine(MoveObject(startPosition, startRotation));

    }
    /// <summary>
    /// _itemMoveSpeed is a duration, not a speed: with 0.5 the item reaches pos after about half a
    /// second, and with 0 or less the loop is skipped and it snaps there.
    /// </summary>
    private IEnumerator MoveObject(Vector3 pos, Quaternion rot)
    {
        Vector3 oldPos = transform.position;
        Quaternion oldRot = transform.rotation;
        float timer = 0f;
        while (timer < _itemMoveSpeed)
        {
            transform.position = Vector3.Lerp(oldPos, pos, timer / _itemMoveSpeed);
            transform.rotation = Quaternion.Lerp(oldRot, rot, timer / _itemMoveSpeed);
            timer += Time.deltaTime;
            yield return null;
        }
        // The last lerp step stops short of 1, so these assignments land exactly on the target.
        transform.rotation = rot;
        transform.position = pos;
        Debug.Log(pos.ToString() + "    " + startPosition.ToString());
    }

    public void OnObjectTouch()
    {
        OnTouch();
    }
    public virtual void OnBeginTouch()
    {

    }
    public virtual void OnContinueTouch(Vector3 coords)
    {
    }
    public virtual void OnEndTouch()
    {

    }
}
}
