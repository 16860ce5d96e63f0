/*
 * When an object tagged Player enters the trigger, the dialogue object is shown and one random
 * clip from _audioClip is played. Leaving the trigger hides the dialogue again, and the clip keeps
 * playing.
 */
using UnityEngine;

public class CharacterRasputin : MonoBehaviour
{
    [SerializeField] private GameObject _dialoge;
    [SerializeField] private AudioClip[] _audioClip;
    [SerializeField] private AudioSource _audioSource;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            _dialoge.SetActive(true);

            // The int overload of Random.Range excludes the upper bound, so with 3 clips this
            // gives 0, 1 or 2, and the modulo below leaves the index unchanged.
            int audiomusik = Random.Range(0, _audioClip.Length);
    
            _audioSource.clip = _audioClip[audiomusik % _audioClip.Length];
            _audioSource.Play();
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            _dialoge.SetActive(false);
        }
    }
}
