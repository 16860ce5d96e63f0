/*
 * Raises OnTouch when a 3D collider tagged "Player" enters this trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class GuideScript : MonoBehaviour
{
    public UnityEvent OnTouch;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            OnTouch.Invoke();
    }
}
