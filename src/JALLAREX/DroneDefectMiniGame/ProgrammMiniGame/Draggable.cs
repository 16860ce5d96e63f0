/*
 * Lets a puzzle piece be dragged with the pointer and, on release, tries to snap it onto a nearby
 * piece through PuzzleManager. OnPointerDown stores the gap between the piece and the pointer so
 * that OnDrag moves the piece without a jump. OnPointerUp runs TryToConnect, which picks a free
 * point on a nearby piece and a matching free point on this piece, then passes both indices to
 * AttemptConnection. DisableDrag, called by PuzzlePiece after a successful join, stops any further
 * moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JALLAREX.DroneDefectMiniGame.ProgrammMiniGame
{
    public class Draggable : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// The radius has two uses: it bounds the search for nearby pieces, and it is the greatest
        /// allowed distance from this piece's pivot to each connection point.
        /// </summary>
        public float connectionRadius = 0.5f; // Радиус для проверки соединения
        private Vector3 offset;
        private bool isDragging = false;
        public PuzzleManager puzzleManager; // Ссылка на менеджер пазла
        private bool isDragEnabled = true;

        void Start()
        {
            // Проверка PuzzleManager
            if (puzzleManager == null && (puzzleManager = FindObjectOfType<PuzzleManager>()) == null)
            {
                Debug.LogError("Draggable: PuzzleManager не назначен и не найден в сцене!");
                this.enabled = false;
                return;
            }

            // OverlapCircleAll in TryToConnect can also find other pieces only through their
            // Collider2D.
            if (GetComponent<Collider2D>() == null)
            {
                Debug.LogWarning("Draggable: Для работы Event System требуется Collider2D на объекте " + gameObject.name);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Once DisableDrag has run, presses are ignored, so a joined piece stays where it
            // snapped.
            if (!isDragEnabled) return;
            isDragging = true;
            // Точное позиционирование (вычисляем смещение)

            Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(eventData.position);
            // Setting z to 0 keeps the offset, and so the piece, on the same plane as the pointer
            // point used in OnDrag.
            currentMousePos.z = 0;
            offset = transform.position - currentMousePos;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isDragging) return;

            Vector3 currentMousePos = Camera.main.ScreenToWorldPoint(eventData.position);
            currentMousePos.z = 0;
            
            // Точное позиционирование (применяем смещение)
            transform.position = currentMousePos + offset;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Only a press that began while dragging was enabled leads to a connection attempt.
            if (!isDragging) return;

            isDragging = false;

            TryToConnect();
        }

        public void DisableDrag()
        {
            isDragEnabled = false;
            isDragging = false;
        }

        private void TryToConnect()
        {
            Vector3 currentPos = transform.position;
            // Distances are measured from this piece's pivot, not from its own connection points.
            Collider2D[] nearbyColliders = Physics2D.OverlapCircleAll(currentPos, connectionRadius);
            PuzzlePiece targetPiece = null;
            PuzzlePiece.ConnectionPoint? targetConnectionPoint = null;
            int targetConnectionIndex = -1;

            foreach (Collider2D col in nearbyColliders)
            {
                PuzzlePiece otherPiece = col.GetComponent<PuzzlePiece>();
                // The first collider whose piece has a free point within range supplies the
                // target. The break at the end of this loop then stops the scan, so at most one
                // target is tried.
                if (otherPiece != null && otherPiece != GetComponent<PuzzlePiece>()) //Гарантия, что не с собой же пытаемся соединиться
                {
                    for (int i = 0; i < otherPiece.connectionPoints.Count; i++)
                    {
                        PuzzlePiece.ConnectionPoint otherConnectionPoint = otherPiece.connectionPoints[i];

                        if (Vector2.Distance(currentPos, otherConnectionPoint.connectionTransform.position) <= connectionRadius && !otherConnectionPoint.isOccupied)
                        {
                            targetPiece = otherPiece;
                            targetConnectionPoint = otherConnectionPoint;
                            targetConnectionIndex = i;
                            break;
                        }
                    }
                }
                if (targetPiece != null)
                {
                    break;
                }
            }

            if (targetPiece != null && targetConnectionPoint != null && puzzleManager != null)
            {
                PuzzlePiece piece1 = GetComponent<PuzzlePiece>();
                for (int i = 0; i < piece1.connectionPoints.Count; i++)
                {
                    PuzzlePiece.ConnectionPoint connectionPointFrom1 = piece1.connectionPoints[i];
                    // Only a free point on this piece that names the target's pieceID as its
                    // partner is considered.
                    if (!connectionPointFrom1.isOccupied && connectionPointFrom1.validPieceID == targetPiece.pieceID)
                    {
                        // Проверка validPieceID
                        for (int j = 0; j < targetPiece.connectionPoints.Count; j++)
                        {
                            if (connectionPointFrom1.validPieceID == targetPiece.connectionPoints[j].validPieceID)
                            {
                                print(connectionPointFrom1.validPieceID + "  " + targetPiece.connectionPoints[j].validPieceID);
                            }
                        }

                        // The first qualifying point within range is passed on, and the loop ends
                        // whether or not the join succeeds.
                        if (Vector2.Distance(currentPos, connectionPointFrom1.connectionTransform.position) <= connectionRadius)
                        {
                            print("A");
                            // TryConnect also checks that the target point accepts this piece;
                            // the loop above only logs.
                            puzzleManager.AttemptConnection(piece1, i, targetPiece, targetConnectionIndex);
                            break; // tryConnect или AttemptConnection сам переместит
                        }
                    }
                }
            }
        }
    }
}
