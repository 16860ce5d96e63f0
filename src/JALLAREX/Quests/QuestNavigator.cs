/*
 * Draws a two-point LineRenderer line at a fixed height from the player to a quest target.
 * SetDestination switches drawing on, and Update then refreshes both endpoints every _updateTime
 * seconds. EndDestination switches it off and moves both points to the origin. NAVIGATOR is set by
 * the first instance to run Start, and QuestManager calls EndDestination through it.
 */
using UnityEngine;

namespace JALLAREX.Quests
{
    public class QuestNavigator : MonoBehaviour
    {
        public static QuestNavigator NAVIGATOR;
        [SerializeField] GameObject _player;
        /// <summary>
        /// Seconds between redraws of the line.
        /// </summary>
        [SerializeField] float _updateTime = 1f;
        [SerializeField] float _groundPos = -4.1f;
        /// <summary>
        /// Countdown that keeps falling while drawing is off. A destination set after a long idle
        /// is therefore drawn on the next frame.
        /// </summary>
        private float waitUntil;

        private LineRenderer lineRenderer;

        private Vector3 destinPosition;
        private bool ifWorking;

        // Start is called before the first frame update
        void Start()
        {
            if(NAVIGATOR == null)
            {
                NAVIGATOR = this;
            }
            // Requires a LineRenderer on the same object; position indices 0 and 1 are written.
            lineRenderer = GetComponent<LineRenderer>();
            waitUntil = _updateTime;
        }

        // Update is called once per frame
        void Update()
        {
            waitUntil -= Time.deltaTime;
            if(waitUntil<=0 && ifWorking)
            {
                // The start point follows the player's x and z but uses _groundPos for height, so
                // both ends lie at the same level.
                lineRenderer.SetPosition(0, new Vector3(_player.transform.position.x, _groundPos, _player.transform.position.z));
                DrawPath();
                waitUntil = _updateTime;
            }
        }

        private void DrawPath()
        {
            destinPosition.y = _groundPos;
            lineRenderer.SetPosition(1, destinPosition);
        }

        /// <summary>
        /// x and z are taken from the target; the height stays at _groundPos.
        /// </summary>
        public void SetDestination(Vector3 destination)
        {
            destinPosition.x = destination.x;
            destinPosition.z = destination.z;
            ifWorking = true;
        }

        public void EndDestination()
        {
            // The stored destination is reset so that a later SetDestination, which only writes x
            // and z, does not reuse old values.
            destinPosition = Vector3.zero;
            ifWorking = false;

            lineRenderer.SetPosition(1, Vector3.zero);
            lineRenderer.SetPosition(0, Vector3.zero);
        }
    }
}
