/*
 * Base for orientation-reactive components: it records the orientation at start, polls it every
 * frame, and calls the subclass's UpdateTransforms after start and on each change.
 */
using UnityEngine;

public abstract class OrientationTransformer : MonoBehaviour
{
    protected ScreenOrientation currentOrientation;
    protected ScreenOrientation previousOrientation;
    protected abstract void UpdateTransforms();

    protected virtual void Start()
    {
        previousOrientation = currentOrientation = Screen.orientation;

        // Invoke looks the method up by name, so renaming UpdateTransforms would break this call
        // without a compile error.
        Invoke("UpdateTransforms", 0.001f);
    }

    protected virtual void Update()
    {
        ScreenOrientation newOrientation = Screen.orientation;
        if (currentOrientation != newOrientation)
        {
            previousOrientation = currentOrientation;
            currentOrientation = newOrientation;
            UpdateTransforms();
        }
    }
}
