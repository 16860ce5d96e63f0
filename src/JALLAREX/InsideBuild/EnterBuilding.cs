/*
 * Shows the inside-entry button while an object tagged Player is inside this 2D trigger, and hides
 * it again when that object leaves.
 */
using UnityEngine;

namespace JALLAREX.InsideBuild{
    public class EnterBuilding : MonoBehaviour
{
    [SerializeField] private GameObject _btnInside;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player")){
            _btnInside.SetActive(true);
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.CompareTag("Player")){
            _btnInside.SetActive(false);
        }
    }
}
}
