/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useTorqueWrench event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class TorqueWrench : Tool
    {
        [SerializeField] UnityEvent _useTorqueWrench;
        public override void UseTool()
        {
            _useTorqueWrench.Invoke();
        }
    }
}
