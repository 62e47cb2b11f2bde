/*
 * Runs a chasing light pattern over the WheelLightMediator children: several coroutines each step
 * a lit position around the ring at a fixed delay. The lights are found asynchronously after
 * enable, so a start request made before they exist waits for them. A shared PlayingAnimation flag
 * keeps every loop running. Clearing the flag lets the loops end quietly, while Stop also kills
 * the coroutines and turns every light off.
 */
using System.Collections;
using UnityEngine;

namespace BustOutModule
{
public class LightAnimator : MonoBehaviour
{
    [SerializeField] private int LitLightCount = 4;
    [SerializeField] private float FadeTime = 0.5f;
    [SerializeField] private float LightDelay = 0.125f;

    private bool PlayingAnimation;
    private WheelLightMediator[] lights;

    private void OnEnable()
    {
        StartCoroutine(InitLights());
    }

    public void StartLightAnimation()
    {
        if (!PlayingAnimation)
        {
            PlayingAnimation = true;
            if (lights != null && lights.Length > 0)
            {
                StartLightCoroutines();
            }
            else
            {
                StartCoroutine(WaitForLightsToInit());
            }
        }
    }

    public void FadeLightAnimation()
    {
        PlayingAnimation = false;
    }

    public void StopLightAnimation()
    {
        // This also ends a pending InitLights poll; OnEnable starts it again.
        StopAllCoroutines();
        PlayingAnimation = false;
        if (lights != null)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].LightOff();
            }
        }
    }

    void StartLightCoroutines()
    {
        // Integer division sets the gap between chasers: 16 lights and 4 lit give a spacing of 4
        // and start indices 0, 3, 7 and 11. Fewer lights than LitLightCount gives a spacing of 0,
        // and no chaser starts.
        var spacing = lights.Length / LitLightCount;
        if (spacing > 0)
        {
            for (int i = 0; i < LitLightCount; i++)
            {
                StartCoroutine(PlayLights(i == 0 ? 0 : i * spacing - 1, LightDelay));
            }
        }
    }

    IEnumerator PlayLights(int startIndex, float delay)
    {
        int index = startIndex;
        // Starting at MaxValue makes the first light fire on the first frame instead of after one
        // delay.
        float time = float.MaxValue;
        while (PlayingAnimation)
        {
            if (time >= delay)
            {
                time = 0.0f;
                lights[index].FadeTime = FadeTime;
                lights[index].LightLight();
                index++;
                if (index >= lights.Length)
                {
                    index = 0;
                }
            }

            time += Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator WaitForLightsToInit()
    {
        while (PlayingAnimation)
        {
            if (lights != null && lights.Length > 0)
            {
                StartLightCoroutines();
                yield break;
            }

            yield return null;
        }
    }

    IEnumerator InitLights()
    {
        while (lights == null || lights.Length == 0)
        {
            lights = GetComponentsInChildren<WheelLightMediator>();
            yield return new WaitForSeconds(0.1f);
        }
    }
}
}
