/*
 * UseTool, called by MiniGameManager after a right pick, invokes _useCutters.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Tools
{
    public class BalancingMachine : Tool
    {
        [SerializeField] UnityEvent _useCutters;
        public override void UseTool()
        {
            _useCutters.Invoke();
        }
    }
}
