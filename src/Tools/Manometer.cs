/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useManometer event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class Manometer : Tool
    {
        [SerializeField] UnityEvent _useManometer;
        public override void UseTool()
        {
            _useManometer.Invoke();
        }
    }
}
