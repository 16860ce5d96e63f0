/*
 * Each second a random circle appears, and touching it before it hides scores a point and turns
 * the next lamp green. Circles keep appearing until the score reaches the last index, when the end
 * event fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OilManager : MonoBehaviour
{
    [SerializeField] private List<Image> lampList = new List<Image>();
    [SerializeField] private List<GameObject> circleList = new List<GameObject>();
    [SerializeField] private UnityEvent _onEndOil;
    int index;

    /// <summary>
    /// Starts at -1 so the first touch lights lampList[0].
    /// </summary>
    int score = -1;
    private void Start()
    {
        ActiveCircle();
    }
    public void ActiveLamp()
    {
        lampList[score].color = Color.green;
        if (score == circleList.Count-1)
        {
            _onEndOil.Invoke();
        }
    }
    public void ActiveCircle()
    {
        index = Random.Range(0, lampList.Count);
        circleList[index].SetActive(true);
        StartCoroutine(DisActive());
    }
    IEnumerator DisActive()
    {
        yield return new WaitForSeconds(1f);
        circleList[index].SetActive(false);
        // Spawning stops after the last point.
        if(score != circleList.Count-1)
        {
            ActiveCircle();
        }
    }
    public void TouchCircle()
    {
        circleList[index].SetActive(false);
        score++;
        ActiveLamp();
    }
}
