/*
 * Scales its own transform in x and y with one factor for landscape and another for portrait,
 * keeping z at 1, whenever the base class reports an orientation.
 */
using UnityEngine;

public class OrientationScaler : OrientationTransformer {
    [SerializeField]
    float PortraitScale = 1f;
    [SerializeField]
    float LandScapeScale = 1f;

    protected override void UpdateTransforms()
    {
        if (currentOrientation == ScreenOrientation.LandscapeLeft || currentOrientation == ScreenOrientation.LandscapeRight)
        {
            transform.localScale = new Vector3(LandScapeScale, LandScapeScale, 1f);
        }
        else
        {
            transform.localScale = new Vector3(PortraitScale, PortraitScale, 1f);
        }
    }
}
