/*
 * Walks an NPC horizontally toward the other side of x = 0 from where it starts. It flips the
 * sprite to match and destroys itself after lifetime seconds.
 */
using UnityEngine;

public class NPCBehavior : MonoBehaviour
{
    [SerializeField] private float speed = 2f;
    [SerializeField] private float lifetime = 5f;
    private Vector3 _direction;

    private void Start()
    {
        // At x exactly 0 it walks left while flipX stays false.
        _direction = transform.position.x < 0 ? Vector3.right : Vector3.left;
        GetComponent<SpriteRenderer>().flipX = transform.position.x > 0;
        Destroy(gameObject, lifetime);
    }

    private void Update()
    {
        transform.Translate(_direction * speed * Time.deltaTime);
    }
}
