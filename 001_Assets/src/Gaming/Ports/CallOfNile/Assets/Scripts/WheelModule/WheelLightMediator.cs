/*
 * Flashes a UI light: LightLight makes the image opaque and fades its alpha to zero over FadeTime
 * seconds, restarting any fade under way; LightOff stops the fade and hides the light at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BustOutModule
{
public class WheelLightMediator : MonoBehaviour
{
    [SerializeField] private Image LitImage;

    private float fadeTime;
    private IEnumerator fadeRoutine;

    public float FadeTime
    {
        set { fadeTime = value; }
    }

    public void LightLight()
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = FadeOut();
        StartCoroutine(fadeRoutine);
    }

    public void LightOff()
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
        }

        SetLitAlpha(0.0f);
    }

    IEnumerator FadeOut()
    {
        float time = 0.0f;
        SetLitAlpha(1.0f);
        // With FadeTime 0 or less the loop is skipped and the light goes dark in the same frame.
        while (time < fadeTime)
        {
            yield return null;
            time += Time.deltaTime;
            // Example: FadeTime 0.5 after 0.125 s gives alpha 0.75; an overshoot below 0 is
            // clamped.
            SetLitAlpha(1.0f - time / fadeTime);
        }

        SetLitAlpha(0.0f);
        fadeRoutine = null;
    }

    void SetLitAlpha(float alpha)
    {
        if (LitImage != null)
        {
            Color color = LitImage.color;
            color.a = Mathf.Clamp01(alpha);
            LitImage.color = color;
        }
    }
}
}
