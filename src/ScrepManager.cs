/*
 * Awake hands this manager to every listed Screp. Each first click on a piece raises the count and
 * hides _screpCursor. When the count reaches the list size, _onScrepEnd fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ScrepManager : MonoBehaviour
{
    [SerializeField] private List<Screp> _wire = new List<Screp>();
    [SerializeField] private UnityEvent _onScrepEnd;
    private int _wireCount;
    [SerializeField] private GameObject _screpCursor;
    private void Awake()
    {
        foreach (Screp wire in _wire)
        {
            wire.Initiliaze(this);
        }
    }
    public void CheckScrep()
    {
        _wireCount++;
        _screpCursor.SetActive(false);
        // With 4 pieces the event fires once, on the fourth report; the == test does not fire
        // again after that.
        if (_wireCount == _wire.Count)
        {
            _onScrepEnd.Invoke();
        }
    }
}
