/*
 * Once the pedal is pressed, moves a gauge arrow from 58 toward -58 degrees and switches the pump
 * sprite every 40 degrees of travel. Reaching the limit stops it and fires the end event.
 */
using UnityEngine;
using UnityEngine.Events;

public class PumpManager : MonoBehaviour
{
    public Transform arrow;
    public float rotationSpeed = 10f;
    public float maxRotation = -58f;
    private float currentRotation = 58f;
    private float currentSpeed = 0f;
    private bool gameOver = false;
    public UnityEvent OnEndMiniGamePump;

    
    [SerializeField] private GameObject _pumpCursor;

    [SerializeField] private Sprite[] sprites;

    private int currentSpriteIndex = 0;

    [SerializeField] private SpriteRenderer _spriteRenderer;

    private float lastRotationCheck = 58f;
    private bool isPump = false;

    void Update()
    {
        if (!gameOver)
        {
            // At the default speed of 11, the 116-degree travel takes about 10.5 seconds.
            currentRotation -= currentSpeed * Time.deltaTime;
            arrow.rotation = Quaternion.Euler(0, 0, currentRotation);
            // Starting from 58, this fires at 18 and at -22; the next step, -62, lies past the
            // limit.
            if (Mathf.Abs(currentRotation - lastRotationCheck) >= 40f && isPump)
            {
                ChangeSprite();
                lastRotationCheck = currentRotation;
            }

            if (currentRotation <= maxRotation)
            {
                GameOver();
            }
        }
    }
    
    public void OnPedalClick()
    {
        if (!gameOver)
        {
            _pumpCursor.SetActive(false);
            // Speed is set rather than added, so repeated clicks keep it at rotationSpeed+1.
            currentSpeed = rotationSpeed;
            currentSpeed++;
            isPump = true;
        }
    }

    private void GameOver()
    {
        gameOver = true;
        OnEndMiniGamePump.Invoke();
    }

    private void ChangeSprite()
    {
        currentSpriteIndex = (currentSpriteIndex + 1) % sprites.Length;

        _spriteRenderer.sprite = sprites[currentSpriteIndex];
    }
}
