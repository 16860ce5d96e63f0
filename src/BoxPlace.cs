/*
 * Detects a box arriving at this spot, raises the placement event and destroys the box's joint so
 * it detaches from the player.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoxPlace : MonoBehaviour
{
    public UnityEvent OnPlaceBox;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<BoxConnect>() != null)
        {
            OnPlaceBox.Invoke();
            Destroy(collision.gameObject.GetComponent<FixedJoint>());
        }
    }
}
