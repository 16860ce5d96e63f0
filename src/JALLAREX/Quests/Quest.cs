/*
 * Quest data asset that holds description and reward text, a number and a world position, and can
 * be created from the Quests asset menu.
 */
using UnityEngine;

namespace JALLAREX.Quests
{
    [CreateAssetMenu(fileName = "NewQuest", menuName = "Quests/Quest")]
    public class Quest : ScriptableObject
    {
        public string QuestDescription;
        public string QuestReward;

        public int QuestNumber;

        public Vector3 QuestPosition;

    }
}
