/*
 * Runs an inspector-ordered list of tasks, each announcing itself through NotificationsManager and
 * firing its start event. A task advances on its timer, when the inventory's selected item matches
 * its required item, or through SetTask. After an AutoStartNext task starts, which moves the index
 * on, currentTaskIndex points to the next task; otherwise it points to the running one. A separate
 * alternative-ending list is shown all at once as static notifications when AlternativeWin is
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using JALLAREX.Medicine.Items;

namespace JALLAREX.Medicine
{
    /// <summary>
    /// One step of the task list as set in the inspector; TaskManager reads these fields but never
    /// writes them.
    /// </summary>
    [Serializable]
    public class TaskData
    {
        [Tooltip("Описание задания")] public string Description;

        [Tooltip("Длительность задания в секундах")]
        public float Duration;

        [Tooltip("Предмет, необходимый для выполнения задания (Item.cs)")]
        public Item RequiredItem;

        [Tooltip("Текст ошибки при неправильном предмете")]
        public string ErrorMessage;

        public TypeOfNotification TypeOfNotif = TypeOfNotification.Continue;
        [Tooltip("Если включено, задание не будет вызывать уведомления и его можно пропустить только вручную через SetTask")]
        public bool IfEmpty;

        [Tooltip("Событие, вызываемое при старте задания")]
        public UnityEvent OnTaskStart;

        [Tooltip("Автоматически изменять индекс на следующее задание сразу после старта")]
        public bool AutoStartNext;
    }

    public class TaskManager : MonoBehaviour
    {
        [SerializeField] List<TaskData> _tasks = new List<TaskData>();
        [SerializeField] private List<TaskData> _alternativeEnding = new List<TaskData>();
        [SerializeField] private NotificationsManager _notificationsManager;

        /// <summary>
        /// Can reach _tasks.Count, which ifQuestLineisOver reports as the end of the list.
        /// </summary>
        private int currentTaskIndex = 0;
        private float timer;
        private bool isTaskActive = false;
        private bool ifItWasShown = false;
        /// <summary>
        /// The task started last. CheckChousenItem and Update read it, and it stays set after the
        /// list ends.
        /// </summary>
        private TaskData task;

        void Start()
        {
            if (_tasks.Count > 0)
            {
                currentTaskIndex = 0;
                StartTask(currentTaskIndex);
            }
        }

        /// <summary>
        /// Counts the current task's Duration down. On expiry only a non-empty AutoStartNext task
        /// moves on; other tasks wait for an item or SetTask, and a Duration of 0 expires on the
        /// first frame.
        /// </summary>
        void Update()
        {
            if (!isTaskActive) return;

            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                isTaskActive = false;
                // AutoStartNext tasks advance the index when they start, so reaching Count here
                // means the last task's time has just run out.
                if (currentTaskIndex >= _tasks.Count){
                    Debug.Log($"TasksAreOver {currentTaskIndex}");
                    return;
                }
                if (!task.IfEmpty && task.AutoStartNext){
                    GoToNextTask();
                }
            }
        }

        void StartTask(int index)
        {
            ifItWasShown = false;
            task = _tasks[index];
            timer = task.Duration;
            isTaskActive = true;
            Debug.Log("Задание начато: " + task.Description);
            if (!task.IfEmpty)
            {
                if(!ifItWasShown){
                    ifItWasShown = true;
                    // Timed tasks keep their notification for the task's duration; the others use
                    // the notification manager's default of 3 seconds.
                    if (task.Duration > 0)
                    {
                        _notificationsManager.AddNotification(task.TypeOfNotif, task.Description, task.Duration);
                    }
                    else
                    {
                        _notificationsManager.AddNotification(task.TypeOfNotif, task.Description);
                    }
                }
            }
            task.OnTaskStart?.Invoke();
            if (task.RequiredItem != null)
            {
                Debug.Log("Требуется предмет: " + task.RequiredItem.name);
            }

            // The index moves before the timer runs out, so the GoToNextTask call at expiry starts
            // the following task; e.g. starting task 2 leaves the index at 3.
            if (task.AutoStartNext)
            {
                currentTaskIndex++;
                Debug.Log($"AutoStartNext: индекс задания изменён на {currentTaskIndex}");
            }
        }

        public void GoToNextTask()
        {
            if (currentTaskIndex < _tasks.Count)
            {
                StartTask(currentTaskIndex);
            }
            else
            {
                Debug.Log("Все задания завершены.");
            }
        }

        /// <summary>
        /// Compares the inventory's selected item with the current task's required item. A
        /// different selection is cleared and reported as a mistake, and a match advances the list;
        /// with no selection or no required item nothing happens.
        /// </summary>
        public void CheckChousenItem(){
            if(task.RequiredItem == null){
                return;
            }
            if(task.RequiredItem != null && Inventory.INVENTORY.SelectedItem != null && Inventory.INVENTORY.SelectedItem != task.RequiredItem){
                Inventory.INVENTORY.DiselectItem();
                if(!task.IfEmpty)
                {
                    _notificationsManager.AddNotification(TypeOfNotification.Mistake,task.ErrorMessage, 3f);
                }
            }
            else if(task.RequiredItem == Inventory.INVENTORY.SelectedItem){
                // A task with AutoStartNext has already moved the index when it started.
                if (!task.AutoStartNext) currentTaskIndex++;
                GoToNextTask();
            }
        }

        public void AlternativeWin()
        {
            Debug.Log("Alternative WIN");
            // The loop variable hides the task field, so the current task is left untouched. Every
            // entry is shown at once and none of them is timed.
            foreach (var task in _alternativeEnding)
            {
                _notificationsManager.AddStaticNotification(task.TypeOfNotif, task.Description);
                task.OnTaskStart.Invoke();
            }
        }
        public bool ifQuestLineisOver(){
            return currentTaskIndex >= _tasks.Count;
        }
        /// <summary>
        /// Only allows a move to exactly currentTaskIndex + 1, and only to a task that exists. For
        /// example, from 2 only 3 is accepted.
        /// </summary>
        public void SetTask(int index)
        {
            if (index <= currentTaskIndex || index > currentTaskIndex + 1 || index >= _tasks.Count)
            {
                Debug.LogWarning($"Невозможно перейти к заданию с индексом {index}");
                return;
            }
            currentTaskIndex = index;
            StartTask(currentTaskIndex);
        }
    }
}
