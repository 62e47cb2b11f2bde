/*
 * Drives a meter gauge from a MeterBehavior's value. On each change it animates a fill mask's Y
 * position frame by frame toward the new value, filling upward with a sound or emptying downward.
 * Meanwhile the gauge's width, X position and color are switched between threshold bands. Both
 * band arrays are sorted by descending threshold in Awake, so a lower index means a higher band.
 * CurrentGaugeTransformIndex and CurrentGaugeColorIndex record the band in use; they are set in
 * OnEnable and stepped by the two tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace CallaZa
{
    [RequireComponent(typeof(AudioSource))]
    public class MeterChangeMaskSlide : MonoBehaviour
    {
        /// <summary>
        /// A band of gauge width and X position, used while the meter value is at or above
        /// MeterValueThreshold and below the next higher band.
        /// </summary>
        [Serializable]
        class GaugeThresholdTransformProperties
        {
            public int MeterValueThreshold;
            public float GaugeWidth;
            public float GaugeX;
        }

        [Serializable]
        class GaugeThresholdColorProperties
        {
            public int MeterValueThreshold;
            public Color GuageColor;
        }

        [SerializeField]
        private MeterBehavior Meter;
        [SerializeField]
        private RectTransform FillMask;
        [SerializeField]
        private SpriteRenderer Gauge;
        /// <summary>
        /// Meter value at which the mask reaches MeterMaxFillMaskYPos; values at or above it clamp
        /// there.
        /// </summary>
        [SerializeField]
        private long MeterMax;
        [SerializeField]
        private float MeterZeroFillMaskYPos;
        [SerializeField]
        private float MeterMaxFillMaskYPos;
        [SerializeField]
        GaugeThresholdTransformProperties[] GaugeTransformControl;
        [SerializeField]
        GaugeThresholdColorProperties[] GaugeColorControl;
        /// <summary>
        /// Added per frame, in meter units, so the fill speed depends on frame rate;
        /// MeterEmptySpeed works the same way when emptying.
        /// </summary>
        [SerializeField]
        private float MeterFillSpeed = 0.033f;
        [SerializeField]
        private float MeterEmptySpeed = 100f;

        /// <summary>
        /// Despite the name, this holds a raw meter value that is compared with Meter.Value, not a
        /// fraction.
        /// </summary>
        private float currentFillPercent = -1f;
        private float targetFillPercent;
        private Coroutine FillAnimationRoutine;

        private int CurrentGaugeTransformIndex;
        private int CurrentGaugeColorIndex;
        private AudioSource FillSound;

        private void Awake()
        {
            FillSound = GetComponent<AudioSource>();

            // Both arrays need an entry, because OnEnable falls back to the last index when no
            // threshold matches.
            if (GaugeTransformControl.Length <= 0)
                throw new InvalidProgramException("must have at least one size control for the meter gauge");

            if (GaugeColorControl.Length <= 0)
                throw new InvalidProgramException("must have at least one color control for the meter gauge");

            // Descending order makes Array.FindIndex return the highest threshold not above the
            // value.
            Array.Sort(GaugeTransformControl, (GaugeThresholdTransformProperties l, GaugeThresholdTransformProperties r) => r.MeterValueThreshold.CompareTo(l.MeterValueThreshold));
            Array.Sort(GaugeColorControl, (GaugeThresholdColorProperties l, GaugeThresholdColorProperties r) => r.MeterValueThreshold.CompareTo(l.MeterValueThreshold));
        }

        void OnEnable()
        {
            Meter.OnMeterChanged += OnMeterChanged;

            // The gauge jumps straight to the current value on enable; only later changes are
            // animated.
            currentFillPercent = Meter.Value;

            // size and x position set based on meter value
            CurrentGaugeTransformIndex = Array.FindIndex(GaugeTransformControl, p => p.MeterValueThreshold <= Meter.Value);

            // A value below every threshold uses the lowest band, which is the last one after
            // sorting.
            if (CurrentGaugeTransformIndex < 0)
                CurrentGaugeTransformIndex = GaugeTransformControl.Length - 1;

            CurrentGaugeColorIndex = Array.FindIndex(GaugeColorControl, p => p.MeterValueThreshold <= Meter.Value);

            if (CurrentGaugeColorIndex < 0)
                CurrentGaugeColorIndex = GaugeColorControl.Length - 1;

            var gaugeRt = Gauge.transform as RectTransform;
            var r = gaugeRt.rect;
            var transformProps = GaugeTransformControl[CurrentGaugeTransformIndex];

            gaugeRt.sizeDelta = new Vector2(transformProps.GaugeWidth, r.height);
            gaugeRt.SetLocalPosX(transformProps.GaugeX);

            Gauge.color = GaugeColorControl[CurrentGaugeColorIndex].GuageColor;

            // Includes FillMask itself; UpdateMaskPositions keeps only its direct children.
            var children = FillMask.GetComponentsInChildren<Transform>();

            UpdateMaskPositions(children, currentFillPercent);
        }

        void OnDisable()
        {
            Meter.OnMeterChanged -= OnMeterChanged;
        }

        /// <summary>
        /// Cancels any tween in progress and starts from wherever it left currentFillPercent. A
        /// rise above zero fills; anything else, including no change or a value of zero or less,
        /// runs the empty tween, which does nothing if the target is not below the current value.
        /// </summary>
        void OnMeterChanged()
        {
            targetFillPercent = Meter.Value;

            if(FillAnimationRoutine != null)
            {
                StopCoroutine(FillAnimationRoutine);
                FillAnimationRoutine = null;
                FillSound.Stop();
            }

            if (targetFillPercent > 0 && targetFillPercent > currentFillPercent)
            {
                FillAnimationRoutine = StartCoroutine(TweenMeterFill());
            }
            else
            {
                FillAnimationRoutine = StartCoroutine(TweenMeterEmpty());
            }
        }

        /// <summary>
        /// Steps down by MeterEmptySpeed per frame, clamped at the target. It moves to higher
        /// indices, which are lower bands, each time the current band's threshold is above the new
        /// value.
        /// </summary>
        IEnumerator TweenMeterEmpty()
        {
            var children = FillMask.GetComponentsInChildren<Transform>();                
            int gaugeSizeEnd = GaugeTransformControl.Length - 1;
            int gaugeColorEnd = GaugeColorControl.Length - 1;

            // A band change is needed only if a lower band exists and the final value is below the
            // current band's threshold.
            var willChangeSize = CurrentGaugeTransformIndex < gaugeSizeEnd && GaugeTransformControl[CurrentGaugeTransformIndex].MeterValueThreshold > Meter.Value;
            var willChangeColor = CurrentGaugeColorIndex < gaugeColorEnd && GaugeColorControl[CurrentGaugeColorIndex].MeterValueThreshold > Meter.Value;

            while (targetFillPercent < currentFillPercent)
            {
                float newValue = currentFillPercent - MeterEmptySpeed;

                if (newValue < targetFillPercent)
                    newValue = targetFillPercent;

                // A while loop, so one large step can cross several bands in a single frame.
                // Example: bands 1000, 500 and 0, a drop from 1000 to 300, and a step down to 400
                // would pass from the 1000 band to the 500 band and then to the 0 band.
                while (willChangeSize && GaugeTransformControl[CurrentGaugeTransformIndex].MeterValueThreshold > newValue)
                {
                    // Recomputes whether the final value still lies below the new band, which
                    // stops the descent at the band holding the target.
                    var transformProps = GaugeTransformControl[++CurrentGaugeTransformIndex];
                    willChangeSize = CurrentGaugeTransformIndex < gaugeSizeEnd && GaugeTransformControl[CurrentGaugeTransformIndex].MeterValueThreshold > Meter.Value;

                    var gaugeRt = Gauge.transform as RectTransform;
                    var r = gaugeRt.rect;

                    gaugeRt.sizeDelta = new Vector2(transformProps.GaugeWidth, r.height);
                    gaugeRt.SetLocalPosX(transformProps.GaugeX);
                }

                while (willChangeColor && GaugeColorControl[CurrentGaugeColorIndex].MeterValueThreshold > newValue)
                { 
                    var colorProps = GaugeColorControl[++CurrentGaugeColorIndex];
                    willChangeColor = CurrentGaugeColorIndex < gaugeColorEnd && GaugeColorControl[CurrentGaugeColorIndex].MeterValueThreshold > Meter.Value;
                    Gauge.color = colorProps.GuageColor;
                }

                UpdateMaskPositions(children, newValue);

                currentFillPercent = newValue;

                yield return null;
            }
        }

        /// <summary>
        /// Mirror of TweenMeterEmpty going upward, toward lower indices. It crosses at most one
        /// size band and one color band per frame, because it uses if rather than while.
        /// </summary>
        IEnumerator TweenMeterFill()
        {
            var children = FillMask.GetComponentsInChildren<Transform>();

            FillSound.Play();

            // A step up is possible only if a higher band exists and the final value reaches its
            // threshold.
            var willChangeSize = CurrentGaugeTransformIndex > 0 && GaugeTransformControl[CurrentGaugeTransformIndex - 1].MeterValueThreshold <= Meter.Value;
            var willChangeColor = CurrentGaugeColorIndex > 0 && GaugeColorControl[CurrentGaugeColorIndex - 1].MeterValueThreshold <= Meter.Value;

            while (targetFillPercent > currentFillPercent)
            {
                float newValue = currentFillPercent + MeterFillSpeed;

                if (newValue > targetFillPercent)
                    newValue = targetFillPercent;

                if (willChangeSize && GaugeTransformControl[CurrentGaugeTransformIndex - 1].MeterValueThreshold <= newValue)
                {
                    var transformProps = GaugeTransformControl[--CurrentGaugeTransformIndex];

                    var gaugeRt = Gauge.transform as RectTransform;
                    var r = gaugeRt.rect;

                    willChangeSize = CurrentGaugeTransformIndex > 0 && GaugeTransformControl[CurrentGaugeTransformIndex - 1].MeterValueThreshold <= Meter.Value;

                    gaugeRt.sizeDelta = new Vector2(transformProps.GaugeWidth, r.height);
                    gaugeRt.SetLocalPosX(transformProps.GaugeX);
                }

                if(willChangeColor && GaugeColorControl[CurrentGaugeColorIndex - 1].MeterValueThreshold <= newValue)
                {
                    var colorProps = GaugeColorControl[--CurrentGaugeColorIndex];
                    willChangeColor = CurrentGaugeColorIndex > 0 && GaugeColorControl[CurrentGaugeColorIndex - 1].MeterValueThreshold <= Meter.Value;
                    Gauge.color = colorProps.GuageColor;
                }

                UpdateMaskPositions(children, newValue);

                currentFillPercent = newValue;

                yield return null;
            }

            FillSound.Stop();
        }

        /// <summary>
        /// Children of the mask are moved to the mask's parent while the mask moves, then put back,
        /// so their placement is kept rather than carried along by the mask.
        /// </summary>
        void UpdateMaskPositions(Transform[] children, float newValue)
        {
            // Keeps only direct children; deeper descendants follow their own parents.
            children = Array.FindAll(children, c => c.parent == FillMask);
            Array.ForEach(children, c => c.SetParent(FillMask.parent));

            // Y position set based on Mask Value
            float positionY = 0.0f;

            if (newValue <= 0.0f)
                positionY = MeterZeroFillMaskYPos;
            else if (newValue >= MeterMax)
                positionY = MeterMaxFillMaskYPos;
            else
            {
                // Linear interpolation between the two Y positions. Example: MeterMax 1000, zero
                // position -50, max position 50 and a value of 250 give progress 0.25 and Y = -50
                // * 0.75 + 50 * 0.25 = -25.
                float maskProgress = newValue / MeterMax;
                float zeroProgress = 1.0f - maskProgress;
    
                positionY = MeterZeroFillMaskYPos * zeroProgress + MeterMaxFillMaskYPos * maskProgress;
            }

            FillMask.SetLocalPosY(positionY);
            // Keeps the gauge on the mask's upper edge, half the mask's height above the mask's
            // position.
            Gauge.transform.SetLocalPosY(positionY + FillMask.rect.height / 2);
            Array.ForEach(children, c => c.SetParent(FillMask));
        }
    }
}
