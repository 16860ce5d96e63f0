using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class BalanceManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _textCurrentValue;
    [SerializeField] private TextMeshProUGUI _textNormalValue;

    [SerializeField] private int _plusValue;
    float normalValue = 5;

    float currentValue;

    [SerializeField] private UnityEvent _endBalance;

    private void Start()
    {
        _textNormalValue.text = normalValue.ToString();
        _textCurrentValue.text = currentValue.ToString();
    }
    /// <summary>
    /// Value drains by _plusValue per second; MathBalance adds to it, and the end event fires on
    /// each frame it rounds to 5.
    /// </summary>
    private void Update()
    {
        _textCurrentValue.text = currentValue.ToString();
        currentValue -= _plusValue * Time.deltaTime;
        if(Mathf.Round(currentValue) == normalValue)
        {
            _endBalance.Invoke();
        }
    }
    public void MathBalance(float value)
    {
        currentValue += value;
    }
}
