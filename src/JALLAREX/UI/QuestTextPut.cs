using JALLAREX.Quests;
using TMPro;
using UnityEngine;

namespace JALLAREX.UI
{
    /// <summary>
    /// A quest board or list entry: holds its quest, writes it out and points the navigator at it.
    /// </summary>
    public class QuestTextPut : MonoBehaviour
    {
        public Quest ChousenQuest;

        public void PutTextIn()
        {
            GetComponentInChildren<TextMeshProUGUI>().text = ChousenQuest.QuestDescription + "\n" + ChousenQuest.QuestReward;
        }

        /// <summary>
        /// Wired to the entry's button, so picking a quest points the guide line at it.
        /// </summary>
        public void SendQuestCords()
        {
            QuestNavigator.NAVIGATOR.SetDestination(ChousenQuest.QuestPosition);
        }
    }
}
