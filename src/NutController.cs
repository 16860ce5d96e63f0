/*
 * Models a nut that is removed by holding the pointer on it. While it is held, the progress bar
 * fills over holdDuration, and at a full hold the nut reports to MiniGameNutManager and flips its
 * image between white and black. After release it comes back about releaseDuration later, and its
 * collider stays off while it is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class NutController : MonoBehaviour
{
    public GameObject nutImage;
    public Image progressBar;
    public float holdDuration = 2f;   
    public float releaseDuration = 0.5f;

    private bool isHolding = false;
    private float startHoldTime = 0f;
    public bool isDisappeared = false;
    private MiniGameNutManager nutManager;

    public void Initialize(MiniGameNutManager manager)
    {
        nutManager = manager;
    }
    void Start()
    {
        progressBar.fillAmount = 0;
    }

    void Update()
    {
        if (isHolding)
        {
            // Measured from the press time, so with the default 2 s a 1 s hold shows half a bar.
            float holdTime = Time.time - startHoldTime;
            progressBar.fillAmount = Mathf.Clamp01(holdTime / holdDuration);

            if (holdTime >= holdDuration && !isDisappeared)
            {
                DisappearNut();
            }
        }

        // A new ReappearNut coroutine is started on each released frame until one of them clears
        // the flag after releaseDuration.
        if (!isHolding && isDisappeared)
        {
            StartCoroutine(ReappearNut());
        }
        // The collider is off while the nut is gone, so it cannot be pressed again before it
        // returns.
        if (isDisappeared)
        {
            GetComponent<CircleCollider2D>().enabled = false;
        }
        else
        {
            GetComponent<CircleCollider2D>().enabled = true;
        }
    }

    void OnMouseDown()
    {
        StartHold();
    }

    void OnMouseUp()
    {
        StopHold();
    }
    void StartHold()
    {
        isHolding = true;
        startHoldTime = Time.time;
        progressBar.fillAmount = 0;
    }

    void StopHold()
    {
        isHolding = false;
        progressBar.fillAmount = 0;
    }

    void DisappearNut()
    {
        isDisappeared = true;
        progressBar.fillAmount = 0;
        // The manager is told before the colour flip.
        nutManager.CheckNut();
        SpriteRenderer renderer = nutImage.GetComponent<SpriteRenderer>();
        Color currentColor = renderer.color;

        // Colours that are neither near-white nor near-black are left unchanged.
        if (IsColorCloseTo(currentColor, Color.white, 0.01f))
        {
            renderer.color = Color.black; // Если белый -> на чёрный
        }
        else if (IsColorCloseTo(currentColor, Color.black, 0.01f))
        {
            renderer.color = Color.white; // Если чёрный -> на белый
        }
    }

    /// <summary>
    /// Alpha is ignored, and each RGB channel must differ by less than the tolerance.
    /// </summary>
    bool IsColorCloseTo(Color color1, Color color2, float tolerance = 0.01f)
    {
        return Mathf.Abs(color1.r - color2.r) < tolerance &&
               Mathf.Abs(color1.g - color2.g) < tolerance &&
               Mathf.Abs(color1.b - color2.b) < tolerance;
    }

    IEnumerator ReappearNut()
    {
        float elapsed = 0f;
        while (elapsed < releaseDuration)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }
        isDisappeared = false;
    }
    /// <summary>
    /// Cancels any hold and brings the nut back at once, without waiting for ReappearNut.
    /// </summary>
    public void ReappearNutBtn()
    {
        StopHold();
        isDisappeared = false;
    }
}
