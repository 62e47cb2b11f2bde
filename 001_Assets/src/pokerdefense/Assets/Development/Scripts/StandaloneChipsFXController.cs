/*
 * Flies chip objects along a spline from a start point through a list of scene control points. The
 * two public methods start the same coroutine and differ only in which control-point list they
 * use. The amount sets how many chips fly, and the chips are spread evenly over the spawn delay.
 * When each chip's tween ends, it runs the callback and triggers the chip Animator's "StartOutro".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class StandaloneChipsFXController : MonoBehaviour
{
    [SerializeField]
    private GameObject ChipPrefab;
    [SerializeField]
    private List<Transform> ChipControlPoints;
    [SerializeField]
    private List<Transform> ChipControlPointsMainMenu;
    [SerializeField]
    private float ChipPrefabPositionFuzz;
    [SerializeField]
    private Animator BalanceAnimator;
    /// <summary>
    /// Chips worth this amount share one flying object. The count is ceil(amount / this), capped at
    /// MaxChipPrefabs.
    /// </summary>
    [SerializeField]
    private float ChipsPerPrefab = 100.0f;
    [SerializeField]
    private int MaxChipPrefabs = 20;
    /// <summary>
    /// Public so callers such as the bonus controller can wait out the flight.
    /// </summary>
    [SerializeField]
    public float ChipPrefabFlightTime = 0.75f;
    private int _balancePlayHash = -1;
    [SerializeField]
    private float ChipPrefabSpawnDelay = 1.0f;

    public void SpawnChipPrefabs(Vector3 position, int amount)
    {
        StartCoroutine(SpawnPrefabsCr(position, amount, ChipPrefab, ChipControlPoints, ChipPrefabSpawnDelay, ChipPrefabPositionFuzz, ChipPrefabFlightTime, ChipsPerPrefab, MaxChipPrefabs, PlayBalanceAnimation));
    }

    public void SpawnChipPrefabsMainMenu(Vector3 position, int amount)
    {
        StartCoroutine(SpawnPrefabsCr(position, amount, ChipPrefab, ChipControlPointsMainMenu, ChipPrefabSpawnDelay, ChipPrefabPositionFuzz, ChipPrefabFlightTime, ChipsPerPrefab, MaxChipPrefabs, PlayBalanceAnimation));
    }

    private IEnumerator SpawnPrefabsCr(Vector3 position, int amount, GameObject prefab, List<Transform> ControlPoints, float spawnDelay, float positionFuzz, float flightTime, float amountPerPrefab, int maxPrefabs, Action OnPrefabDestroyed = null)
    {
        // Every path point is pinned to z = -18, including the control points copied below.
        position.z = -18.0f;
        var points = new List<Vector3>();
        points.Add(position);
        foreach (var p in ControlPoints)
        {
            var pos = p.position;
            pos.z = position.z;
            points.Add(pos);
        }
        // amount 250 gives ceil(2.5) = 3 chips, each spawned 1.0 / 3 ≈ 0.33 s apart. Amount 5000
        // gives 50, capped to 20. An amount of 0 or less gives no chips, so the loop never runs.
        int numberOfPrefabs = Mathf.Min(Mathf.CeilToInt(amount / amountPerPrefab), maxPrefabs);
        float baseDelay = spawnDelay / numberOfPrefabs;

        for (int i = 0; i < numberOfPrefabs; ++i)
        {
            var inst = Instantiate(prefab);
            var fuzzedPoints = new List<Vector3>(points);
            // Every point except the last is jittered, so chips start spread out but all land on
            // the same end point.
            for (int c = 0; c < fuzzedPoints.Count - 1; ++c)
            {
                var p = fuzzedPoints[c];
                p.x += UnityEngine.Random.Range(-positionFuzz, positionFuzz);
                p.y += UnityEngine.Random.Range(-positionFuzz, positionFuzz);
                fuzzedPoints[c] = p;
            }
            inst.transform.position = fuzzedPoints[0];
            GoTweenConfig config = new GoTweenConfig();
            config.positionPath(new GoSpline(fuzzedPoints), false, GoLookAtType.None, null);
            config.onComplete((obj) => {
                OnPrefabDestroyed?.Invoke();
                OnPrefabTweenDone(obj);
            });
            Go.to(inst.transform, flightTime, config);
            yield return new WaitForSeconds(baseDelay);
        }
    }

    private void PlayBalanceAnimation()
    {
    }

    /// <summary>
    /// The tweened target is the chip's Transform. The chip prefab needs an Animator with a
    /// "StartOutro" trigger.
    /// </summary>
    private void OnPrefabTweenDone(AbstractGoTween tween)
    {
        GoTween t = tween as GoTween;
        if (t != null)
        {
            Transform pointTransform = t.target as Transform;
            if (pointTransform != null)
            {
                Animator anim = pointTransform.gameObject.GetComponent<Animator>();
                anim.SetTrigger("StartOutro");
            }
        }
    }
}
