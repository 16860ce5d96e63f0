using System.Collections.Generic;
using UnityEngine;

namespace JALLAREX.DroneDefectMiniGame.ProgrammMiniGame
{
    /// <summary>
    /// A block with typed connection points; a point accepts only a piece whose pieceID equals its
    /// validPieceID.
    /// </summary>
    public class PuzzlePiece : MonoBehaviour
    {
        public int pieceID; // number of box
        [System.Serializable]
        public struct ConnectionPoint
        {
            public Transform connectionTransform;
            public int validPieceID; // ID фрагмента, с которым можно соединиться
            public bool isOccupied; // Занята ли точка соединения
        }
        public List<ConnectionPoint> connectionPoints = new List<ConnectionPoint>();

        public bool TryConnect(PuzzlePiece otherPiece, int myConnectionIndex, int otherConnectionIndex)
        {
            // Bad indices are rejected before any lookup to avoid an out-of-range exception.
            if (myConnectionIndex < 0 || myConnectionIndex >= connectionPoints.Count ||
                otherConnectionIndex < 0 || otherConnectionIndex >= otherPiece.connectionPoints.Count)
            {
                Debug.LogError("Invalid connection index!");
                return false; // Неверные индексы точек соединения
            }
            if (connectionPoints[myConnectionIndex].isOccupied || otherPiece.connectionPoints[otherConnectionIndex].isOccupied)
            {
                return false; //Точка соединения уже занята
            }

            // Each point must accept the other piece.
            if (connectionPoints[myConnectionIndex].validPieceID != otherPiece.pieceID || otherPiece.connectionPoints[otherConnectionIndex].validPieceID != pieceID) // Проверяем, что pieceID подходит
            {
                return false; // Несовместимое соединение
            }

            // 1. Вычисляем вращение.
            Quaternion rotationOffset = connectionPoints[myConnectionIndex].connectionTransform.rotation * Quaternion.Inverse(otherPiece.connectionPoints[otherConnectionIndex].connectionTransform.rotation);
            // The other piece is turned first, so the offset below is measured from where its
            // point ends up.
            otherPiece.transform.rotation = rotationOffset * otherPiece.transform.rotation;

            // 2. Вычисляем смещение.
            Vector3 positionOffset = connectionPoints[myConnectionIndex].connectionTransform.position - otherPiece.connectionPoints[otherConnectionIndex].connectionTransform.position;

            // 3. Перемещаем этот фрагмент.
            transform.position -= positionOffset;

            otherPiece.GetComponent<Draggable>()?.DisableDrag();
            GetComponent<Draggable>()?.DisableDrag();

            // 4. Помечаем точки соединения как занятые
            ConnectionPoint myConnection = connectionPoints[myConnectionIndex];
            myConnection.isOccupied = true;
            connectionPoints[myConnectionIndex] = myConnection;


            ConnectionPoint otherConnection = otherPiece.connectionPoints[otherConnectionIndex];
            otherConnection.isOccupied = true;
            otherPiece.connectionPoints[otherConnectionIndex] = otherConnection;

            return true; //Соединение успешно
        }
    }
}
