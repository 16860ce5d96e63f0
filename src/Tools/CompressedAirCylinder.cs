/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useCompressedAirCylinder event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class CompressedAirCylinder : Tool
    {
        [SerializeField] UnityEvent _useCompressedAirCylinder;
        public override void UseTool()
        {
            _useCompressedAirCylinder.Invoke();
        }
    }
}
