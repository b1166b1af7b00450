// Stand-in for the Unity engine's math: vectors, angles kept as given, and the view-frustum box test.
using System;

namespace UnityEngine;

public struct Vector2 {
	public float x, y;

	public Vector2(float x, float y){
		this.x = x;
		this.y = y;
	}

	public static Vector2 up => new Vector2(0, 1);

	// Unsigned, in degrees; 0 when either vector is zero.
	public static float Angle(Vector2 from, Vector2 to){
		double lengths = Math.Sqrt((from.x * from.x + from.y * from.y) * (to.x * to.x + to.y * to.y));
		return lengths == 0 ? 0 : (float)(Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * 180 / Math.PI);
	}

	public static float Distance(Vector2 a, Vector2 b){
		return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
	}
}

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z){
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public float sqrMagnitude => x * x + y * y + z * z;

	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

	public override string ToString(){
		return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
	}
}

public struct Quaternion {
	public Vector3 eulerAngles;

	/// <summary>
	/// Keeps the angles as given, so -500 reads back as -500; Unity stores a rotation and reads its
	/// angles back between 0 and 360.
	/// </summary>
	public static Quaternion Euler(float x, float y, float z){
		return new Quaternion { eulerAngles = new Vector3(x, y, z) };
	}
}

public static class Mathf {
	public static float Abs(float f){
		return Math.Abs(f);
	}

	/// <summary>
	/// Uses an absolute tolerance of 1e-6 here; Unity scales its tolerance with the size of the
	/// values.
	/// </summary>
	public static bool Approximately(float a, float b){
		return Math.Abs(a - b) < 1e-6f;
	}
}

public static class Random {
	static System.Random generator = new System.Random();

	public static int Range(int min, int max){
		return generator.Next(min, max);
	}
}

// Points on the side the normal faces are in front of the plane.
public struct Plane {
	internal Vector3 normal;
	internal float distance;
}

public struct Bounds {
	internal Vector3 center, extents;
}

public static class GeometryUtility {
	// The six planes of a perspective camera's view, from its position, pitch (x) and yaw (y), all facing inwards.
	public static Plane[] CalculateFrustumPlanes(Camera camera){
		Vector3 eye = camera.transform.position;
		double yaw = camera.transform.eulerAngles.y * Math.PI / 180, pitch = camera.transform.eulerAngles.x * Math.PI / 180;
		Vector3 forward = new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
		Vector3 right = new Vector3((float)Math.Cos(yaw), 0, (float)-Math.Sin(yaw));
		Vector3 up = new Vector3((float)(Math.Sin(yaw) * Math.Sin(pitch)), (float)Math.Cos(pitch), (float)(Math.Cos(yaw) * Math.Sin(pitch)));
		float vertical = (float)Math.Tan(camera.fieldOfView * Math.PI / 360), horizontal = vertical * camera.aspect;
		Vector3 Mix(Vector3 other, float along, float across) => new Vector3(forward.x * along + other.x * across, forward.y * along + other.y * across, forward.z * along + other.z * across);
		return new[] {
			Through(Mix(right, horizontal, 1), eye), Through(Mix(right, horizontal, -1), eye),
			Through(Mix(up, vertical, 1), eye), Through(Mix(up, vertical, -1), eye),
			Through(forward, Mix(eye, camera.nearClipPlane, 1)), Through(Mix(eye, -1, 0), Mix(eye, camera.farClipPlane, 1))
		};
	}

	public static bool TestPlanesAABB(Plane[] planes, Bounds bounds){
		foreach(Plane p in planes){
			float reach = Math.Abs(p.normal.x) * bounds.extents.x + Math.Abs(p.normal.y) * bounds.extents.y + Math.Abs(p.normal.z) * bounds.extents.z;
			if(Dot(p.normal, bounds.center) + p.distance + reach < 0){
				return false;
			}
		}
		return true;
	}

	static Plane Through(Vector3 normal, Vector3 point){
		return new Plane { normal = normal, distance = -Dot(normal, point) };
	}

	static float Dot(Vector3 a, Vector3 b){
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}
}
