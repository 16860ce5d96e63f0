/*
 * A Check-driven object that starts a dialogue. It stays active only while the Dron and
 * MiniGameCar values in PlayerPrefs allow it. Entering the trigger passes _dialogueData to the
 * DialogueSystem, sets player.IsScene and shuts the trigger until ActiveDialogeDron reopens it.
 */
using Player;
using UnityEngine;

public class StartMiniGameDron : MonoBehaviour, ICheckNPC
{
    [SerializeField] private DialogueData _dialogueData;
    [SerializeField] private PlayerMovement player;
    [SerializeField] private int _appearNum;
    private void Start()
    {
        // Dron0 is set to 1 on every start, so an object with _appearNum 0 always passes the first
        // test below.
        PlayerPrefs.SetInt("Dron" + 0.ToString(), 1);
        // For _appearNum 2 the flag key is Dron2. Missing keys read as 0, which hides the object.
        if (PlayerPrefs.GetInt("Dron"+_appearNum.ToString()) == 0 || PlayerPrefs.GetInt("Dron") != _appearNum || PlayerPrefs.GetInt("MiniGameCar") == 0)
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
            // Disabling the collider stops the trigger firing again until ActiveDialogeDron
            // re-enables it.
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
    }
    public void ActiveDialogeDron()
    {
        gameObject.GetComponent<CircleCollider2D>().enabled = true;
    }
    public void Check()
    {
        bool appear = false;
        if (PlayerPrefs.GetInt("Dron") == _appearNum) 
        {
            appear = true;
        }
        if (PlayerPrefs.GetInt("MiniGameCar") == 0)
        {
            appear = false;
        }
        // The flag is marked only on appearing, so a later Start keeps the object active while the
        // other values still match.
        if(appear)
        PlayerPrefs.SetInt("Dron" + _appearNum.ToString(), 1);
        gameObject.SetActive(appear);
    }
}
