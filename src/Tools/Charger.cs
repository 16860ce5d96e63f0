/*
 * UseTool invokes _useCharger, the actions wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class Charger : Tool
    {
        [SerializeField] UnityEvent _useCharger;
        public override void UseTool()
        {
            _useCharger.Invoke();
        }
    }
}
