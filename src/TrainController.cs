/*
 * On start, one train picked at random from the list is activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainController : MonoBehaviour
{
    [SerializeField] private List<GameObject> _trainLists = new List<GameObject>();
    private void Start()
    {
        int randomIndex = Random.Range(0, _trainLists.Count);
        _trainLists[randomIndex].SetActive(true);
    }
}
