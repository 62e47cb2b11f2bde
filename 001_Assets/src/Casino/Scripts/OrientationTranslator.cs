/*
 * Shifts this object's local position by a serialized offset for the current screen orientation.
 * The previous offset is removed before the new one is added, so offsets never accumulate.
 */
using UnityEngine;

public class OrientationTranslator : OrientationTransformer {
    [SerializeField]
    Vector3 PortraitOffset;
    [SerializeField]
    Vector3 LandscapeOffset;
    bool wasPortrait;

    protected override void Start()
    {
        // Start assumes landscape, so the landscape offset is applied first and later removed by
        // UpdateTransforms.
        wasPortrait = false;
        transform.localPosition += LandscapeOffset;
        base.Start();
    }

    protected override void UpdateTransforms()
    {
        if (wasPortrait)
        {
            transform.localPosition -= PortraitOffset;
        }
        else
        {
            transform.localPosition -= LandscapeOffset;
        }

        if (currentOrientation == ScreenOrientation.LandscapeLeft || currentOrientation == ScreenOrientation.LandscapeRight)
        {
            transform.localPosition += LandscapeOffset;
            wasPortrait = false;
        }
        else
        {
            transform.localPosition += PortraitOffset;
            wasPortrait = true;
        }
    }
}
