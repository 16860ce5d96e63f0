/*
 * Overrides Tool.UseTool to invoke the inspector-wired _useMedicalAlcohol event.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Tools
{
    public class MedicalAlcohol : Tool
    {
        [SerializeField] UnityEvent _useMedicalAlcohol;
        public override void UseTool()
        {
            _useMedicalAlcohol.Invoke();
        }
    }
}
