/*
 * Builds the wheel's wedges from the serialized list at Start or at the first spin, whichever
 * comes first. StartSpinAnimation picks a weighted random wedge, sets the final rotation and
 * builds the animation steps; each frame Update then feeds the first step the frame time and turns
 * WheelHolder by what it returns. Once no steps remain the spin ends and OnSpinComplete fires with
 * the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WheelModule
{
    public class WheelSpinAnimator : MonoBehaviour
    {
        /// <summary>
        /// Static: handlers hear every animator's spins and stay attached until they remove
        /// themselves.
        /// </summary>
        public static event Action<SpinResultData> OnSpinComplete;
        public static event Action<SpinResultData> OnSpinStarted;

        [SerializeField] private GameObject WedgePrefab;
        [SerializeField] private GameObject WheelHolder;
        [SerializeField] private AudioClip WheelStopAudioClip;
        [SerializeField] private List<WedgeModel> Wedges;
        [SerializeField] private SerializedAnimationStep[] AnimationSteps;

        private WheelModel m_wheelModel;
        private List<WheelModuleWedgeMediator> m_vWedges = new List<WheelModuleWedgeMediator>();
        private List<WheelAnimation> m_vAnims = new List<WheelAnimation>();
        private bool m_bInitComplete;
        private bool m_bSpinInProgress;
        private SpinResultData m_spinResult;

        public bool SpinInProgress
        {
            get { return m_bSpinInProgress; }
        }

        public SpinResultData SpinResult
        {
            get { return m_spinResult; }
        }

        void Start()
        {
            if (!m_bInitComplete)
            {
                InitWheelFromModel();
            }
        }

        void Update()
        {
            if (m_bSpinInProgress)
            {
                // Truncated to whole milliseconds, so 16.7 ms frames count as 16.
                int dt = (int) (Time.deltaTime*1000);

                // eulerAngles.z lies in 0 to 360, so clockwise turning, which takes negative
                // degrees, makes this value grow; a wheel at 0 reads 360.
                float rot = 360.0f - WheelHolder.transform.localRotation.eulerAngles.z;
                float addedRot = AnimateSingleFrame(dt, rot);
                WheelHolder.transform.Rotate(new Vector3(0, 0, addedRot));
            }
        }

        public void StartSpinAnimation()
        {
            if (m_bSpinInProgress)
            {
                return;
            }

            if (!m_bInitComplete)
            {
                InitWheelFromModel();
            }

            // The result comes first so that steps aiming at the end can read FinalRotation.
            m_spinResult = GenerateSpinResult();
            m_spinResult.SetFinalRotationRandom(m_vWedges);

            //populate animation list from config and result
            m_vAnims.Clear();
            foreach (SerializedAnimationStep step in m_wheelModel.AnimationConfig)
            {
                WheelAnimation anim = WheelAnimFactory.CreateAnim(step, m_spinResult);
                // Steps the factory returns null for are dropped; with no steps the spin completes
                // on the next Update.
                if (anim != null)
                {
                    m_vAnims.Add(anim);
                }
            }

            m_bSpinInProgress = true;

            if (OnSpinStarted != null)
            {
                OnSpinStarted(m_spinResult);
            }
        }

        SpinResultData GenerateSpinResult()
        {
            // Range's upper bound is exclusive, so with weights 3 and 1 the draw is 0 to 3: 0 to 2
            // pick the first wedge and 3 the second.
            int randomWeight = UnityEngine.Random.Range(0, m_wheelModel.GetTotalWeight());
            int weightSum = 0;
            SpinResultData result = new SpinResultData();
            foreach (WedgeModel wedge in m_wheelModel.Wedges)
            {
                weightSum += (int) wedge.weight;
                if (randomWeight < weightSum)
                {
                    result.WinAmount = wedge.chipAward;
                    result.WinIndex = wedge.index;
                    break;
                }
            }

            return result;
        }

        void SpinComplete()
        {
            // Cleared before the event so that a handler can start another spin.
            m_bSpinInProgress = false;

            if (OnSpinComplete != null)
            {
                OnSpinComplete(m_spinResult);
            }
        }

        void InitWheelFromModel()
        {
            m_wheelModel = new WheelModel();
            m_wheelModel.Wedges = new List<WedgeModel>();
            int numSegments = 0;
            if (Wedges != null)
            {
                for (int i = 0; i < Wedges.Count; i++)
                {
                    WedgeModel wedge = Wedges[i];
                    // Indices follow list order; GenerateSpinResult reports them as WinIndex and
                    // each wedge mediator gets its own.
                    wedge.index = i;
                    numSegments += (int) wedge.segmentCount;
                    m_wheelModel.Wedges.Add(wedge);
                }
            }

            m_wheelModel.NumSegments = numSegments;
            m_wheelModel.TotalWeight = m_wheelModel.GetTotalWeight();
            m_wheelModel.InitAnimationData(AnimationSteps);

            //reset model matrix for center wheel and make sure it's centered
            WheelHolder.transform.localRotation = Quaternion.identity;
            Vector3 centerPoint = WheelHolder.transform.position;

            // Example: wedges of 2, 1 and 1 segments give 90 degrees per segment and are placed at
            // 180, 270 and 360.
            float segmentAngle = 360.0f/m_wheelModel.NumSegments;
            float angle = 0.0f;
            foreach (WedgeModel wm in m_wheelModel.Wedges)
            {
                // Parented under the holder, so turning the holder turns the wedges.
                GameObject g = Instantiate(WedgePrefab, WheelHolder.transform, false);
                WheelModuleWedgeMediator med = g.GetComponent<WheelModuleWedgeMediator>();
                // A prefab without the mediator still spawns but is neither placed nor tracked.
                if (med != null)
                {
                    med.SetPegs((int) wm.segmentCount, segmentAngle);
                    // Without custom text the award is shown with group separators, e.g. 25000 as
                    // 25,000 in an English culture.
                    med.ChangeSprites(wm.backgroundSpriteName, string.IsNullOrEmpty(wm.chipAwardText) ? wm.chipAward.ToString("N0") : wm.chipAwardText);
                    med.index = wm.index;
                    angle += segmentAngle*wm.segmentCount;
                    med.RotateAround(centerPoint, new Vector3(0, 0, 1), angle);
                    m_vWedges.Add(med);
                }
            }

            m_bInitComplete = true;
        }

        //return amount of rotation animated, can be negative
        float AnimateSingleFrame(int deltaT, float currentRotation)
        {
            float outRot = 0.0f;
            // Only the first step runs each frame; a finished step is removed, the next starts on
            // the following frame, and SpinComplete fires one frame after the last step ends.
            if (m_vAnims.Count > 0)
            {
                //run through first animation until complete
                outRot = m_vAnims[0].Update(deltaT, currentRotation);
                if (m_vAnims[0].Complete())
                {
                    PlayWheelStopAudio(m_vAnims[0]);
                    m_vAnims.RemoveAt(0);
                }
            }
            else
            {
                //no anims, done
                SpinComplete();
            }

            return outRot;
        }

        void PlayWheelStopAudio(WheelAnimation anim)
        {
            if (anim.PlayWheelStopAudio && WheelStopAudioClip != null)
            {
                SFXPlayer.Instance.PlayClip(WheelStopAudioClip);
            }
        }
    }
}
