using UnityEngine;

namespace Environment.Heaven
{
    /// <summary>
    /// Moves the clouds along x at the speed GameTime sets.
    /// </summary>
    public class Sky : MonoBehaviour
    {
        private float speed;

        public void ChangeSpeed(float speed)
        {
            this.speed = speed;
        }

        private void Update()
        {
            transform.position += Vector3.right * speed * Time.deltaTime;
        }
    }
}
