/*
 * When a Player-tagged collider enters, hands _dialogueData to the DialogueSystem on the same
 * object.
 */
using UnityEngine;

public class Pashalk : MonoBehaviour
{
    [SerializeField] private DialogueData _dialogueData;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            gameObject.GetComponent<DialogueSystem>().SetDialogueData(_dialogueData);
        }
    }
}
