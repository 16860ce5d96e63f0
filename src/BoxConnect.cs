using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Box held in place by a FixedJoint until the player touches it within 2 units, then joined to the
/// player.
/// </summary>
public class BoxConnect : MonoBehaviour
{
    private FixedJoint fixedJoint;
    public UnityEvent OnPickUp;
    private Rigidbody rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            Debug.LogError("Rigidbody component not found on this object! Please add one.");
            // Stops before the joint setup when no Rigidbody is found.
            enabled = false;
            return;
        }

        fixedJoint = GetComponent<FixedJoint>();
        if (fixedJoint == null)
        {
            // Reuses an existing joint; with no connected body a FixedJoint pins the box to its
            // spot in the world.
            fixedJoint = gameObject.AddComponent<FixedJoint>();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Check if the colliding object is the player
        if (collision.gameObject.CompareTag("Player"))
        {
            // Check if the player has a Rigidbody component
            Rigidbody playerRb = collision.gameObject.GetComponent<Rigidbody>();
            if (playerRb != null)
            {
                // Check if the box is not already connected to another object; a placed box has
                // lost its joint and stays where it was placed.
                if (fixedJoint != null && fixedJoint.connectedBody == null)
                {
                    // Check if the player is within the connection distance
                    if (IsWithinConnectionDistance(collision.transform.position))
                    {
                        // OnPickUp fires before the box is moved and joined.
                        OnPickUp.Invoke();
                        // Snaps the box to the player's X and Z, keeping its own height, before
                        // the joint fixes that offset.
                        transform.position = new Vector3(collision.transform.position.x, transform.position.y, collision.transform.position.z);

                        // Connect the box to the player
                        Connect(playerRb);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Player Rigidbody not found.");
            }
        }
    }

    private bool IsWithinConnectionDistance(Vector3 playerPosition)
{
    // Calculate the distance between the box and the player
    float distance = Vector3.Distance(transform.position, playerPosition);
    
    // Check if the distance is within the connection distance threshold
    if (distance <= 2f)
    {
        return true;
    }

    return false;
}

    private void Connect(Rigidbody playerRb)
    {
        transform.GetComponent<Collider>().providesContacts = true;
        fixedJoint.connectedBody = playerRb;
        fixedJoint.breakForce = Mathf.Infinity; // Устанавливаем бесконечную силу разрыва
        fixedJoint.breakTorque = Mathf.Infinity; // Устанавливаем бесконечный крутящий момент разрыва
        fixedJoint.enableCollision = false; // Отключаем столкновения между соединёнными телами
        Debug.Log("Connected to player!");
    }
}
