using UnityEngine;

/// <summary>
/// On UI Root. Tend is the touch point in screen pixels, read by the steering wheel.
/// </summary>
public class HUD_CameraScript : MonoBehaviour {

	public Vector3 Tend;

	void Update () {
		Tend = Input.mousePosition;
	}
}
