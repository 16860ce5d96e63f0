/*
 * Awake hands this manager to every listed Wire. Each wire's first click raises the count and
 * hides _wireCursor. When the count equals the list size, _onCutterEnd fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WireCutterManager : MonoBehaviour
{
    [SerializeField] private List<Wire> _wire = new List<Wire>();
    [SerializeField] private UnityEvent _onCutterEnd;
    private int _wireCount;
    [SerializeField] private GameObject _wireCursor;
    private void Awake()
    {
        foreach (Wire wire in _wire)
        {
            wire.Initiliaze(this);
        }
    }
    public void CheckWire()
    {
        _wireCount++;
       _wireCursor.SetActive(false);
       // With 4 wires the event fires once, on the fourth report.
       if(_wireCount == _wire.Count)
        {
            _onCutterEnd.Invoke();
        }
    }
}
