/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useLubricant event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class Lubricant : Tool
    {
        [SerializeField] UnityEvent _useLubricant;
        public override void UseTool()
        {
            _useLubricant.Invoke();
        }
    }
}
