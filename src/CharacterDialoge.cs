/*
 * Hands this object's dialogue data to its DialogueSystem and sets the player's IsScene flag. It
 * does this at once in Start when _isTrigger is off, or when a collider tagged "Player" enters the
 * trigger when it is on. In both cases it then disables the CircleCollider2D.
 */
using UnityEngine;

public class CharacterDialoge : MonoBehaviour
{
    [SerializeField] private DialogueData _dialogueData;
    [SerializeField] private Player.PlayerMovement player;
    [SerializeField] private bool _isTrigger;


    private void Start()
    {
        if (_isTrigger == false)
        {
            gameObject.GetComponent<DialogueSystem>().SetDialogueData(_dialogueData);
            player.IsScene = true;
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" && _isTrigger)
        {
            gameObject.GetComponent<DialogueSystem>().SetDialogueData(_dialogueData);
            player.IsScene = true;
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
    }
}
