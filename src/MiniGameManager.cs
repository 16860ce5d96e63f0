/*
 * Runs a tool-choice game split into numbered stages. Callers pass a tool name to SetSelectedTool
 * and then call CheckCurrentTool. That method finds the stage matching currentStage, compares the
 * names, shows the success or fail text and plays the matching clip. A right pick may advance
 * currentStage and runs that stage's Tool. A right pick on the last stage also fires OnEndMiniGame
 * and writes progress to PlayerPrefs.
 */
using System.Collections.Generic;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.Events;

public class MiniGameManager : MonoBehaviour
{
    [SerializeField] private string selectedToolName;
    public int currentStage = 1;
    private Stage currentStageData;
    /// <summary>
    /// The PlayerPrefs key that receives _saveNumber when the game finishes or BackSave runs, and
    /// -1 when LeaveQuest runs.
    /// </summary>
    [SerializeField] private string _playerPerfsSaveName;
    [SerializeField]
    private List<Stage> stages = new List<Stage>();
    [SerializeField] private TextMeshProUGUI feedbackText;
    public UnityEvent OnEndMiniGame;
    [SerializeField] private int _saveNumber;
    [SerializeField] private AudioSource _audioSource;
    [System.Serializable]
    public class Stage
    {
        public int stageNumber;
        public string requiredTool;
        [TextArea(3, 10)]
        public string successMessage = "Правильно! Вы выбрали нужный инструмент.";
        public string failMessage = "Ошибка! Выберите другой инструмент.";
        public Tool toolScr;
        public bool IsNext;
        public AudioClip audioClipSucc;
        public AudioClip audioClipFail;
    }
    public void Start()
    {
        // This checks the inspector-set selectedToolName before any caller has chosen, so a
        // matching preset name can advance the stage at load. The SetSelectedTool call after it
        // writes the same value back.
        CheckCurrentTool();
        SetSelectedTool(selectedToolName);
    }
    public void SetSelectedTool(string toolName)
    {
        selectedToolName = toolName;
    }
    public void CheckCurrentTool()
    {
        // Find returns null when no stage carries this number, for example once currentStage has
        // moved past the highest stage number.
        Stage info = stages.Find(s => s.stageNumber == currentStage);
        if (info == null)
        {
            Debug.LogError("Этап " + currentStage + " не найден в списке!");
            return;
        }
        if (selectedToolName == info.requiredTool)
        {
            feedbackText.text = info.successMessage;
            // With 3 stages, a right pick on stage 3 with IsNext set still increments currentStage
            // to 4, because 3 <= 3.
            if (info.IsNext && currentStage <= stages.Count)
            {
                currentStage++;
            }
            if (info.toolScr != null)
            {
                info.toolScr.UseTool();
            }
            _audioSource.clip = info.audioClipSucc;
            
        }
        else
        {
            feedbackText.text = info.failMessage;
            _audioSource.clip = info.audioClipFail;
        }
        // The final stage is the one whose number equals the list size, so stages should be
        // numbered 1 to Count. Only a right pick ends the game there.
        if(info.stageNumber == stages.Count && selectedToolName == info.requiredTool)
        {
            // info was fetched before the increment above, so advancing currentStage does not
            // change which stage counts as final.
            OnEndMiniGame.Invoke();
            PlayerPrefs.SetInt(_playerPerfsSaveName, _saveNumber);
            // Adds 10800 to the stored Time float, the same step BackSave takes. A missing key
            // reads as 0, so the first call stores 10800.
            PlayerPrefs.SetFloat("Time",PlayerPrefs.GetFloat("Time") + 10800);
        }
        // Plays whichever clip was set above, success or fail, on every check that found a stage.
        _audioSource.Play();
    }
    public void OnNextStage()
    {
        // Moves on one stage with no bound and no tool check.
        currentStage++;
    }
    public void LetterAccept(string PlayerPrfs)
    {
        PlayerPrefs.SetInt(PlayerPrfs, 1);
    }
    public void LeaveQuest()
    {
        // Writes -1 under the save key in place of the stage save number.
        PlayerPrefs.SetInt(_playerPerfsSaveName, -1);
    }
    /// <summary>
    /// Saves progress and adds time exactly as finishing the last stage does, but without invoking
    /// OnEndMiniGame.
    /// </summary>
    public void BackSave()
    {
        print("+3Hours");
        PlayerPrefs.SetInt(_playerPerfsSaveName, _saveNumber);
        PlayerPrefs.SetFloat("Time", PlayerPrefs.GetFloat("Time") + 10800);
    }
}
