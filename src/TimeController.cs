/*
 * Runs an in-game 24-hour clock in seconds, one game second per real second, saved in PlayerPrefs
 * under "Time" and shown as HH:MM. SkipTime fast-forwards at _skipSpeed game seconds per real
 * second to _targetTime, going through midnight if that time has already passed today.
 * GetCurrentTime exposes hours and minutes as a Vector2.
 */
using TMPro;
using UnityEngine;

public class TimeController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _textTime;
    [SerializeField] private float _skipSpeed = 60f; // Скорость прокрутки времени
    [SerializeField] private float _targetTime = 28800f; // 08:00 в секундах
    [SerializeField] private float _fullDay = 86400f;

    [SerializeField] private float _currentTime;
    private Vector2 timeRealtime;
    public Vector2 GetCurrentTime { get { return timeRealtime; } }

    private bool _isSkipping = false;
    private float _currentTarget;

    private void Start()
    {
        // GetFloat gives 0 for a missing key, so a clock saved at exactly midnight also reloads as
        // 08:00.
        if (PlayerPrefs.GetFloat("Time") == 0)
        {
            PlayerPrefs.SetFloat("Time", 28800f);
        }
        _currentTime = PlayerPrefs.GetFloat("Time");
        // Shows the loaded time at once, so GetCurrentTime holds it whichever script updates first.
        UpdateDisplayTime();
    }

    private void Update()
    {
        if (_isSkipping)
        {
            SkipTimeUpdate();
        }
        else
        {
            UpdateTime();
        }

        UpdateDisplayTime();
    }

    private void UpdateTime()
    {
        _currentTime += Time.deltaTime;
        // Wraps into 0 to _fullDay.
        _currentTime %= _fullDay;
    }

    private void SkipTimeUpdate()
    {
        // For example, at 30000 with target 28800 the goal becomes 115200. The clock climbs past
        // 86400, the display's % 24 keeps the hours valid, and on arrival it is set back to 28800.
        if (_currentTime < _targetTime)
        {
            _currentTarget = _targetTime;
        }
        else
        {
            _currentTarget = _targetTime + _fullDay;
        }
        // Плавно прокручиваем время
        _currentTime = Mathf.MoveTowards(_currentTime, _currentTarget, _skipSpeed * Time.deltaTime);

        // Проверяем, достигли ли цели
        if (_currentTime >= _currentTarget)
        {
            _currentTime = _targetTime;
            _isSkipping = false;
        }
    }

    private void UpdateDisplayTime()
    {
        // For example, 45296 seconds gives 12 hours and (2096 / 60) 34 minutes.
        int hours = ((int)(_currentTime / 3600)) % 24;
        int minutes = (int)(_currentTime % 3600 / 60);

        timeRealtime = new Vector2(hours, minutes);
        string timeString = string.Format("{0:00}:{1:00}", hours, minutes);
        _textTime.text = timeString;
    }

    /// <summary>
    /// Moves the clock to the given second of the day, e.g. 32400 is 09:00.
    /// </summary>
    public void SetTime(float seconds)
    {
        _currentTime = seconds;
    }

    // Метод для запуска перемотки
    public void SkipTime()
    {
        _isSkipping = true;
    }

    private void OnDestroy()
    {
        // Saves the current time, so the next Start resumes from it.
        PlayerPrefs.SetFloat("Time", _currentTime);
    }
}
