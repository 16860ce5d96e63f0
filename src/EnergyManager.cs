/*
 * Runs a timing mini-game in which the slider sweeps back and forth, and a click or new touch
 * counts as a hit when the slider is near the current target. Each hit swaps the visible target
 * marker, moves the target up and colours one stage image green. The third hit stops the sweep and
 * fires the end event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EnergyManager : MonoBehaviour
{
    [SerializeField] private Slider _slider;
    [SerializeField] private Image[] _stages;

    [SerializeField] private GameObject[] _targets;

    private float speed = 1f;
    private float targetPosition = 0.3f;
    /// <summary>
    /// Starts at -1 so the first hit makes it 0; the _targets index runs one ahead of it.
    /// </summary>
    private int hits = -1;

    bool isGameOver = false;
    public UnityEvent OnEndMiniGameEnergy;

    void Start()
    {
        _slider.value = 0;
    }

    void Update()
    {
        if (!isGameOver)
        {
            float sliderValue = Mathf.PingPong(Time.time * speed, 1f);
            _slider.value = sliderValue;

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
        // Targets go 0.3, 0.5 and 0.7, and each hit needs the slider within 0.05 of the current
        // one.
        if (Mathf.Abs(_slider.value - targetPosition) < 0.05f)
        {
            _targets[hits+1].SetActive(false);
            hits++;
            if (hits + 1 < _stages.Length) 
                _targets[hits + 1].SetActive(true);
            targetPosition += 0.2f;
            UpdateScore();
            UpdateStage();
        }
    }

    void UpdateStage()
    {
        if(hits < _stages.Length)
        _stages[hits].color = Color.green;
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
        OnEndMiniGameEnergy.Invoke();
    }
}
