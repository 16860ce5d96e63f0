/*
 * Relays TurnOn and TurnOff, which DraggableImage calls as lanterns are reached and reset, to
 * events set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JALLAREX.EnergyManegment
{
    public class Lanterns : MonoBehaviour
    {
        [SerializeField] UnityEvent _onTurnOn;
        [SerializeField] UnityEvent _onTurnOff;

        public void TurnOn()
        {
            _onTurnOn?.Invoke();
        }
        public void TurnOff()
        {
            _onTurnOff?.Invoke();
        }
    }
}
