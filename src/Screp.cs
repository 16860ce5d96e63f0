/*
 * On the first click, turns its sprite white and reports to its ScrepManager. Later clicks are
 * ignored.
 */
using UnityEngine;

public class Screp : MonoBehaviour
{
    private ScrepManager _screpManager;
    private bool isUse;
    private void OnMouseDown()
    {
        if (!isUse)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            // _screpManager is set by ScrepManager.Awake through Initiliaze, which must run before
            // any click.
            _screpManager.CheckScrep();
            isUse = true;
        }
    }
    public void Initiliaze(ScrepManager manager)
    {
        _screpManager = manager;
    }
}
