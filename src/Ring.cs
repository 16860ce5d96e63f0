/*
 * Registers with RingManager.Instance on Start. When a "Player" 3D collider enters, it fires the
 * "Start" animation trigger and raises OnComeThrough. It then unregisters and destroys itself
 * after 1.2 seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public class Ring : MonoBehaviour
{
    public UnityEvent OnComeThrough;

    private void Start()
    {
        RingManager.Instance.AddMySelfToList(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            var animator = GetComponent<Animator>();
            animator.SetTrigger("Start");

            OnComeThrough.Invoke();

            RingManager.Instance.RemoveMySelfFromList(this);
            Destroy(gameObject, 1.2f);
        }
    }
}
