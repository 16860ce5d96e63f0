/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useSparkPlug event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class SparkPlug : Tool
    {
        [SerializeField] UnityEvent _useSparkPlug;
        public override void UseTool()
        {
            _useSparkPlug.Invoke();
        }
    }
}
