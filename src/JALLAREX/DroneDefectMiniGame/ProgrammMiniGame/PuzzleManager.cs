/*
 * Holds the puzzle's pieces and decides when it is solved. AttemptConnection asks
 * PuzzlePiece.TryConnect to join two points. On success, it rescans every point of every listed
 * piece, and IsPuzleComplete turns true only when no point is free. CheckVictory then needs that
 * flag, the two input fields and the box layout before OnWin fires.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using TMPro;

namespace JALLAREX.DroneDefectMiniGame.ProgrammMiniGame
{
    public class PuzzleManager : MonoBehaviour
    {
        /// <summary>
        /// Only pieces in this list count toward completion, so a free point on an unlisted piece
        /// is ignored.
        /// </summary>
        public List<PuzzlePiece> puzzlePieces = new List<PuzzlePiece>(); // Список всех фрагментов
        public bool IsPuzleComplete;
        [SerializeField] TMP_InputField _input1;
        [SerializeField] TMP_InputField _input2;
        [SerializeField] Transform _boxYellow;
        [SerializeField] Transform _boxRed;
        [SerializeField] Transform _boxGreen;
        [SerializeField] Transform _boxBlue;
        [SerializeField] UnityEvent OnWin;
        public void AttemptConnection(PuzzlePiece piece1, int connectionIndex1, PuzzlePiece piece2, int connectionIndex2)
        {
            if (piece1.TryConnect(piece2, connectionIndex1, connectionIndex2))
            {
                Debug.Log("Connected!");
                CheckPuzzleCompletion(); //Обязательно проверяем, собрался ли пазл после каждого соединения
            }
            else
            {
                Debug.Log("Connection failed.");
            }
        }

        public void CheckPuzzleCompletion()
        {
            bool allConnected = true;

            foreach (PuzzlePiece piece in puzzlePieces)
            {
                foreach (PuzzlePiece.ConnectionPoint connectionPoint in piece.connectionPoints)
                {
                    if (!connectionPoint.isOccupied)
                    {
                        allConnected = false;
                        break; //нет смысла проверять дальше
                    }
                }
                if (!allConnected)
                {
                    break; //нет смысла проверять дальше
                }
            }

            if (allConnected)
            {
                // Nothing in this class sets the flag back to false.
                IsPuzleComplete = true;
                Debug.Log("Puzzle complete!");
            }
        }
        public void CheckVictory()
        {
            // The texts must match exactly. The boxes must have red left of yellow (smaller x) and
            // green above blue (larger y) in world space.
            if(IsPuzleComplete && _input1.text == "22" && _input2.text == "8" && _boxRed.position.x < _boxYellow.position.x && _boxGreen.position.y > _boxBlue.position.y)
            {
                print("GameWon!");
                OnWin.Invoke();
            }
            else
            {
                print(_boxRed.position.x < _boxYellow.position.x);
            }
            
        }
    }
}
