/*
 * On the first click, swaps in _sprite, disables its own collider and reports to its
 * WireCutterManager.
 */
using UnityEngine;

public class Wire : MonoBehaviour
{
    [SerializeField] private Sprite _sprite;
    
    private WireCutterManager _cutterManager;
    private bool isUse;
    private void OnMouseDown()
    {
       if(!isUse)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = _sprite;
            // Once the collider is off, no more clicks arrive; isUse guards the same case in code.
            gameObject.GetComponent<PolygonCollider2D>().enabled = false;
            _cutterManager.CheckWire();
            isUse = true;
        }
    }
    public void Initiliaze(WireCutterManager manager)
    {
        _cutterManager = manager;
        // Re-enables the collider so the wire becomes clickable once its manager is known.
        GetComponent<PolygonCollider2D>().enabled = true;
    }
}
