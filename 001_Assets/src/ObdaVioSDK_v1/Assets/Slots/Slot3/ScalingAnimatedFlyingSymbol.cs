/*
 * Flies a spawned symbol to a destination transform under animator control, then parks it in the
 * reel window. SpawnInfo records the end reel's camera and the end symbol's world position. Fly
 * starts the animation, and OnAnimatorMove steers the object while Flying is set.
 * DestinationReached parks it and clears Flying, and Ready reports that flag.
 */
using System;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
    [RequireComponent(typeof(Animator))]
    public class ScalingAnimatedFlyingSymbol : MonoBehaviour, SpawnedSymbol
    {
        [SerializeField]
        System.String StartFlyingTrigger;

        [SerializeField]
        System.String StartingLayer;

        [SerializeField]
        System.String FinalLayer;

        [SerializeField]
        System.Int32 FlyingZOffset;

        [SerializeField]
        System.Int32 FinalZOffset;

        public Transform Destination { get; set; }

        Vector3 DestinationPosition;
        System.Boolean Flying;
        Transform FinalParent;
        Vector3 FinalPosition;
        Animator Anim;

        void Awake()
        {
            Anim = GetComponent<Animator>();
        }

        public void SpawnInfo(SlotBehavior s, WindowPosition start, WindowPosition end)
        {
            FinalParent = s.Reels[end.Col].Camera.transform;
            // The end position is captured now rather than when the flight ends.
            FinalPosition = s.SymbolForPosition(end.Col, end.Row).transform.position;
        }

        Boolean SpawnedSymbol.Ready
        {
            get { return !Flying; }
        }

        /// <summary>
        /// The call only logs if a flight is already running or Destination is unset. Destination's
        /// position is read once here, so later moves of Destination are not followed.
        /// </summary>
        public void Fly()
        {
            if (!Flying && Destination != null)
            {
                DestinationPosition = Destination.position;
                Layers.ChangeLayerForAllChildren(transform, LayerMask.NameToLayer(StartingLayer));

                Anim.SetTrigger(StartFlyingTrigger);
                Flying = true;
            }
            else
            {
                Debug.Log("attempted to fly without a destination");
            }
        }

        /// <summary>
        /// The object is reparented under the end reel's camera at the stored world position, and
        /// only then are its local Z and scale set.
        /// </summary>
        void DestinationReached()
        {
            Flying = false;
            Destination = null;

            transform.SetParent(FinalParent);
            transform.position = FinalPosition;

            Vector3 pos = transform.localPosition;
            pos.z = FinalZOffset;
            transform.localPosition = pos;

            transform.localScale = Vector3.one;
            Layers.ChangeLayerForAllChildren(transform, LayerMask.NameToLayer(FinalLayer));
        }

        void OnAnimatorMove()
        {
            if (Flying)
            {
                var pos = transform.position;
                // Each call lerps from the current position, so a progress of 0.5 takes x from 0
                // toward 10 to 5. The offsets are then added on top of that result.
                float x = Mathf.Lerp(pos.x, DestinationPosition.x, Anim.GetFloat("XProgress"));
                float y = Mathf.Lerp(pos.y, DestinationPosition.y, Anim.GetFloat("YProgress"));

                x += Anim.GetFloat("XOffset");
                y += Anim.GetFloat("YOffset");

                transform.position = new Vector3(x, y, FlyingZOffset);
            }
        }
    }
}
