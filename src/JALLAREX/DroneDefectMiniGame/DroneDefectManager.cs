/*
 * Runs a defect-spotting game in rounds. Each round deals one random drone and one random
 * controller, the player toggles a red mark on any that look defective, and CheckAnswer scores the
 * marks against each item's "Defect" tag. Results are stored per round index. A second later,
 * NewRound paints one circle per finished round, then either deals again or ends the game. Once
 * every circle is used, more than three wins fires OnEndGame, and fewer reloads the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace JALLAREX.DroneDefectMiniGame
{
    public class DroneDefectManager : MonoBehaviour
    {
        [SerializeField] List<GameObject> _drones;
        [SerializeField] List<GameObject> _controllers;
        [SerializeField] List<GameObject> _circles;
        [SerializeField] Transform _dronSpawn;
        [SerializeField] Transform _controllerSpawn;
        [SerializeField] Transform _keepPoint;
        public UnityEvent OnEndGame;


        private GameObject _selectedDron;
        private GameObject _selectedController;
        private bool isDroneSelected = false;
        private bool isControllerSelected = false;

        private int roundsPassed = 0;
        /// <summary>
        /// Maps a round index to "W" or "L". It is created after the first deal, which reads no
        /// results.
        /// </summary>
        private Dictionary<int, string> rounds;
        void Start()
        {
            ChooseRandom();
            rounds = new Dictionary<int, string>();
        }

        public void CheckAnswer()
        {
            // A press while the next round is pending is ignored, so each round is recorded once.
            if (IsInvoking("NewRound")) return;
            // Each comparison parses as (tag == "Defect") == mark, so a round is won when the mark
            // on each item equals its defect state. Example: with a defective controller and a
            // sound drone, marking only the controller gives true == true and false == false, so
            // the round is "W".
            if(_selectedController.tag == "Defect" == isControllerSelected && _selectedDron.tag == "Defect" == isDroneSelected)
            {
                rounds.Add(roundsPassed, "W");
                print("MUY BIEN!");
            }
            else
            {
                rounds.Add(roundsPassed, "L");
                print("Wrong");
            }

            // The "OUT" triggers play the exit animations during the one-second wait before
            // NewRound deals again.
            _dronSpawn.GetComponent<Animator>().SetTrigger("OUT");
            _controllerSpawn.GetComponent<Animator>().SetTrigger("OUT");

            // The count goes up before NewRound runs, so NewRound sees the number of finished
            // rounds and colours indices 0 to roundsPassed - 1.
            roundsPassed += 1;
            Invoke("NewRound", 1);
        }

        public void SelectDefectItem(GameObject defect)
        {
            if(defect == _selectedDron)
            {
                // The colour is chosen from the old flag before it flips, so an unmarked item
                // turns red and a marked one turns back to white.
                defect.GetComponent<Image>().color = isDroneSelected ? Color.white : Color.red ;
                isDroneSelected = !isDroneSelected;
            }
            else if(defect == _selectedController)
            {
                defect.GetComponent<Image>().color = isControllerSelected ? Color.white : Color.red;
                isControllerSelected = !isControllerSelected;
            }
            else
            {
                Debug.Log("SOMETHING IS DEFENETLY WRONG");
            }
        }

        private void NewRound()
        {
            for(int i = 0; i < roundsPassed; i++)
            {
                if (rounds[i] == "W")
                {
                    _circles[i].GetComponent<Image>().color = Color.green;
                }
                else if(rounds[i] == "L")
                {
                    _circles[i].GetComponent<Image>().color = Color.red;
                }
                else
                {
                    _circles[i].GetComponent<Image>().color = Color.white;
                }
            }

            // This is true once roundsPassed reaches _circles.Count. With five circles, the fifth
            // answer ends the game, and every index the scoring loop reads already has a result.
            if(roundsPassed > _circles.Count - 1)
            {
                int score = 0;
                for (int i = 0; i < _circles.Count; i++) 
                { 
                        if(rounds[i] == "W")
                    {
                        score += 1;
                    }
                }
                // The player needs at least four wins.
                if(score > 3)
                {
                    OnEndGame.Invoke();
                    return;
                }
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                ChooseRandom();
            }
        }

        private void ChooseRandom()
        {
            ResetAll();
           // Integer Random.Range excludes the upper bound, so every index can come up, and the
           // same item may repeat across rounds.
           _selectedDron = _drones[Random.Range(0, _drones.Count)];
            _selectedDron.SetActive(true);
            _selectedDron.transform.SetParent(_dronSpawn);
            _selectedDron.GetComponent<RectTransform>().position = _dronSpawn.position;
            _dronSpawn.GetComponent<Animator>().SetTrigger("GET");
            _selectedController = _controllers[Random.Range(0, _controllers.Count)];
            _selectedController.SetActive(true);
            _selectedController.transform.SetParent (_controllerSpawn);
            _selectedController.GetComponent<RectTransform>().position = _controllerSpawn.position;
            _controllerSpawn.GetComponent<Animator>().SetTrigger("GET");



            isDroneSelected = false;
            isControllerSelected = false;
        }
        private void ResetAll()
        {
            foreach (var drone in _drones)
            {
                // Every pooled item is hidden and parked under _keepPoint, so only the pair picked
                // next is visible, and each pick starts white.
                drone.transform.parent = _keepPoint;
                drone.transform.position = Vector3.zero;
                drone.GetComponent<Image>().color = Color.white;
                drone.SetActive(false);
            }
            foreach (var controller in _controllers)
            {
                controller.transform.parent = _keepPoint;
                controller.transform.position = Vector3.zero;
                controller.GetComponent<Image>().color = Color.white;
                controller.SetActive(false);
            }
        }
    }
}
