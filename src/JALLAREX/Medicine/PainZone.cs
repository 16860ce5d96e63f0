/*
 * Tracks three treatment steps on a body zone in order: a hit from the first particle system, then
 * a hit from the second, then a Bandage-tagged collider staying in its trigger. Each step raises
 * its own event, and a step counts only after the one before it is done. Completing the bandage
 * step while the task list is still running calls the task manager's alternative ending.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms.Impl;

namespace JALLAREX.Medicine{
[DisallowMultipleComponent]
[RequireComponent(typeof(Rigidbody))]
public sealed class PainZone : MonoBehaviour
{
    [SerializeField] private TaskManager _taskManager;
    [SerializeField] private ParticleSystem _particle1;
    [SerializeField] private ParticleSystem _particle2;

    [SerializeField] private UnityEvent _onParticle1Hit;
    [SerializeField] private UnityEvent _onParticle2Hit;
    [SerializeField] private UnityEvent _onItemStay;

    private bool firstQuest = false;
    private bool secondQuest = false;
    private bool thirdQuest = false;
    private void OnParticleCollision(GameObject other)
    {
        ParticleSystem ps = other.GetComponent<ParticleSystem>();
        if (ps == null) return;

        if (ps == _particle1)
        {
            // Raised on every collision message from this system, not just the first.
            _onParticle1Hit?.Invoke();
            firstQuest = true;
        }
        else if (ps == _particle2)
        {   
            if(firstQuest){
                _onParticle2Hit?.Invoke();
                secondQuest = true;
            }
        }
    }

    private void OnTriggerStay(Collider other){
        print(other.gameObject.name);
        if(other != null && other.gameObject.CompareTag("Bandage") && secondQuest){
            // AlternativeWin only fires while the main task list is unfinished, and only on the
            // step that completes the third quest.
            if(firstQuest && secondQuest && !thirdQuest && !_taskManager.ifQuestLineisOver()){
                _taskManager.AlternativeWin();
            }
            // _onItemStay fires on every physics step that the bandage stays in the trigger, not
            // only once.
            thirdQuest = true;
            _onItemStay?.Invoke();
        }
    }

}
}
