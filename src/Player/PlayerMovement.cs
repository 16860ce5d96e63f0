using UnityEngine;

namespace Player
{
    /// <summary>
    /// Walks the player along x with the joystick and faces the way it walks; stands still while a
    /// dialogue or cutscene runs.
    /// </summary>
    public class PlayerMovement : MonoBehaviour
    {
        [SerializeField] private Joystick _joystick;
        [SerializeField] private float _speed = 5f;

        /// <summary>
        /// A property so that a scene's UnityEvent can set it back to false.
        /// </summary>
        public bool IsScene { get; set; }

        private void Update()
        {
            float horizontal = _joystick.Horizontal;
            if (IsScene || horizontal == 0)
            {
                return;
            }
            transform.position += Vector3.right * horizontal * _speed * Time.deltaTime;
            Vector3 scale = transform.localScale;
            scale.x = Mathf.Abs(scale.x) * (horizontal > 0 ? 1 : -1);
            transform.localScale = scale;
        }
    }
}
