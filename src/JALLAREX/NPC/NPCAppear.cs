/*
 * Shows the NPC only when the saved PlayerPrefs integer under _playerPerfsName equals _appearNum,
 * and hands its dialogue to the DialogueSystem when the player enters its trigger.
 */
using Player;
using UnityEngine;

namespace JALLAREX.NPC
{
    public class NPCAppear : MonoBehaviour, ICheckNPC
    {
        [SerializeField] private DialogueData _dialogueData;
        [SerializeField] private PlayerMovement player;

        [SerializeField] private string _playerPerfsName;
        [SerializeField] private int _appearNum;

        void Start()
        {
            Check();
        }
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag == "Player")
            {
                gameObject.GetComponent<DialogueSystem>().SetDialogueData(_dialogueData);
                player.IsScene = true;
                // Turning off this object's CircleCollider2D stops further trigger contacts
                // through that collider.
                gameObject.GetComponent<CircleCollider2D>().enabled = false;
            }
        }

        public void Check()
        {
            bool appear = false;
            // A missing key reads as 0, so an _appearNum of 0 shows the NPC until the key is
            // saved.
            if (PlayerPrefs.GetInt(_playerPerfsName) == _appearNum)
                appear = true;

            gameObject.SetActive(appear);
        }
    }
}
