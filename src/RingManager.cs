using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps the rings still to fly through; the event fires when the last one is passed.
/// </summary>
public class RingManager : MonoBehaviour
{
    public static RingManager Instance;

    private List<Ring> rings = new List<Ring>();
    public UnityEvent OnAllRingsPassed;

    private void Awake()
    {
        Instance = this;
    }

    public void AddMySelfToList(Ring ring)
    {
        rings.Add(ring);
    }

    public void RemoveMySelfFromList(Ring ring)
    {
        if (rings.Remove(ring) && rings.Count == 0)
        {
            OnAllRingsPassed.Invoke();
        }
    }
}
