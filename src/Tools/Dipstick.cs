/*
 * UseTool invokes _useDipstick, the actions wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class Dipstick : Tool
    {
        [SerializeField] UnityEvent _useDipstick;
        public override void UseTool()
        {
            _useDipstick.Invoke();
        }
    }
}
