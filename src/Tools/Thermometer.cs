/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useThermometer event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Tools
{
    public class Thermometer : Tool
    {
        [SerializeField] UnityEvent _useThermometer;
        public override void UseTool()
        {
            _useThermometer.Invoke();
        }
    }
}
