using UnityEngine;

namespace Tools
{
    /// <summary>
    /// A repair tool that a MiniGameManager stage uses on a right pick.
    /// </summary>
    public abstract class Tool : MonoBehaviour
    {
        public abstract void UseTool();
    }
}
