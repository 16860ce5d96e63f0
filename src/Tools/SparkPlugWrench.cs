/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useSparkPlugWrench event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class SparkPlugWrench : Tool
    {
        [SerializeField] UnityEvent _useSparkPlugWrench;
        public override void UseTool()
        {
            _useSparkPlugWrench.Invoke();
        }
    }
}
