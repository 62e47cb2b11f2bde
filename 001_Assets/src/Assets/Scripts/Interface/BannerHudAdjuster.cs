/*
 * Holds a target transform and two Y positions; Update does nothing.
 */
using UnityEngine;

public class BannerHudAdjuster : MonoBehaviour {

    [SerializeField]
    Transform Target;
    [SerializeField]
    float BannerAdYPos;
    [SerializeField]
    float NoBannerAdYPos;

    void Update() {
    }
}
