/*
 * Shows or hides a target object depending on whether the screen is landscape, reacting to
 * orientation changes reported by the OrientationTransformer base class.
 */
using UnityEngine;

public class OrientationDisabler : OrientationTransformer {
    private enum ALLOWED_ORIENTATION
    {
        DISABLED_IN_PORTRAIT,
        DISABLED_IN_LANDSCAPE,
    }

    [SerializeField]
    GameObject target;
    [SerializeField]
    ALLOWED_ORIENTATION allowedOrientation;

    protected override void UpdateTransforms()
    {
        // Every value other than LandscapeLeft and LandscapeRight takes the portrait branch; in
        // landscape the target stays active only for DISABLED_IN_PORTRAIT.
        if (currentOrientation == ScreenOrientation.LandscapeLeft || currentOrientation == ScreenOrientation.LandscapeRight)
        {
            target.SetActive(allowedOrientation == ALLOWED_ORIENTATION.DISABLED_IN_PORTRAIT);
        }
        else
        {
            target.SetActive(allowedOrientation == ALLOWED_ORIENTATION.DISABLED_IN_LANDSCAPE);
        }
    }
}
