// Stand-in for the Unity engine's objects: a plain scene list, with no rendering, physics or sound.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object {
	public string name;
	internal static List<GameObject> kept = new List<GameObject>();

	public static Object Instantiate(Object original){
		return ((GameObject)original).Copy(null);
	}

	// At once: a GameObject leaves the scene with its children, a component leaves its GameObject.
	public static void Destroy(Object obj){
		if(obj is GameObject gone){
			// Unity destroys the object after the current Update loop, while here later code in
			// the same frame already no longer finds it.
			GameObject.scene.RemoveAll(o => o.Under(gone));
		}else{
			Component c = (Component)obj;
			c.gameObject.components.Remove(c);
		}
	}

	// The components of that type on active objects, oldest first.
	public static Object[] FindObjectsOfType(System.Type type){
		return GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
	}

	public static void DontDestroyOnLoad(Object target){
		if(target != null){
			kept.Add(target as GameObject ?? ((Component)target).gameObject);
		}
	}
}

public class GameObject : Object {
	// Oldest first: lookups find the first match.
	internal static List<GameObject> scene = new List<GameObject>();
	internal List<Component> components = new List<Component>();
	public string tag = "Untagged";
	public bool activeSelf { get; private set; } = true;
	public Transform transform { get; }

	public GameObject(string name){
		this.name = name;
		transform = new Transform { gameObject = this };
		scene.Add(this);
	}

	public GameObject gameObject => this;
	internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Renderer renderer => GetComponent<Renderer>();

	public static GameObject Find(string name){
		return scene.Find(o => o.name == name && o.activeInHierarchy);
	}

	public static GameObject[] FindGameObjectsWithTag(string tag){
		return scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	public T GetComponent<T>(){
		return components.OfType<T>().FirstOrDefault();
	}

	public T AddComponent<T>() where T : Component, new(){
		T added = new T { gameObject = this };
		components.Add(added);
		EngineLoop.Send(added, "Awake");
		return added;
	}

	public void SetActive(bool value){
		activeSelf = value;
	}

	public void SendMessage(string methodName, object value){
		foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()){
			EngineLoop.Send(b, methodName, value);
		}
	}

	internal bool Under(GameObject ancestor){
		return this == ancestor || (transform.parent != null && transform.parent.gameObject.Under(ancestor));
	}

	internal GameObject Copy(Transform parent){
		// A root copy is active even if the original was not; Unity's clone keeps the original's
		// active state.
		GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf || parent == null };
		copy.transform.position = transform.position;
		copy.transform.rotation = transform.rotation;
		copy.transform.parent = parent;
		foreach(Component c in components){
			Component copied = c.Clone();
			copied.gameObject = copy;
			copy.components.Add(copied);
		}
		foreach(Transform child in transform.children){
			child.gameObject.Copy(copy.transform);
		}
		return copy;
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;

	public T GetComponent<T>(){
		return gameObject.GetComponent<T>();
	}

	internal Component Clone(){
		return (Component)MemberwiseClone();
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	// Runs to the first yield now; EngineLoop.Frame advances it a step a frame.
	public void StartCoroutine(IEnumerator routine){
		if(routine.MoveNext()){
			EngineLoop.routines.Add(routine);
		}
	}
}

public class Transform : Component {
	/// <summary>
	/// A plain world position: moving a parent does not move its children here, unlike in Unity.
	/// </summary>
	public Vector3 position;
	public Quaternion rotation;
	internal List<Transform> children = new List<Transform>();
	Transform parentTransform;

	public Vector3 eulerAngles {
		get { return rotation.eulerAngles; }
		set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
	}

	public Transform parent {
		get { return parentTransform; }
		set {
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}
	}

	public int childCount => children.Count;

	public Transform GetChild(int index){
		return children[index];
	}

	// A direct child, active or not.
	public Transform Find(string name){
		return children.Find(c => c.gameObject.name == name);
	}
}
