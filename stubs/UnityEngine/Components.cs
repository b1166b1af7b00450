// Stand-in for the Unity engine's built-in components and assets: data only, no physics, rendering or sound.
using System;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour {
	public float orthographicSize = 5, aspect = 1;
	// The frustum's view, which the scenes leave at these values.
	internal float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
	public int pixelWidth, pixelHeight;

	public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

	// Orthographic, as NGUI's UI camera is, looking along z.
	public Vector3 WorldToScreenPoint(Vector3 position){
		Vector3 offset = position - transform.position;
		float scale = pixelHeight / 2f / orthographicSize;
		return new Vector3(pixelWidth / 2f + offset.x * scale, pixelHeight / 2f + offset.y * scale, offset.z);
	}
}

[Flags]
public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionZ = 8, FreezeRotationY = 32 }

public class Rigidbody : Component {
	public RigidbodyConstraints constraints;
	public bool isKinematic;
}

public struct JointSpring {
	public float spring, damper;
}

public struct JointLimits {
	public float min, max;
}

public class HingeJoint : Component {
	public Rigidbody connectedBody;
	public Vector3 axis;
	public bool useSpring, useLimits;
	public JointSpring spring;
	public JointLimits limits;
}

public class Renderer : Component {
	public bool enabled = true;
	// There are no meshes: a unit box at the object's position.
	public Bounds bounds => new Bounds { center = transform.position, extents = new Vector3(0.5f, 0.5f, 0.5f) };
}

public class MeshRenderer : Renderer {
}

public class AudioSource : Behaviour {
	public AudioClip clip;
	public float volume = 1, minDistance = 1, dopplerLevel = 1;
	public bool loop, isPlaying;

	public void Play(){
		isPlaying = true;
	}
}

public class AudioClip : Object {
}

public class Texture2D : Object {
}

public class HideInInspector : Attribute {
}
