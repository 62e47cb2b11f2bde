/*
 * Sets a particle system's emission rate, Y force and playback speed from the threshold band that
 * matches the MeterBehavior on the same object, once on enable and again on each meter change.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;


namespace CallaZa
{
    [RequireComponent(typeof(MeterBehavior))]
    public class MeterChangeParticlePropertyAdjust : MonoBehaviour
    {
        [Serializable]
        public class ParticlePropertiesThreshold
        {
            public int MeterValueThreshold;
            public float EmissionRate;
            public float ForceY;
            public float PlaybackSpeed;
        }

        [SerializeField]
        private ParticleSystem Particles;
        [SerializeField]
        private ParticlePropertiesThreshold[] PropertyThresholds;

        private MeterBehavior Meter;

        private void Awake()
        {
            Meter = GetComponent<MeterBehavior>();

            // Sorting by descending threshold lets the loop below stop at the highest threshold
            // the value reaches.
            Array.Sort(PropertyThresholds, (a, b) => b.MeterValueThreshold.CompareTo(a.MeterValueThreshold));
        }

        private void OnEnable()
        {
            AdjustParticleEmissionRate();

            Meter.OnMeterChanged += AdjustParticleEmissionRate;
        }

        private void OnDisable()
        {
            Meter.OnMeterChanged -= AdjustParticleEmissionRate;
        }

        /// <summary>
        /// Applies the first band whose threshold the value meets; if the value is below every
        /// threshold, no property is changed and the previous settings stay.
        /// </summary>
        void AdjustParticleEmissionRate()
        {
            long meterValue = Meter.Value;

            foreach (var threshold in PropertyThresholds)
            {
                if (meterValue >= threshold.MeterValueThreshold)
                {
                    // set emission rate
                    var emission = Particles.emission;
                    // The rate curve is a copied struct, so it is edited and then assigned back to
                    // the module for the change to take effect; the Y force below is handled the
                    // same way.
                    var emissionRate = emission.rate;

                    emissionRate.constantMax = threshold.EmissionRate;

                    emission.rate = emissionRate;

                    // set force
                    var forceOverLifetime = Particles.forceOverLifetime;
                    var forceOverLifetimeRateY = forceOverLifetime.y;

                    forceOverLifetimeRateY.constantMax = threshold.ForceY;

                    forceOverLifetime.y = forceOverLifetimeRateY;

                    // set speed
                    Particles.playbackSpeed = threshold.PlaybackSpeed;

                    break;
                }
            }
        }
    }
}
