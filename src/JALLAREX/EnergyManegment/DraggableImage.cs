/*
 * Runs a timed puzzle in which the player drags from this object to draw one line through every
 * lantern without crossing itself. linePoints holds the start point, each lantern touched in
 * order, and a moving tip at the pointer. UpdateLineRenderer copies these points to the
 * LineRenderer and colours the line by LineIntersectionChecker's verdict. Ending a drag wins when
 * every lantern is touched and the line has no crossings; otherwise it clears the line and turns
 * the lanterns off. The countdown in Update reloads the scene when it reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace JALLAREX.EnergyManegment
{
    public class DraggableImage : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Index 0 holds this object's position; during a drag, the last entry is the tip that
        /// follows the pointer.
        /// </summary>
        private List<Vector3> linePoints = new List<Vector3>();
        [SerializeField] private LineRenderer _lineRenderer;
        [SerializeField] private LayerMask _connectionLayer;
        [SerializeField] private List<GameObject> _lanterns;
        [SerializeField] private TextMeshProUGUI _timerText;
        [SerializeField] private float _timerTime;
        [SerializeField] UnityEvent OnWin;
        [SerializeField] UnityEvent OnFirstTouch;
        private bool isDragging = false;
        private bool isFirstTouch = true;
        private List<GameObject> touchedLanterns = new List<GameObject>();
        private void Start()
        {
            if (_lineRenderer == null)
            {
                Debug.LogError("LineDrawer: _lineRenderer не назначен!");
                this.enabled = false;
                return;
            }
            _lineRenderer.positionCount = 0;
            linePoints.Clear();

            linePoints.Add(transform.position);
            _lineRenderer.positionCount++;
            _lineRenderer.SetPosition(0, transform.position);
        }

        private void Update()
        {
            _timerTime -= Time.deltaTime;
            // Shows whole minutes and whole seconds without padding, so 125.7 shows as "2:5".
            _timerText.text = ((int)(_timerTime/60)).ToString() + ":" + ((int)(_timerTime % 60)).ToString();
            if (_timerTime <= 0)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            isDragging = true;
            linePoints.Add(transform.position);
            UpdateLineRenderer();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isDragging) return;
            Vector3 currentDragPos = Camera.main.ScreenToWorldPoint(eventData.position);
            currentDragPos.z = 0;
            // Only colliders on _connectionLayer under the pointer are found, and each lantern
            // counts once.
            Collider2D hit = Physics2D.OverlapPoint(currentDragPos, _connectionLayer);
            if (hit != null && _lanterns.Contains(hit.gameObject) && !touchedLanterns.Contains(hit.gameObject))
            {

                // The lantern's position is inserted before the tip, which the line below moves
                // to the pointer, so each touched lantern becomes a corner of the line.
                linePoints.Insert(linePoints.Count - 1, hit.transform.position);
                touchedLanterns.Add(hit.gameObject);
                hit.gameObject.GetComponent<Lanterns>().TurnOn();
                UpdateLineRenderer();
            }
            // The tip moves to the pointer on every drag event, whether or not a lantern was
            // reached.
            linePoints[linePoints.Count - 1] = currentDragPos;
            UpdateLineRenderer();
                
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Only distinct members of _lanterns are added to touchedLanterns, so equal counts
            // mean every lantern was reached. The crossing test runs on the renderer's points, tip
            // included.
            if (touchedLanterns.Count == _lanterns.Count && !LineIntersectionChecker.IsLineIntersectingItself(_lineRenderer))
            {
                // Dropping the tip makes the finished line end at the last lantern.
                _lineRenderer.positionCount -= 1;
                _lineRenderer.startColor = Color.green;
                OnWin.Invoke();
                return;
            }
            isDragging = false;
            linePoints.Clear();
            _lineRenderer.positionCount = 0;

            linePoints.Add(transform.position);
            _lineRenderer.positionCount++;
            _lineRenderer.SetPosition(0, transform.position);
            foreach (var item in touchedLanterns)
            {
                item.GetComponent<Lanterns>().TurnOff();
            }
            touchedLanterns.Clear();

        }
        private void UpdateLineRenderer()
        {

            // OnFirstTouch fires only once, on the first call here, which is the first drag begin.
            if (isFirstTouch)
            {
                OnFirstTouch.Invoke();
                isFirstTouch = false;
            }
            if (LineIntersectionChecker.IsLineIntersectingItself(_lineRenderer))
            {
                _lineRenderer.startColor = Color.red;
                _lineRenderer.endColor = Color.white;
            }
            else
            {
                _lineRenderer.startColor = Color.cyan;
                _lineRenderer.endColor = new Color(102f / 255f, 219f / 255f, 226f / 255f, 1);
            }
            _lineRenderer.positionCount = linePoints.Count;
            _lineRenderer.SetPositions(linePoints.ToArray());
        }
    }

    public class LineIntersectionChecker
    {
        public static bool AreLinesIntersecting(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            // These are cross products. det and det2 give the side of ab on which c and d lie, and
            // det3 and det4 give the side of cd on which a and b lie.
            float det = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
            float det2 = (b.x - a.x) * (d.y - a.y) - (b.y - a.y) * (d.x - a.x);
            float det3 = (d.x - c.x) * (a.y - c.y) - (d.y - c.y) * (a.x - c.x);
            float det4 = (d.x - c.x) * (b.y - c.y) - (d.y - c.y) * (b.x - c.x);

            // Opposite signs on both pairs mean a proper crossing. Example: a(0,0), b(2,2),
            // c(0,2), d(2,0) give det 4, det2 -4, det3 -4 and det4 4, so the result is true.
            if ((det * det2 < 0) && (det3 * det4 < 0))
            {
                return true;
            }

            // A zero means the point is collinear with the other segment, and it then touches only
            // if it lies within that segment's extent.
            if (det == 0 && IsPointOnSegment(a, b, c))
            {
                return true;
            }
            if (det2 == 0 && IsPointOnSegment(a, b, d))
            {
                return true;
            }
            if (det3 == 0 && IsPointOnSegment(c, d, a))
            {
                return true;
            }
            if (det4 == 0 && IsPointOnSegment(c, d, b))
            {
                return true;
            }

            return false;
        }


        static bool IsPointOnSegment(Vector2 a, Vector2 b, Vector2 point)
        {
            // Only a bounding-box test, which is enough because callers use it just for points
            // already known to be collinear.
            if (point.x <= Mathf.Max(a.x, b.x) && point.x >= Mathf.Min(a.x, b.x) &&
                point.y <= Mathf.Max(a.y, b.y) && point.y >= Mathf.Min(a.y, b.y))
            {
                return true;
            }
            return false;
        }
        public static bool IsLineIntersectingItself(LineRenderer lineRenderer)
        {
            // Fewer than four points make at most two segments, and those two are adjacent.
            if (lineRenderer.positionCount < 4)
            {
                return false;
            }
            Vector3[] positions = new Vector3[lineRenderer.positionCount];
            lineRenderer.GetPositions(positions);
            for (int i = 0; i < positions.Length - 1; i++)
            {
                // Starting at i + 2 skips the neighbouring segment. That segment shares an
                // endpoint, so the collinear checks would always report it as touching.
                for (int j = i + 2; j < positions.Length - 1; j++)
                {
                    Vector2 a = positions[i];
                    Vector2 b = positions[i + 1];
                    Vector2 c = positions[j];
                    Vector2 d = positions[j + 1];
                    if (AreLinesIntersecting(a, b, c, d))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
