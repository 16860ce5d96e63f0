/*
 * Keeps a day counter that persists in PlayerPrefs under "Day". UpdateData advances it, shows
 * "День N" and plays "DataIn".
 */
using TMPro;
using UnityEngine;

public class DataController : MonoBehaviour
{
    private int dayCount;
    [SerializeField] private TextMeshProUGUI _textData;

    private void Start()
    {
        dayCount = PlayerPrefs.GetInt("Day");
        // GetInt returns 0 for a missing key, so 0 is treated as the first run and starts at day
        // 1.
        if (dayCount == 0)
        {
            PlayerPrefs.SetInt("Day", 1);
            dayCount = 1;
        }
    }


    public void UpdateData()
    {
        dayCount++;
        PlayerPrefs.SetInt("Day", dayCount);
        _textData.text = $"День {dayCount}";
        GetComponent<Animator>().Play("DataIn");
    }
}
