/*
 * Works like the other start objects, but keyed on PlayerPrefs Electr. Start hides the object
 * unless both the flag key for liveValue and an Electr value equal to liveValue are set. Check
 * shows it, and sets that flag, when Electr matches. The trigger hands over dialogue and then
 * shuts until ActiveDialogeWire runs.
 */
using Player;
using UnityEngine;

public class StartMiniGameWire : MonoBehaviour,ICheckNPC
{
    [SerializeField] private DialogueData _dialogueData;
    [SerializeField] private PlayerMovement player;
    [SerializeField] private int liveValue;
    private void Start()
    {
       // For liveValue 1 the flag key is Electr1; missing keys read as 0.
       if(PlayerPrefs.GetInt("Electr"+ liveValue.ToString()) == 0 || PlayerPrefs.GetInt("Electr") != liveValue)
        {
            gameObject.SetActive(false);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            gameObject.GetComponent<DialogueSystem>().SetDialogueData(_dialogueData);
            player.IsScene = true;
            // Disabling the collider stops the dialogue restarting on re-entry.
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
    }
    public void ActiveDialogeWire()
    {
            gameObject.GetComponent<CircleCollider2D>().enabled = true;
    }
    public void Check()
    {
        if (PlayerPrefs.GetInt("Electr") == liveValue)
        {
            PlayerPrefs.SetInt("Electr" + liveValue.ToString(), 1);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
