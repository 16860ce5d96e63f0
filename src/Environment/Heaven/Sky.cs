using UnityEngine;

namespace Environment.Heaven
{
    /// <summary>
    /// Moves the clouds along x at the speed the scene gives; GameTime changes it.
    /// </summary>
    public class Sky : MonoBehaviour
    {
        [SerializeField] private float _speed;

        public void ChangeSpeed(float speed)
        {
            _speed = speed;
        }

        private void Update()
        {
            transform.position += Vector3.right * _speed * Time.deltaTime;
        }
    }
}
