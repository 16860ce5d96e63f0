/*
 * Raises OnPlaceDron when a 3D collider tagged "Player" enters this trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class EndPanel : MonoBehaviour
{
    public UnityEvent OnPlaceDron;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            OnPlaceDron.Invoke();
        }
    }
}
