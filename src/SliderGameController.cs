/*
 * Runs the jack-lifting timing mini-game, in which the slider sweeps between 0 and 1 and each
 * click or new touch is tested against a fixed target. A hit advances the machine and jack sprites
 * and colours a stage image green. The third hit stops the game and fires the end event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SliderGameController : MonoBehaviour
{
    [SerializeField] private Slider _slider;
    [SerializeField] private Image _targetImage;
    [SerializeField] private SpriteRenderer _machine;
    [SerializeField] private SpriteRenderer _jack;

    [SerializeField] private Sprite[] _stagesMachine;
    [SerializeField] private Sprite[] _stagesJack;

    [SerializeField] private Image[] _stages;

    private float speed = 1f;
    /// <summary>
    /// A hit needs the slider between 0.45 and 0.55, since the window is 0.05 on either side.
    /// </summary>
    private float targetPosition = 0.5f;
    private int hits = -1;

    [SerializeField] private GameObject _jackCursor;

    bool isGameOver = false;
    public UnityEvent OnEndMiniGameJack;

    void Start()
    {
        _slider.value = 0;
    }

    void Update()
    {
        if (!isGameOver)
        {
            // With speed 1, the slider goes from 0 to 1 and back every 2 seconds.
            float sliderValue = Mathf.PingPong(Time.time * speed, 1f);
            _slider.value = sliderValue;

            // The first press of any kind hides the hint cursor, whether or not it hits.
            if (IsInputPressed() && _jackCursor != null)
            {

                _jackCursor.SetActive(false);
            }

            if (IsInputPressed())
            {
                CheckHit();
            }
        }
    }

    bool IsInputPressed()
    {
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).phase == TouchPhase.Began;
            }
            return false;
        }
        else
        {
            return Input.GetMouseButtonDown(0);
        }
    }

    void CheckHit()
    {
        if (Mathf.Abs(_slider.value - targetPosition) < 0.05f)
        {
            hits++;
            UpdateScore();
            UpdateStage();
        }
        
    }

    void UpdateStage()
    {
        // Only the machine sprite array's length is checked; _stagesJack and _stages are indexed
        // with the same hits value.
        if (hits < _stagesMachine.Length)
        {
            _machine.sprite = _stagesMachine[hits];
            _jack.sprite = _stagesJack[hits];
            _stages[hits].color = Color.green;
        }
        
    }

    void UpdateScore()
    {
        if (hits == 2)
        {
            EndGame();
        }
    }

    void EndGame()
    {
        isGameOver = true;
        OnEndMiniGameJack.Invoke();
    }
}
