/*
 * Runs a multi-stage puzzle in which the on/off states of a list of toggles must match each
 * stage's boolean pattern. Start shows stage zero's sprite. CheckStage compares the toggles with
 * the current pattern; on a match it advances the shared stage index, shows the next sprite or
 * raises the win event past the last stage, then switches every toggle off. PressButtonFirstTime
 * raises the drone or map event at most once each.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALLAREX.ChooseDron
{
    public class ChooseDronManager : MonoBehaviour
    {
        [SerializeField] private Image _stageImage;

        [Header("UI Elements")]
        [SerializeField] private List<Toggle> _toggles = new List<Toggle>();

        [Header("Stages")]
        [SerializeField] private List<StageData> _stages = new List<StageData>();


        [Header("Events")]
        [SerializeField] private UnityEvent _onWin;
        [SerializeField] private UnityEvent _onPressDrone;
        [SerializeField] private UnityEvent _onPressMap;

        /// <summary>
        /// Reaches _stages.Count once the last stage passes, and later checks then warn and return
        /// false.
        /// </summary>
        private int _currentStageIndex = 0;


        /// <summary>
        /// These are one-shot guards: each is cleared after its event fires, and nothing here sets
        /// it back to true.
        /// </summary>
        private bool mapPressable = true;
        private bool dronePressable = true;
        private bool checkPressable = true;

        private void Start()
        {
            _currentStageIndex = 0;
            ApplyStage();
        }

        public void CheckStage()
        {
            // Only the first call raises the map event here, whatever the toggles show.
            if (checkPressable)
            {
                checkPressable = false;
                _onPressMap.Invoke();
            }

            if (IsCurrentCombinationCorrect())
            {
                // A match raises the map event again before the stage advances and the toggles are
                // cleared.
                _onPressMap.Invoke();
                AdvanceStage();
                ResetToggles();
            }
        }

        public void PressButtonFirstTime(bool ifDrone)
        {
            if (ifDrone && dronePressable)
            {
                _onPressDrone.Invoke();
                dronePressable = false;
            }
            else if (!ifDrone && mapPressable)
            {
                _onPressMap.Invoke();
                mapPressable = false;
            }
        }

        private bool IsCurrentCombinationCorrect()
        {
            if (_currentStageIndex < 0 || _currentStageIndex >= _stages.Count)
            {
                Debug.LogWarning($"Stage {_currentStageIndex} is out of range.");
                return false;
            }

            var correct = _stages[_currentStageIndex].CorrectCombination;

            // For example, three toggles checked against a four-entry pattern log an error and
            // fail without any comparison.
            if (correct == null || correct.Length != _toggles.Count)
            {
                Debug.LogError($"Invalid combination length at stage {_currentStageIndex}.");
                return false;
            }

            // Any single mismatch fails, so the pattern {true,false} needs the first toggle on and
            // the second off.
            for (int i = 0; i < _toggles.Count; i++)
            {
                if (_toggles[i].isOn != correct[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void AdvanceStage()
        {
            _currentStageIndex++;

            // For example, with 3 stages, passing stage 2 sets the index to 3, so the win event
            // fires instead of a new stage.
            if (_currentStageIndex < _stages.Count)
            {
                ApplyStage();
            }
            else
            {
                InvokeWin();
            }
        }

        private void ApplyStage()
        {
            // An empty stage list makes this indexer throw when Start runs.
            var stage = _stages[_currentStageIndex];

            if (_stageImage != null && stage.StageSprite != null)
            {
                _stageImage.sprite = stage.StageSprite;
            }
            else
            {
                Debug.LogWarning($"Missing Image or Sprite for stage {_currentStageIndex}.");
            }
        }


        private void InvokeWin()
        {
            Debug.Log("Player wins!");
            _onWin?.Invoke();
        }

        private void ResetToggles()
        {
            foreach (var toggle in _toggles)
            {
                toggle.isOn = false;
            }
        }

        [System.Serializable]
        public struct StageData
        {
            [Tooltip("Правильная комбинация для этой стадии (длина = кол-во чекбоксов)")]
            public bool[] CorrectCombination;

            [Tooltip("Спрайт для этой стадии")]
            public Sprite StageSprite;
        }
    }
}
