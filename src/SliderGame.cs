/*
 * Runs a timing game on a UI Slider. The value sweeps from minValue to maxValue over two seconds
 * and then jumps back to the start, while targetIndicator marks a random target. A click, or a
 * first-touch tap, counts only while the slider moves and sits within targetTolerance of the
 * target. Each hit turns the next _stages image green and pauses for targetChangeDelay before a
 * new target appears. After six hits, OnEndMiniGameKnife fires and the slider stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SliderGame : MonoBehaviour
{
    public Slider slider;
    public Image targetIndicator;
    public float moveSpeed = 2f;
    public float minValue; // Минимальное значение слайдера
    public float maxValue = 1f; // Максимальное значение слайдера
    public float targetTolerance = 0.05f; // Допустимое отклонение для попадания
    public float targetChangeDelay = 1f; // Задержка перед сменой цели

    [SerializeField] private Image[] _stages;
   
    
    private float currentTarget;
    private bool isMoving = true;
    /// <summary>
    /// Starts at -1, so the first hit makes it 0, the first index of _stages; six hits use indexes
    /// 0 to 5.
    /// </summary>
    private int hits = -1;
    private float startTime;
    /// <summary>
    /// This field is private, so one sweep always takes two seconds.
    /// </summary>
    private float moveDuration = 2f; // Длительность одного перехода в секундах
    public UnityEvent OnEndMiniGameKnife;
    [SerializeField] private GameObject _knifeCursor;

    void Start()
    {
        slider.minValue = minValue;
        slider.maxValue = maxValue;
        currentTarget = Random.Range(minValue, maxValue);
        UpdateTargetIndicator();
        startTime = Time.time;
    }

    void Update()
    {
        if (isMoving)
        {
            // With 3.0 seconds elapsed, 3.0 % 2 = 1.0, so t = 0.5 and the slider shows its
            // midpoint. At 2.0 seconds t drops back to 0.
            float t = ((Time.time - startTime) % moveDuration) / moveDuration;
            slider.value = Mathf.Lerp(minValue, maxValue, t);
        }

        if (IsInputPressed())
        {
            CheckHit();
        }
    }

    bool IsInputPressed()
    {
        if (Application.isMobilePlatform)
        {
            // On mobile only the first touch counts, and only in its Began frame, so holding a
            // finger down does not repeat hits.
            return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
        }
        else
        {
            return Input.GetMouseButtonDown(0);
        }
    }

    void CheckHit()
    {
        // With target 0.4 and tolerance 0.05, a press lands while the value is between 0.35 and
        // 0.45. Requiring isMoving ignores presses during the pause after a hit.
        if (isMoving && Mathf.Abs(slider.value - currentTarget) <= targetTolerance)
        {
            _knifeCursor.SetActive(false);
            hits++;
            isMoving = false;
            _stages[hits].color = Color.green;
            StartCoroutine(ChangeTarget());
        }
    }

    IEnumerator ChangeTarget()
    {
        // The slider stays frozen at the hit value during this wait because isMoving is false.
        yield return new WaitForSeconds(targetChangeDelay);
        currentTarget = Random.Range(minValue, maxValue);
        UpdateTargetIndicator();
        isMoving = true;
        startTime = Time.time;
        // This runs after movement restarts, so after the sixth hit a new target is drawn and
        // movement is switched off again before the end event fires.
        if(hits >= 5)
        {
            isMoving = false;
            OnEndMiniGameKnife.Invoke();
        }
    }

    /// <summary>
    /// Mathf.Lerp clamps its last argument to 0..1 and treats the target as a fraction of the
    /// rect's height. With minValue 0 and maxValue 1, a target of 0.25 sits a quarter of the way up
    /// from yMin.
    /// </summary>
    void UpdateTargetIndicator()
    {
        // Рассчитываем позицию targetIndicator относительно высоты слайдера
        float yPos = Mathf.Lerp(slider.transform.position.y + slider.GetComponent<RectTransform>().rect.yMin,
                                slider.transform.position.y + slider.GetComponent<RectTransform>().rect.yMax,
                                currentTarget);
        targetIndicator.rectTransform.position = new Vector3(targetIndicator.rectTransform.position.x, yPos, targetIndicator.rectTransform.position.z);
    }
}
