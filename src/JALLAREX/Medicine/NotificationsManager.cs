/*
 * Spawns coloured notification prefabs under a spawner transform, choosing green, blue or red by
 * notification type and writing the text into the first TextMeshPro child. Static notifications
 * are kept in a list until CompleteStaticQuest removes one by position. Timed ones are not listed
 * and are destroyed through a coroutine. Both kinds trigger the prefab's End animation before they
 * are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace JALLAREX.Medicine{
public class NotificationsManager : MonoBehaviour
{
    [SerializeField] private GameObject _greenNotification;
    [SerializeField] private GameObject _blueNotification;
    [SerializeField] private GameObject _redNotification;
    [SerializeField] private Transform _notificationSpawner;
    /// <summary>
    /// Static notifications in creation order. CompleteStaticQuest indexes this list, so removing
    /// one shifts the positions of those after it down by one.
    /// </summary>
    [SerializeField] private List<GameObject> _notifications;
    public void CompleteStaticQuest(int questNum, float destroyTime = 1f)
    {
        // End plays first, and destruction waits destroyTime seconds so the animation can run; the
        // list entry is removed at once.
        _notifications[questNum].GetComponent<Animator>().SetTrigger("End");
        Destroy(_notifications[questNum], destroyTime);
        _notifications.Remove(_notifications[questNum]);
    }
    public void AddStaticNotification(TypeOfNotification type, string value = null)
    {
        GameObject notification = null;
        switch (type)
        {
            case TypeOfNotification.Complete:
                notification = _greenNotification;
                break;
            case TypeOfNotification.Continue:
                notification = _blueNotification;
                break;
            case TypeOfNotification.Mistake:
                notification = _redNotification;
                break;
            default:
                Debug.LogError("SOMETHING IS DEFENITLY WRONG");
                break;
        }
        var newNot = Instantiate(notification, _notificationSpawner);
        _notifications.Add(newNot);

        var text = newNot.GetComponentInChildren<TextMeshProUGUI>();
        text.text = value;

    }
    public void AddNotification(TypeOfNotification type, string value = null, float deleteTime = 3f)
    {
        GameObject notification = null;
        switch (type)
        {
            case TypeOfNotification.Complete:
                notification = _greenNotification;
                break;
            case TypeOfNotification.Continue:
                notification = _blueNotification;
                break;
            case TypeOfNotification.Mistake:
                notification = _redNotification;
                break;
            default:
                Debug.LogError("SOMETHING IS DEFENITLY WRONG");
                break;
        }
        var newNot = Instantiate(notification, _notificationSpawner);

        var text = newNot.GetComponentInChildren<TextMeshProUGUI>();
        text.text = value;

        // From here only the coroutine holds a reference to this instance.
        StartCoroutine(DestroyNotificationIn(newNot, deleteTime));
    }
    /// <summary>
    /// Waits timeUp seconds, fires End, waits about one more second for the exit animation, then
    /// destroys the object. For timeUp 3 the notification lives roughly 4 seconds.
    /// </summary>
    private IEnumerator DestroyNotificationIn(GameObject obj, float timeUp)
    {
        float timer = 0;
        while (timer < timeUp)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        obj.GetComponent<Animator>().SetTrigger("End");
        // Because of the strict timer > timeUp check, this wait is skipped if the first loop ended
        // exactly on timeUp.
        while (timer > timeUp && timer < timeUp + 1)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        Destroy(obj);
    }
}
}
