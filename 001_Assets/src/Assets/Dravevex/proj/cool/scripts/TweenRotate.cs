/*
 * Starts a GoKit rotation tween on this transform each time the component is enabled and destroys
 * it when the component is disabled. The tween rotates in world or local space depending on
 * IsLocal, to or by rotation depending on IsRelative, and starts after delay.
 */
using UnityEngine;

public class TweenRotate : MonoBehaviour
{
    public float duration;
    public float delay;
    public Vector3 rotation;
    public GoEaseType EaseType;

    public bool IsRelative;
    public bool IsLocal;
    public GoLoopType loopType;

    GoTween _tween;
        
    /// <summary>
    /// The default of -1 is GoKit's value for repeating without end, so the tween runs until the
    /// component is disabled.
    /// </summary>
    public int iterationCount = -1;

    void OnEnable()
    {
        if (!this.IsLocal)
        {
            _tween = Go.to(this.transform, duration, 
                new GoTweenConfig().setDelay(delay).rotation(this.rotation, this.IsRelative).setEaseType(EaseType)
                .setIterations(iterationCount, loopType)
                .onComplete(x => {
                    // Clearing the field on completion keeps OnDisable from destroying a tween
                    // that has already finished.
                    _tween = null;
                }));
        }
        else
        {
            _tween = Go.to(this.transform, duration,
                new GoTweenConfig().setDelay(delay).localRotation(this.rotation, this.IsRelative).setEaseType(EaseType)
                .setIterations(iterationCount, loopType)
                .onComplete(x => {
                    _tween = null;
                }));
        }
    }

    void OnDisable()
    {
        if (_tween != null)
        {
            // Stops the running tween so re-enabling does not leave two tweens on one transform.
            _tween.destroy();
        }

        _tween = null;
    }
}
