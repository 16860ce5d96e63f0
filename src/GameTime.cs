/*
 * Drives a day-night cycle from the clock held by TimeController. Each frame it turns this object
 * like a sun-moon dial, picks a time of day, and blends the sky, global light and lantern colours
 * before reading the clock, so the visuals use the minute read on the previous frame. When the
 * hour passes 0 and then reaches 8, it fades the current sky out, fades a randomly picked one in,
 * refreshes the data panel and quests, and saves a flag so a reload does not repeat the change.
 * PassTime fast-forwards the clock one minute per frame and speeds up the clouds near the target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class GameTime : MonoBehaviour
{
    /// <summary>
    /// Minutes in one full day; both the sun rotation and the night span divide by it.
    /// </summary>
    [SerializeField] private float _maxTime = 1440f;
    [SerializeField] private float _fadeDuration = 2f;
    [SerializeField] private float _appearDuration = 2f;
    [SerializeField] private float _normalCloudSpeed = 0.1f;
    [SerializeField] private float _fastCloudSpeed = 0.6f;

    [Header("Color Transition Settings")]
    [SerializeField] private float _colorTransitionSmoothness = 2f;
    enum TimeState { Morning, Day, Evening, Night }

    private float currentTime;
    [SerializeField] private Vector2 _time;

    // Константы времени
    [SerializeField] private float _minTime;
    /// <summary>
    /// The four boundaries are minutes since midnight: 300, 540, 1080 and 1320.
    /// </summary>
    private const float MorningStart = 5f * 60;
    private const float DayStart = 9f * 60;
    private const float EveningStart = 18f * 60;
    private const float NightStart = 22f * 60;

    // Цвета для разных времён суток
    [SerializeField] private SpriteRenderer[] _skyRender;
    [SerializeField] private Light2D _lightGlobal;
    [SerializeField] private GameObject _lightsLamps;
    [SerializeField] private DataController _dataPanel;
    [SerializeField] private GameObject[] _skies;
    [SerializeField] private GameObject _oldSky;
    [SerializeField] private Color _morningColor;
    [SerializeField] private Color _dayColor;
    [SerializeField] private Color _eveningColor;
    [SerializeField] private Color _nightColor;

    [SerializeField] private Color _morningColorLanterns;
    [SerializeField] private Color _dayColorLanterns;
    [SerializeField] private Color _eveningColorLanterns;
    [SerializeField] private Color _nightColorLanterns;

    [SerializeField] private TimeController _timeController;

    private Light2D[] lightLanterns;

    private TimeState _currentState;
    private TimeState _previousState;

    /// <summary>
    /// 1 means today's morning sky change is done; 0 means midnight has passed and the change is
    /// pending.
    /// </summary>
    private int newDay = 1;

    // Текущие цвета
    private Color _currentSkyColor;
    private Color _currentLanternsColor;

    // Целевые цвета для плавного перехода
    private Color _targetSkyColor;
    private Color _targetLanternsColor;

    /// <summary>
    /// Start reads the saved flag before the first GetTime call, so a day change already counted
    /// before reload is not repeated; with no saved flag, the first launch's morning is not a new day.
    /// </summary>
    private void Start()
    {
        newDay = PlayerPrefs.GetInt("IfDayPassed", newDay);
        JALLAREX.Quests.QuestManager.INSTANCE.OneMoreTry();
        if (_lightsLamps != null)
            lightLanterns = _lightsLamps.GetComponentsInChildren<Light2D>();

        _previousState = TimeState.Night;
        // currentTime is still 0 here, so this picks Night, and the colours below start from night
        // to match.
        UpdateTimeState();

        // Инициализируем текущие цвета сразу без плавного перехода
        _currentSkyColor = _nightColor;
        _currentLanternsColor = _nightColorLanterns;
        ApplyColors();
    }
    private void GetTime()
    {
        // x is the hour and y the minute, so (8, 30) gives 8*60+30 = 510.
        _time = _timeController.GetCurrentTime;
        currentTime = _time.x * 60 + _time.y;
        // Any frame during hour 0 marks the next morning change as pending.
        if (_time.x == 0)
        {
            newDay = 0;
        }
        // Setting the flag back to 1 at once keeps the rest of hour 8 from running the change
        // again.
        if (newDay == 0 && _time.x == 8)
        {
            newDay = 1;
            // Range with ints excludes the upper bound, so any of the skies can be picked,
            // including the one already shown.
            GameObject sky = _skies[UnityEngine.Random.Range(0, _skies.Length)];
            // When the same sky is rolled, it fades out and is faded back in 0.5 s after the fade
            // ends, so each morning still shows a transition.
            if (sky != _oldSky)
            {
                // Both coroutines run together, so the old sky fades out while the new one fades
                // in.
                StartCoroutine("DisapearSkies",_oldSky);
                StartCoroutine(MakeSkyAppear(sky));
            }
            else
            {
                StartCoroutine("DisapearSkies", _oldSky);
                Invoke("AppearSky", _fadeDuration + 0.5f);
            }
            _dataPanel.UpdateData();
            JALLAREX.Quests.QuestManager.INSTANCE.ManageQuests();
        }
        // Saved every frame, so the flag read in Start reflects the last frame played.
        PlayerPrefs.SetInt("IfDayPassed", newDay);
    }
    void Update()
    {
        // GetTime runs last, so the three steps before it use the time read on the previous frame.
        ChangeSunMoonPosition();
        UpdateTimeState();
        UpdateSkyColor();
        GetTime();
    }

    void UpdateTimeState()
    {
        _previousState = _currentState;

        // Night is checked first because it wraps past midnight, covering 1320 and above or below
        // 300.
        if (currentTime >= NightStart || currentTime < MorningStart)
        {
            _currentState = TimeState.Night;
            _targetSkyColor = _nightColor;
            _targetLanternsColor = _nightColorLanterns;
        }
        else if (currentTime >= EveningStart)
        {
            _currentState = TimeState.Evening;
            _targetSkyColor = _eveningColor;
            _targetLanternsColor = _eveningColorLanterns;
        }
        else if (currentTime >= DayStart)
        {
            _currentState = TimeState.Day;
            _targetSkyColor = _dayColor;
            _targetLanternsColor = _dayColorLanterns;
        }
        else if (currentTime >= MorningStart)
        {
            // Only times from 300 to 539 reach this branch, so its condition always holds here.
            _currentState = TimeState.Morning;
            _targetSkyColor = _morningColor;
            _targetLanternsColor = _morningColorLanterns;
        }
    }


    void UpdateSkyColor()
    {
        // 1. Плавный переход к целевым цветам (сглаживание изменения состояний)
        _currentSkyColor = Color.Lerp(_currentSkyColor, _targetSkyColor, _colorTransitionSmoothness * Time.deltaTime);
        // With the default smoothness at 60 fps, each frame covers about 2*0.016 = 0.032 of the
        // gap. The switch below replaces both eased colours in every state except the sky between
        // 22:00 and midnight, so the easing shows only there.
        _currentLanternsColor = Color.Lerp(_currentLanternsColor, _targetLanternsColor, _colorTransitionSmoothness * Time.deltaTime);

        // 2. Дополнительные градиенты внутри текущего состояния
        float transitionProgress = 0f;
        float transitionDuration = 0f;
        float timeIntoState = 0f;

        switch (_currentState)
        {
            case TimeState.Morning:
                // Morning spans 540-300 = 240 minutes. At 07:00 (420), progress is 120/240 = 0.5,
                // halfway from the morning colours to the day colours.
                transitionDuration = DayStart - MorningStart;
                timeIntoState = currentTime - MorningStart;
                transitionProgress = timeIntoState / transitionDuration;

                _currentSkyColor = Color.Lerp(_morningColor, _dayColor, transitionProgress);
                _currentLanternsColor = Color.Lerp(_morningColorLanterns, _dayColorLanterns, transitionProgress);
                break;

            case TimeState.Day:
                // Day spans 1080-540 = 540 minutes and blends toward the evening colours.
                transitionDuration = EveningStart - DayStart;
                timeIntoState = currentTime - DayStart;
                transitionProgress = timeIntoState / transitionDuration;

                _currentSkyColor = Color.Lerp(_dayColor, _eveningColor, transitionProgress);
                _currentLanternsColor = Color.Lerp(_dayColorLanterns, _eveningColorLanterns, transitionProgress);
                break;

            case TimeState.Evening:
                // Evening spans 240 minutes and reaches the night colours exactly at 22:00.
                transitionDuration = NightStart - EveningStart;
                timeIntoState = currentTime - EveningStart;
                transitionProgress = timeIntoState / transitionDuration;

                _currentSkyColor = Color.Lerp(_eveningColor, _nightColor, transitionProgress);
                _currentLanternsColor = Color.Lerp(_eveningColorLanterns, _nightColorLanterns, transitionProgress);
                break;

            case TimeState.Night:
                // Ждёт следующий день 
                if (currentTime >= NightStart)
                {
                    // One span runs from 22:00 through midnight to 05:00, which is 420 minutes with
                    // the default 1440, so the lanterns do not restart at midnight.
                    transitionDuration = _maxTime - NightStart + MorningStart;
                    timeIntoState = currentTime - NightStart;
                }
                else
                {
                    transitionDuration = _maxTime - NightStart + MorningStart;
                    // After midnight the day length is added back. At 02:00 (120) this gives
                    // 120+1440-1320 = 240, so progress is 240/420, about 0.57.
                    timeIntoState = currentTime + _maxTime - NightStart;
                }

                transitionProgress = timeIntoState / transitionDuration;

                // From 22:00 to midnight the sky keeps the night colour and only the lanterns
                // blend toward morning; the sky blends over the 300 minutes after midnight.
                if (_time.x < 22)
                    _currentSkyColor = Color.Lerp(_nightColor, _morningColor, currentTime / MorningStart);
                // Lanterns use the whole 420-minute progress, while the sky above uses
                // currentTime/300, for example 150/300 = 0.5 at 02:30.
                _currentLanternsColor = Color.Lerp(_nightColorLanterns, _morningColorLanterns, transitionProgress);

                break;
        }

        // Called once after every branch, so the sky renderers, lanterns and global light all get
        // the same frame's colours.
        ApplyColors();
    }

    void ApplyColors()
    {
        foreach (SpriteRenderer r in _skyRender)
        {
            r.color = _currentSkyColor;
        }
        // lightLanterns stays null when _lightsLamps is unset. The foreach then throws, and the
        // empty catch skips only the lantern step, so the global light below is still set.
        try
        {
            foreach (Light2D l in lightLanterns)
            {
                l.color = _currentLanternsColor;
            }
        }
        catch { }
        // The global light takes the sky colour rather than a colour of its own.
        _lightGlobal.color = _currentSkyColor;
    }
    private void ChangeSunMoonPosition()
    {
        // The fraction of the day maps to a clockwise turn: 720 of 1440 minutes gives -180
        // degrees.
        transform.rotation = Quaternion.Euler(0f,0f, -Mathf.Lerp(0f, 360f, currentTime / _maxTime));
    }
    /// <summary>
    /// Called by name through Invoke when the rolled sky equals the current one; it fades _oldSky
    /// back in after DisapearSkies has hidden it.
    /// </summary>
    private void AppearSky()
    {
        StartCoroutine(MakeSkyAppear(_oldSky));
    }
    private IEnumerator DisapearSkies(GameObject sky)
    {
        // Fades each child sprite's alpha from its current value to 0 over _fadeDuration, keeping
        // its RGB, then deactivates the object.
        SpriteRenderer[] skyRenderers = sky.GetComponentsInChildren<SpriteRenderer>();

        if (skyRenderers == null || skyRenderers.Length == 0)
        {
            Debug.LogWarning("No SpriteRenderers found in sky object or its children");
            sky.SetActive(false);
            yield break;
        }

        // Start colours are captured once, so each frame lerps from them and not from the previous
        // frame's value.
        Color[] initialColors = new Color[skyRenderers.Length];
        for (int i = 0; i < skyRenderers.Length; i++)
        {
            if (skyRenderers[i] != null)
            {
                initialColors[i] = skyRenderers[i].color;
            }
        }

        float elapsedTime = 0f;

        while (elapsedTime < _fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / _fadeDuration);

            for (int i = 0; i < skyRenderers.Length; i++)
            {
                if (skyRenderers[i] != null)
                {
                    Color newColor = initialColors[i];
                    newColor.a = Mathf.Lerp(initialColors[i].a, 0f, t);
                    skyRenderers[i].color = newColor;
                }
            }

            yield return null;
        }

        foreach (SpriteRenderer renderer in skyRenderers)
        {
            if (renderer != null)
            {
                Color finalColor = renderer.color;
                finalColor.a = 0f;
                renderer.color = finalColor;
            }
        }
        // Recentres _oldSky horizontally while keeping its height.
        _oldSky.transform.position = new Vector3(0, _oldSky.transform.position.y, 0);
        sky.SetActive(false);
    }
    public IEnumerator MakeSkyAppear(GameObject sky)
    {
        // The sky is activated first so that GetComponentsInChildren finds its active renderers;
        // it also gets the normal cloud speed and is recentred horizontally.
        sky.SetActive(true);
        sky.GetComponent<Environment.Heaven.Sky>().ChangeSpeed(_normalCloudSpeed);
        sky.transform.position = new Vector3(0, sky.transform.position.y, 0);
        SpriteRenderer[] skyRenderers = sky.GetComponentsInChildren<SpriteRenderer>();

        if (skyRenderers == null || skyRenderers.Length == 0)
        {
            Debug.LogWarning("No SpriteRenderers found in sky object or its children" + sky.name);
            // Even without renderers, this sky becomes _oldSky, so the next change fades it out.
            _oldSky = sky;
            yield break;
        }

        // Each renderer starts fully transparent. The loop then raises alpha from 0 to 1 over
        // _appearDuration with the captured RGB, so any starting alpha ends as 1.
        Color[] initialColors = new Color[skyRenderers.Length];
        for (int i = 0; i < skyRenderers.Length; i++)
        {
            if (skyRenderers[i] != null)
            {
                initialColors[i] = skyRenderers[i].color;
                Color transparentColor = initialColors[i];
                transparentColor.a = 0f;
                skyRenderers[i].color = transparentColor;
            }
        }

        float elapsedTime = 0f;

        while (elapsedTime < _appearDuration)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / _appearDuration);

            for (int i = 0; i < skyRenderers.Length; i++)
            {
                if (skyRenderers[i] != null)
                {
                    Color newColor = initialColors[i];
                    newColor.a = Mathf.Lerp(0f, 1f, t); // От 0 до 1
                    skyRenderers[i].color = newColor;
                }
            }

            yield return null;
        }

        foreach (SpriteRenderer renderer in skyRenderers)
        {
            if (renderer != null)
            {
                Color finalColor = renderer.color;
                finalColor.a = 1f;
                renderer.color = finalColor;
            }
        }
        // From here on, this sky is the one the next morning change fades out.
        _oldSky = sky;
        sky.SetActive(true);
    }

    /// <summary>
    /// Advances one minute per frame and moves the controller's clock with it, so GetTime reads
    /// the new minute on the next frame.
    /// </summary>
    private IEnumerator PassTimeUntil(float newTime)
    {
        // The target is kept within _minTime to _maxTime-1, so it is 1439 at most with the default
        // day.
        newTime = Mathf.Clamp(newTime, _minTime, _maxTime-1);
        float currentCloudSpeed = _normalCloudSpeed;
        // The comparison uses whole minutes, so a fractional target such as 600.5 stops at minute
        // 600.
        while((int)currentTime != (int)newTime)
        {
            // Once the clock is within 120 minutes of the target, the clouds speed up by 0.01 per
            // frame. They stop when the truncated tenths match _fastCloudSpeed, which takes
            // roughly fifty frames with 0.1 and 0.6.
            if(((int)(currentCloudSpeed*10)) != ((int)(_fastCloudSpeed*10)) && newTime-120 < currentTime)
            {
                currentCloudSpeed += 0.01f;
                _oldSky.GetComponent<Environment.Heaven.Sky>().ChangeSpeed(currentCloudSpeed);
            }
            else if(newTime - 120 > currentTime && newTime-120>0 && currentCloudSpeed> _normalCloudSpeed+0.5f)
            {
                currentCloudSpeed -= 0.01f;
                _oldSky.GetComponent<Environment.Heaven.Sky>().ChangeSpeed(currentCloudSpeed);
            }
            currentTime += 1;
            // The controller is given the minute count times 60. GetTime reads it back on the next
            // frame, which keeps currentTime in step.
            _timeController.SetTime(currentTime * 60);
            yield return null;
        }
        // On arrival, the clouds return to normal speed on whichever sky is current.
        _oldSky.GetComponent<Environment.Heaven.Sky>().ChangeSpeed(_normalCloudSpeed);
    }
    public void PassTime(float newTime)
    {
        // Each call starts its own coroutine; nothing here stops one that is already running.
        StartCoroutine(PassTimeUntil(newTime));
    }
}
