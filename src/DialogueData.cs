/*
 * Asset describing one dialogue: default speaker names and highlight colours shared by every line,
 * plus an ordered array of entries, each with text, portraits, sound, an animation to play and
 * optional per-line name overrides.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "DialogueData", menuName = "Dialogue System/Dialogue Data")]

public class DialogueData : ScriptableObject
{

    public string LeftTalkerName = "Мальчик";
    public string RightTalkerName;

    public Color FrontColor = Color.white;
    public Color BackColor = Color.gray;

    [System.Serializable]
    public class DialogueEntry
    {
        [TextArea(3, 10)]
        public string text;
        public Sprite imagePlayer;
        public Sprite imageRightNPC;
        public AudioClip sound;
        public string animations;
        public string animCharacter;

        public string otherLeftTalkerName;
        public string otherRightTalkerName;

        public bool Flip;

        /// <summary>
        /// Picks which portrait is highlighted and whose name is shown.
        /// </summary>
        public bool IfLeftSideIsTalking = true;
    }

    public DialogueEntry[] entries;
}
