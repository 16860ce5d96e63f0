/*
 * Tracks quest progress across quest lines using three PlayerPrefs keys per line: a stored index
 * to the line's current quest, an "Old" copy of that index taken at the daily rollover, and an
 * "IfUnlocked" flag. Unlocking a line through AddToCurrentQuests offers the quest at the stored
 * index, but only while the index still equals its snapshot. Each offered quest goes into
 * ListOfQuests and gets an entry object under _questCurrent. ManageQuests runs the daily pass that
 * moves finished quests to the done list and refills up to three quest boards. QuestCompleted also
 * clears the line drawn by QuestNavigator.NAVIGATOR.
 */
using JALLAREX.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLAREX.Quests
{
    public class QuestManager : MonoBehaviour
    {
        /// <summary>
        /// Static reference set by the first instance to run Awake.
        /// </summary>
        public static QuestManager INSTANCE;

        /// <summary>
        /// Quests currently offered; AddSelfToList and QuestCompleted add and remove them together
        /// with their entry objects in _currentQuests.
        /// </summary>
        public List<Quest> ListOfQuests;
        public List<Quest> ListOfCompletedQuests;

        /// <summary>
        /// Entry objects parented under _questCurrent; a completed quest's entry is moved to
        /// _doneQuests and under _questDone.
        /// </summary>
        [SerializeField] [HideInInspector] private List<GameObject> _currentQuests;
        [SerializeField] [HideInInspector] private List<GameObject> _doneQuests;

        /// <summary>
        /// Unlocked lines; AddToCurrentQuests only adds lines that are also in _questLines, and
        /// never adds one twice.
        /// </summary>
        [SerializeField] private List<QuestLine> _availableQuestLines;
        [SerializeField] private List<QuestLine> _questLines;
        [SerializeField] private List<Quest> _addOnTheNextDay;
        [SerializeField] private List<GameObject> _npcs;

        [SerializeField] private QuestLine _startGiveQuestLine;

        /// <summary>
        /// Boards filled by UpdateQuestTables in the order one, two, three.
        /// </summary>
        [SerializeField] private GameObject _questTableOne, _questTableTwo, _questTableThree;
        [SerializeField] private GameObject _questInfo;
        [SerializeField] private Transform _questCurrent, _questDone;

        private int completedQuests;

        private void Awake()
        {
            if (INSTANCE == null)
            {
                INSTANCE = this;
            }
            else
            {
                Destroy(gameObject);
            }
            // Runs on every Awake, so if the start line is already in the serialized
            // _availableQuestLines, this only logs a warning.
            AddToCurrentQuests(_startGiveQuestLine);
            UpdateQuestTables();
        }

        public void AddToCurrentQuests(QuestLine line)
        {
            if (!_questLines.Contains(line))
            {
                Debug.LogWarning("There is no such questline in here!");
                return;
            }

            if (_availableQuestLines.Contains(line))
            {
                Debug.LogWarning("It's already in here!");
                return;
            }

            _availableQuestLines.Add(line);
            // This flag is what CheckUnlockedQuestlines reads later to unlock the line again.
            PlayerPrefs.SetInt(line.QuestPlayerPerfs + "IfUnlocked", 1);
            Quest quest = null;

            // PlayerPrefs.GetInt returns 0 for a missing key, so a new line starts at its first
            // quest. An index past the end throws; the catch leaves quest null. For example, index
            // 3 on a line of 3 quests offers nothing.
            try
            {
                quest = line.Quests[PlayerPrefs.GetInt(line.QuestPlayerPerfs)];
            }
            catch
            {
                print("OutOfRange");
            }

            if (ListOfCompletedQuests != null && ListOfCompletedQuests.Contains(quest)) return;

            if (quest == null) return;

            // The quest is offered only if the line has not advanced since the last rollover. With
            // index 2 and Old 1, nothing is offered until NextDayAddNewQuests copies 2 into Old.
            if (PlayerPrefs.GetInt(line.QuestPlayerPerfs) == PlayerPrefs.GetInt(line.QuestPlayerPerfs + "Old"))
                AddSelfToList(quest);
        }

        /// <summary>
        /// Hides and unlinks all three boards, then refills them from ListOfQuests in list order.
        /// Quests whose line has advanced past its snapshot are skipped. When tableNumber reaches
        /// 4, only the inner loop over lines breaks, so a further quest calls WriteInfoDown with 4
        /// or more and just logs a warning.
        /// </summary>
        private void UpdateQuestTables()
        {
            if (ListOfQuests != null)
            {
                int tableNumber = 1;

                _questTableOne.SetActive(false);
                _questTableTwo.SetActive(false);
                _questTableThree.SetActive(false);

                _questTableOne.GetComponent<QuestTextPut>().ChousenQuest = null;
                _questTableTwo.GetComponent<QuestTextPut>().ChousenQuest = null;
                _questTableThree.GetComponent<QuestTextPut>().ChousenQuest = null;

                foreach (Quest item in ListOfQuests)
                {
                    foreach (var line in _availableQuestLines)
                    {
                        print("$" + PlayerPrefs.GetInt(line.QuestPlayerPerfs).ToString() + " " + PlayerPrefs.GetInt(line.QuestPlayerPerfs+ "Old").ToString());
                        if (System.Array.IndexOf(line.Quests, item)!=-1)
                        {
                            if(PlayerPrefs.GetInt(line.QuestPlayerPerfs) != PlayerPrefs.GetInt(line.QuestPlayerPerfs + "Old"))
                            {
                                print("SKIPPING " + line.QuestPlayerPerfs);
                                continue;
                            }
                            else
                            {
                                WriteInfoDown(item, tableNumber);
                                print(item.QuestDescription + " $$$");
                                tableNumber++;
                                if(tableNumber == 4)
                                break;
                            }
                        }
                    }
                }

            }
            else
            {
                _questTableOne.SetActive(false);
                _questTableTwo.SetActive(false);
                _questTableThree.SetActive(false);
            }
        }

        /// <summary>
        /// Maps board numbers 1 to 3 to their objects. Each board is shown, its text set from the
        /// quest description, and its QuestTextPut linked to the quest.
        /// </summary>
        private void WriteInfoDown(Quest quest, int table)
        {
            switch (table)
            {
                case 1:
                    _questTableOne.SetActive(true);
                    _questTableOne.GetComponentInChildren<TextMeshProUGUI>().text = quest.QuestDescription;
                    _questTableOne.GetComponent<QuestTextPut>().ChousenQuest = quest;
                    break;
                case 2:
                    _questTableTwo.SetActive(true);
                    _questTableTwo.GetComponentInChildren<TextMeshProUGUI>().text = quest.QuestDescription;
                    _questTableTwo.GetComponent<QuestTextPut>().ChousenQuest = quest;
                    break;
                case 3:
                    _questTableThree.SetActive(true);
                    _questTableThree.GetComponentInChildren<TextMeshProUGUI>().text = quest.QuestDescription;
                    _questTableThree.GetComponent<QuestTextPut>().ChousenQuest = quest;
                    break;
                default:
                    Debug.LogWarning("OutOfRange!");
                    break;
            }
        }

        /// <summary>
        /// ListOfQuests is the duplicate guard, so an offered quest gets only one entry object.
        /// </summary>
        private void AddSelfToList(Quest quest)
        {
            if (!ListOfQuests.Contains(quest))
            {
                GameObject go = Instantiate(_questInfo, _questCurrent);
                go.GetComponent<QuestTextPut>().ChousenQuest = quest;
                go.GetComponent <QuestTextPut>().PutTextIn();

                _currentQuests.Add(go);
                ListOfQuests.Add(quest);
            }
        }

        /// <summary>
        /// Creates a done entry with its button hidden and records the quest in
        /// ListOfCompletedQuests. A quest already in that list is not recorded again.
        /// </summary>
        private void AddToDoneQuests(Quest quest)
        {
            if (quest == null) return;

            GameObject go = Instantiate(_questInfo, _questDone);

            if (_doneQuests.Contains(go) || ListOfCompletedQuests.Contains(quest))
                return;

            go.GetComponent<QuestTextPut>().ChousenQuest = quest;
            go.GetComponent<QuestTextPut>().PutTextIn();
            go.GetComponentInChildren<Button>().gameObject.SetActive(false);

            _doneQuests.Add(go);
            ListOfCompletedQuests.Add(quest);
        }

        /// <summary>
        /// For each line, every quest before the stored index counts as finished. One that the
        /// completed list already holds is skipped.
        /// </summary>
        private void AddDoneQuestsToList()
        {
            foreach (var line in _questLines)
            {
                for (int i = 0; i < PlayerPrefs.GetInt(line.QuestPlayerPerfs); i++)
                {
                    if (ListOfCompletedQuests != null && ListOfCompletedQuests.Contains(line.Quests[i]))
                        continue;

                    // Throws if the stored index exceeds the line's length, because line.Quests[i]
                    // is indexed directly.
                    AddToDoneQuests(line.Quests[i]);
                }
            }
        }

        /// <summary>
        /// Restores lines whose "IfUnlocked" flag was saved in PlayerPrefs but that are not yet in
        /// _availableQuestLines. Lines already available are skipped, so no warning is logged for
        /// them.
        /// </summary>
        private void CheckUnlockedQuestlines()
        {
            foreach (var line in _questLines)
            {
                if (PlayerPrefs.GetInt(line.QuestPlayerPerfs + "IfUnlocked") == 1)
                {
                    if (!_availableQuestLines.Contains(line))
                        AddToCurrentQuests(line);
                }
            }
        }

        /// <summary>
        /// Only acts on a quest that is offered and not yet completed. Its entry objects are moved
        /// under _questDone with buttons hidden, the navigator line is ended, and the quest moves
        /// from ListOfQuests to ListOfCompletedQuests. The boards are then redrawn.
        /// </summary>
        private void QuestCompleted(Quest quest)
        {
            if (ListOfQuests.Contains(quest) && !ListOfCompletedQuests.Contains(quest))
            {
                // Iterates a copy because matching entries are removed from _currentQuests inside
                // the loop.
                foreach (var item in _currentQuests.ToList())
                {
                    if (item.GetComponent<QuestTextPut>().ChousenQuest == quest)
                    {
                        _currentQuests.Remove(item);
                        _doneQuests.Add(item);
                        item.transform.parent = _questDone;
                        item.GetComponentInChildren<Button>().gameObject.SetActive(false);
                    }
                }
                QuestNavigator.NAVIGATOR.EndDestination();
                ListOfQuests.Remove(quest);
                ListOfCompletedQuests.Add(quest);
                completedQuests++;
                UpdateQuestTables();
            }
            else
                Debug.LogWarning("Doesn't have that quest");
        }

        /// <summary>
        /// Only acts when exactly one quest entry is open; then that entry's QuestTextPut sends its
        /// coordinates.
        /// </summary>
        public void SetNavigatorDestinationIfTaskIsOne()
        {
            if (_currentQuests.Count == 1)
            {
                _currentQuests[0].GetComponent<QuestTextPut>().SendQuestCords();
            }
        }

        /// <summary>
        /// For each offered quest in an available line, walks indices 0 through the stored index.
        /// Worked case: index 2 and item Quests[0] gives i=0, which completes Quests[0]; i=1, which
        /// records Quests[1] as done unless it is already listed; and i=2, which calls
        /// AddToCurrentQuests for the line. Because that line is already in _availableQuestLines,
        /// AddToCurrentQuests only logs a warning.
        /// </summary>
        public void UpdateQuestSate()
        {
            // A copy is walked, because QuestCompleted removes the quest from ListOfQuests.
            foreach (Quest item in ListOfQuests.ToList())
            {
                foreach(QuestLine line in _availableQuestLines)
                {
                    if (System.Array.IndexOf(line.Quests, item) != -1)
                    {
                        // Quests before the stored index are finished; at the index the line is
                        // offered again.
                        for (int i = 0; i <= PlayerPrefs.GetInt(line.QuestPlayerPerfs); i++)
                        {
                            if (i == PlayerPrefs.GetInt(line.QuestPlayerPerfs))
                            {
                                AddToCurrentQuests(line);
                            }
                            else
                            {
                                if (line.Quests[i] == item)
                                {
                                    QuestCompleted(item);
                                }
                                else
                                {
                                    if (ListOfCompletedQuests != null && ListOfCompletedQuests.Contains(line.Quests[i]))
                                        continue;

                                    AddToDoneQuests(line.Quests[i]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the per-line snapshot and offers each line's current quest. For example, index 1
        /// on a line of 3 quests sets Old to 1 and offers Quests[1]. Since index and Old are now
        /// equal, UpdateQuestTables will show that quest.
        /// </summary>
        private void NextDayAddNewQuests()
        {
            foreach(var line in _availableQuestLines)
            {
                PlayerPrefs.SetInt(line.QuestPlayerPerfs + "Old", PlayerPrefs.GetInt(line.QuestPlayerPerfs));
                // An index of -1, or one past the line's last quest, means the line offers no quest.
                if (PlayerPrefs.GetInt(line.QuestPlayerPerfs) != -1 && PlayerPrefs.GetInt(line.QuestPlayerPerfs) < line.Quests.Length)
                    AddSelfToList(line.Quests[PlayerPrefs.GetInt(line.QuestPlayerPerfs)]);
            }
        }

        /// <summary>
        /// Every NPC object is activated before its ICheckNPC component runs Check. Each object in
        /// _npcs needs such a component, or the call fails on null.
        /// </summary>
        private void CheckNpcVisible()
        {
            foreach (var item in _npcs)
            {
                item.SetActive(true);
                item.GetComponent<ICheckNPC>().Check();
            }
        }

        /// <summary>
        /// Daily rollover. The snapshot in NextDayAddNewQuests must come before the unlock and
        /// done-list passes, open quests that were finished are moved to the done list before the
        /// remaining finished quests are listed, and the boards are refilled last so they reflect
        /// the final lists.
        /// </summary>
        public void ManageQuests()
        {
            CheckNpcVisible();
            NextDayAddNewQuests();
            CheckUnlockedQuestlines();
            UpdateQuestSate();
            AddDoneQuestsToList();
            UpdateQuestTables();
        }

        /// <summary>
        /// Repeats the unlock, done-list and board steps of ManageQuests without the NPC pass, the
        /// snapshot or the completion pass.
        /// </summary>
        public void OneMoreTry()
        {
            CheckUnlockedQuestlines();
            AddDoneQuestsToList();
            UpdateQuestTables();
        }
    }
}
