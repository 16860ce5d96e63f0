/*
 * InsideTrainMethod moves the camera and the player to fixed positions set in the Inspector and
 * resets the player's scale to one.
 */
using UnityEngine;

public class InsideTrain : MonoBehaviour
{

    [SerializeField] private GameObject _playerCharacter;
    [SerializeField] private GameObject _playerCamera;

    [SerializeField] private Vector3 _posCamera;
    [SerializeField] private Vector3 _posPlayer;

    public void InsideTrainMethod()
    {
        _playerCamera.transform.position = _posCamera;
        _playerCharacter.transform.position = _posPlayer;
        _playerCharacter.transform.localScale = Vector3.one;
    }
}
