/*
 * Pulses a sprite's alpha between minAlpha and 1 while on, and makes it fully transparent while
 * off. Start turns it off, and TurnOn restarts the pulse from minAlpha.
 */
using System.Collections;
using UnityEngine;

public class SelectableBlockAnimation : MonoBehaviour
{

    private SpriteRenderer srenderer;

    private float m_Timer = 0;
    private bool FadedIn = true;
    public float minAlpha = 0.5f;

    private void Awake()
    {
        srenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        TurnOff();
    }

    public void TurnOn()
    {
        FadedIn = true;
        m_Timer = 0;
    }

    private IEnumerator FadeStart()
    {
        float elapsed = 0f;
        float duration = 0.5f;
        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            // Eases alpha from 0 toward 0.5 over 0.5 s, then jumps to opaque white.
            float currentAlpha = Sweeper.ease_out_expo(elapsed, 0, 0.5f, duration);
            srenderer.color = new Color(1, 1, 1, currentAlpha);
            yield return null;
        }
        srenderer.color = Color.white;
        FadedIn = true;
    }

    private void Update()
    {
        if (FadedIn)
        {
            // PingPong(timer * 2, 1) rises in 0.5 s and falls in 0.5 s. At timer 0 the alpha
            // equals minAlpha.
            srenderer.color = new Color(1, 1, 1, Mathf.Lerp(minAlpha, 1, Mathf.PingPong(m_Timer * 2, 1)));
            m_Timer += Time.deltaTime;
        }
    }

    public void TurnOff()
    {
        FadedIn = false;
        srenderer.color = new Color(1, 1, 1, 0);
    }

}
