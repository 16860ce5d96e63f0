/*
 * Plays Stay until the player first moves sideways. It then hides the joystick and touch objects,
 * plays Podsk and stores the value 2 under the PlayerPrefs key Podsk. On later loads that stored 2
 * makes Start deactivate the object at once.
 */
using UnityEngine;

public class Podskaz : MonoBehaviour
{
    [SerializeField] private Transform _player;
    
    private Vector3 _initialPosition;
    private bool _hasShown = false;
    private Animator _animator;
    [SerializeField] private GameObject _joyStick;
    [SerializeField] private GameObject _touch;
    void Start()
    {
        // The player's position at start is the reference point for detecting the first move.
        _initialPosition = _player.position;
        _animator = GetComponent<Animator>();
        // Only the exact value 2 counts as shown; a missing key reads as 0.
        _hasShown = PlayerPrefs.GetInt("Podsk") == 2;

        if (_hasShown)
        {
            gameObject.SetActive(false);
        }
    }


    void Update()
    {       
        if (!_hasShown)
        {
            // Only horizontal distance counts: the switch happens after more than 0.1 units of
            // movement on x, and vertical movement is ignored.
            if (Mathf.Abs(_player.position.x - _initialPosition.x) > 0.1f)
            {
                _joyStick.SetActive(false);
                _touch.SetActive(false);
                _animator.Play("Podsk");
                _hasShown = true;
                PlayerPrefs.SetInt("Podsk", 2);
                // Save writes the flag to disk immediately instead of waiting for a normal quit.
                PlayerPrefs.Save();
                
            }
            else
            {
                _animator.Play("Stay");
            }
        }
    }
}
