/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useCapRemovalPliers event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class CapRemovalPliers : Tool
    {
        [SerializeField] UnityEvent _useCapRemovalPliers;
        public override void UseTool()
        {
            _useCapRemovalPliers.Invoke();
        }
    }
}
