/*
 * A Check-driven object shown only when PlayerPrefs MiniGameCar equals liveValue. Start also
 * requires the matching flag key to be set. Entering the trigger passes _dialogueData to the
 * DialogueSystem, sets player.IsScene and disables the CircleCollider2D until ActiveDialogeWire
 * re-enables it.
 */
using UnityEngine;
using Player;

public class StartMiniGameEvacuator : MonoBehaviour, ICheckNPC
{
    [SerializeField] private DialogueData _dialogueData;
    [SerializeField] private PlayerMovement player;
    [SerializeField] private int liveValue;
    private void Start()
    {
        // For liveValue 3 the flag key is MiniGameCar3; a missing key reads as 0 and hides the
        // object.
        if (PlayerPrefs.GetInt("MiniGameCar" + liveValue.ToString()) == 0 || PlayerPrefs.GetInt("MiniGameCar") != liveValue)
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
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
    }
    public void ActiveDialogeWire()
    {
        gameObject.GetComponent<CircleCollider2D>().enabled = true;
    }
    public void Check()
    {
        if (PlayerPrefs.GetInt("MiniGameCar") == liveValue)
        {
            print("%" + liveValue + "%" + PlayerPrefs.GetInt("MiniGameCar"));
            // Records that the object appeared, so Start on a later load keeps it active while
            // MiniGameCar still matches.
            PlayerPrefs.SetInt("MiniGameCar" + liveValue.ToString(), 1);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
