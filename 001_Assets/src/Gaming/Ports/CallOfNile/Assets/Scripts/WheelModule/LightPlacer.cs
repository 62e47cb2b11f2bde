/*
 * Places a ring of light prefab instances evenly around this RectTransform's centre, both from the
 * editor in OnValidate and when the object is enabled. It skips placement whenever a
 * WheelLightMediator already exists among the children.
 */
using UnityEngine;

namespace BustOutModule {
[RequireComponent(typeof(RectTransform))]
public class LightPlacer : MonoBehaviour {
	[SerializeField] bool PlaceLightsInEditor;
	[SerializeField] GameObject LightPrefab;
	[SerializeField] float Radius = 88.0f;
	[SerializeField] int NumberOfLights = 10;

	void OnValidate () {
		if(LightPrefab != null && PlaceLightsInEditor && GetComponentInChildren<WheelLightMediator> () == null) {
			PlaceLights ();
		}
	}

	void PlaceLights () {
		// With 10 lights and a radius of 88, the lights sit 36 degrees apart; the first is at (88,
		// 0) and the second at about (71.2, 51.7), going counter-clockwise.
		float anglePerCircle = 360.0f / NumberOfLights;
		RectTransform localXform = GetComponent<RectTransform> ();

		if(localXform == null) {
			return;
		}

		for (int i = 0; i < NumberOfLights; i++) {
			GameObject go = Instantiate (LightPrefab, transform, false);
			float currentAngleOffset = anglePerCircle * i;
			Vector3 newCircularPosition = new Vector3 ();
			newCircularPosition.x = Mathf.Cos(currentAngleOffset * Mathf.Deg2Rad) * Radius;
			newCircularPosition.y = Mathf.Sin(currentAngleOffset * Mathf.Deg2Rad) * Radius;
			// The prefab's own z is kept, so only x and y follow the circle.
			newCircularPosition.z = go.transform.localPosition.z;
			go.transform.localPosition = newCircularPosition;
		}
	}

	void OnEnable () {
		WheelLightMediator light = GetComponentInChildren<WheelLightMediator> ();
		if(light == null) {
			PlaceLights ();
		}
	}
}
}
