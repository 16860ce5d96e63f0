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
    /// Value drains by _plusValue per second; MathBalance adds to it, and the end event fires once
    /// when it rounds to 5, which stops the balance.
    /// </summary>
    private void Update()
    {
        _textCurrentValue.text = currentValue.ToString();
        currentValue -= _plusValue * Time.deltaTime;
        if(Mathf.Round(currentValue) == normalValue)
        {
            _endBalance.Invoke();
            enabled = false;
        }
    }
    public void MathBalance(float value)
    {
        currentValue += value;
    }
}
