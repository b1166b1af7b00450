// Stand-in for Unity's Standard Assets car and camera scripts: they hold what the game sets on them and drive nothing.
using UnityEngine;

public class CarController : MonoBehaviour {
}

public class CarAudio : MonoBehaviour {
}

public class CarUserControl : MonoBehaviour {
	public GameObject TempLight;
}

public class AutoCam : MonoBehaviour {
	public Transform Target { get; private set; }

	public void SetTarget(Transform newTransform){
		Target = newTransform;
	}
}

public class ProtectCameraFromWallClip : MonoBehaviour {
	public float originalDist;
}
