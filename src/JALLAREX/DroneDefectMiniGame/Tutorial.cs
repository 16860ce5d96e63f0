/*
 * Steps through a list of stages set in the inspector. Each step fires the current stage's end
 * event, then the next stage's start event, and shows the next stage's text. The other public
 * methods write progress values to PlayerPrefs or reload the scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace JALLAREX.DroneDefectMiniGame
{
    /// <summary>
    /// One tutorial step: an event fired when it begins, an event fired when it ends, and the text
    /// shown in between.
    /// </summary>
    [System.Serializable]
    class Stage
    {
        public UnityEvent OnStartStage;
        public string Text;
        public UnityEvent OnEndStage;
    }
    public class Tutorial : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _textDescription;
        [SerializeField] Stage[] _stages;
        [SerializeField] string _playerPerfsSaveName;
        private int currentStage = 0;
        void Start()
        {
            ShowText();
            if(_stages.Length != 0)
            {
                _stages[currentStage].OnStartStage.Invoke();
            }
        }
        public void NextStage()
        {
            if (currentStage >= _stages.Length)
            {
                return;
            }
            _stages[currentStage].OnEndStage.Invoke();
            currentStage += 1;
            // After the last stage, only its end event fires and the text stays as it was. Later
            // calls return at the first check.
            if (currentStage >= _stages.Length)
            {
                return;
            }
            _stages[currentStage].OnStartStage.Invoke();
           
            ShowText();
        }

        public void LetterAccept(string PlayerPrfs)
        {
            PlayerPrefs.SetInt(PlayerPrfs, 1);
        }

        public void LeaveQuest()
        {
            PlayerPrefs.SetInt(_playerPerfsSaveName, -1);
        }

        public void EndGame(int save)
        {
            PlayerPrefs.SetInt(_playerPerfsSaveName, save);
            // GetFloat gives 0 for a missing key, so the first call stores 10800, and each later
            // call adds another 10800 (3 × 60 × 60).
            PlayerPrefs.SetFloat("Time", PlayerPrefs.GetFloat("Time") + (3 * 60 * 60));
        }

        public void ResetScene()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        private void ShowText()
        {
            if(_textDescription == null)
            {
                return;
            }
            _textDescription.text = _stages[currentStage].Text;
        }
    }
}
