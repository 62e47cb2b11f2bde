/*
 * Moves an object in 2D toward DestinationObject, speeding up every frame and bowing to one side
 * for the first half of the path and back for the second. Setting the destination records the
 * start, distance, unit direction and a perpendicular, and picks an end test by the sign of x
 * motion. When that test passes, or the distance is zero, it raises OnDestinationReached and
 * destroys its game object.
 */
using System;
using UnityEngine;

namespace CallaZa {
	public class FlyingSymbolController : MonoBehaviour {
		public event DestinationReached OnDestinationReached;
		public delegate void DestinationReached();
		
		[SerializeField] float FlyingSpeed = 10;
		[SerializeField] float FlyingAcceleration = 0.8f;
		[SerializeField] float DeflectSpeed = 1;

		private GameObject m_goDestinationObject;
		public GameObject DestinationObject { 
			get {
				return m_goDestinationObject;
			} set {
				InitDestinationObject(value);
			}
		}

		private Vector2 DirectionVector;
		private float TotalDistance;
		private Vector2 RightVector;
		private float Progress;
		private Vector2 StartingPosition;

		private delegate bool CompleteCheck();
		private CompleteCheck complete;

		void Awake() {
			if(complete == null) {
				complete = DefaultComplete;
			}
		}

		private void InitDestinationObject(GameObject dest) {
			m_goDestinationObject = dest;
			StartingPosition = gameObject.transform.position;
			DirectionVector = ComputeVector(gameObject.transform.position, dest.transform.position);
			TotalDistance = DirectionVector.magnitude;
			DirectionVector.Normalize();
			// (y, -x) turns the direction a quarter turn clockwise; e.g. direction (1, 0) gives
			// right vector (0, -1).
			RightVector.x = DirectionVector.y;
			RightVector.y = -DirectionVector.x;
			// Only x is tested, so motion ends once the object passes the destination's x; e.g. a
			// leftward flight from x 5 to x 2 ends at x below 2.
			if (DirectionVector.x < 0) {
				complete = NegativeXMotionComplete;
			} else {
				complete = PositiveXMotionComplete;
			}
		}

		void Update() {
			// Zero distance covers an unset destination and one placed exactly at the start.
			if (TotalDistance == 0) {
				MotionComplete();
			} else {
				Vector2 vecFlyingProgress = ComputeVector(StartingPosition, gameObject.transform.position);
				// The distance covered along the direction as a fraction of the total; e.g. 5
				// units on a 10-unit path gives 0.5.
				Progress = Vector2.Dot(vecFlyingProgress, DirectionVector) / TotalDistance;

				// Speeds are world units per frame, with no frame time applied, so the same
				// settings move faster at higher frame rates.
				gameObject.transform.SetPosX(
					gameObject.transform.position.x +
					DirectionVector.x * FlyingSpeed +
					RightVector.x * GetDeflectSpeed(Progress)
					);

				gameObject.transform.SetPosY(
					gameObject.transform.position.y +
					DirectionVector.y * FlyingSpeed +
					RightVector.y * GetDeflectSpeed(Progress)
					);

				// Acceleration adds per frame; e.g. speed 10 and acceleration 0.8 give steps of
				// 10, 10.8, 11.6.
				FlyingSpeed += FlyingAcceleration;

				if (complete()) {
					MotionComplete();
				}
			}
		}

		private float GetDeflectSpeed(float progress) {
			// Positive deflect before the midpoint and negative after bends the path away and then
			// back toward the line.
			if (progress < 0.5f) {
				return DeflectSpeed;
			} else {
				return -DeflectSpeed;
			}
		}

		private Vector2 ComputeVector(Vector2 from, Vector2 to) {
			return new Vector2(to.x - from.x, to.y - from.y);
		}

		private bool PositiveXMotionComplete() {
			return (gameObject.transform.position.x > DestinationObject.transform.position.x);
		}

		private bool NegativeXMotionComplete() {
			return (gameObject.transform.position.x < DestinationObject.transform.position.x);
		}

		private bool DefaultComplete() {
			return true;
		}

		private void MotionComplete() {
			if (OnDestinationReached != null) {
				OnDestinationReached();
			}
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
