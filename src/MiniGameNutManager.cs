/*
 * Coordinates the wrench mini-game. It hands itself to each nut, and every nut removal calls
 * CheckNut, which colours the next stage image green. When the count reaches the number of nuts,
 * it resets the images and the count, shows an arrow, resizes the two tyres and fires the end
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MiniGameNutManager : MonoBehaviour
{
    [SerializeField] private List<NutController> controllerList = new List<NutController>();
    [SerializeField] private List<Image> stageList = new List<Image>();
    public UnityEvent OnEndMiniGameWrench;
    /// <summary>
    /// Starts at -1 before any nut, so the first CheckNut lights stageList[0].
    /// </summary>
    int stage = -1;
    [SerializeField] private GameObject _tire;
    [SerializeField] private GameObject _tireNew;
    [SerializeField] private GameObject _arrowTwo;
    [SerializeField] private GameObject _arrowThour;
    [SerializeField] private GameObject _nutCursor;
    bool inUse;
    private void Awake()
    {
        foreach (NutController controller in controllerList)
        {
            controller.Initialize(this);
        }
    }
    public void CheckNut()
    {
        stage++;
        if (_nutCursor != null)
            _nutCursor.SetActive(false);
        stageList[stage].color = Color.green; 
        // With four nuts, the fourth call reaches stage 3 and finishes a round.
        if(stage == controllerList.Count-1)
        {
            foreach (Image image in stageList)
            {
                image.color = Color.white;
            }
            // On the first completion _arrowThour is shown and on later ones _arrowTwo.
            if(inUse && _arrowTwo != null)
            {
                _arrowTwo.SetActive(true);
            }
            else if(_arrowThour != null)
            {
                _arrowThour.SetActive(true);
            }
            inUse = true;
            stage = -1;
            _tire.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            _tireNew.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            OnEndMiniGameWrench.Invoke();
        }
    }
}
