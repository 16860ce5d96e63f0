/*
 * Plays the Animator state Salut while a Player-tagged collider is inside the trigger, and
 * switches back to Stay when it leaves.
 */
using UnityEngine;

public class GulsSalut : MonoBehaviour
{
    private Animator gulsAnim;
    private void Start()
    {
        // The Animator is fetched in Start, so triggers that fire before Start runs would find it
        // null.
        gulsAnim = GetComponent<Animator>();
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            gulsAnim.Play("Salut");
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            gulsAnim.Play("Stay");
        }
    }
}
