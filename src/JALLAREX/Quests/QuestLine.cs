/*
 * Asset that groups Quest assets in an array alongside one string field, and can be created from
 * the Quests asset menu.
 */
using UnityEngine;

namespace JALLAREX.Quests
{
    [CreateAssetMenu(fileName = "QuestLine", menuName = "Quests/QuestLine")]
    public class QuestLine : ScriptableObject
    {
        public string QuestPlayerPerfs;

        public Quest[] Quests;
    }
}
