/*
 * Activates the assigned character object when this object's collider is clicked.
 */
using UnityEngine;

public class MFCEvent : MonoBehaviour
{
    [SerializeField] private GameObject _valentinaCharacter;
    private void OnMouseDown()
    {
        _valentinaCharacter.SetActive(true);
    }
}
