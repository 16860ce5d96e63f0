/*
 * UseTool invokes _useOil, the actions wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class Oil : Tool
    {
        [SerializeField] UnityEvent _useOil;
        public override void UseTool()
        {
            _useOil.Invoke();
        }
    }
}
