// Stand-in for the Unity engine's services (time, input, log, saved prefs, resources, scene loading), and
// EngineLoop, which is not Unity API: the host's part, which runs the frames that Unity would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Time {
	public static float deltaTime;
}

public enum KeyCode { Space = 32 }

public static class Input {
	// Set by the host: the touch or mouse point in screen pixels.
	public static Vector3 mousePosition;
	internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

	public static bool GetKeyDown(KeyCode key){
		return down.Contains(key);
	}
}

public static class Debug {
	public static void Log(object message){
		Console.WriteLine(message);
	}
}

// Kept in memory only.
public static class PlayerPrefs {
	internal static Dictionary<string, int> ints = new Dictionary<string, int>();

	public static int GetInt(string key, int defaultValue = 0){
		return ints.TryGetValue(key, out int value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value){
		ints[key] = value;
	}

	public static void Save(){
	}
}

public static class Resources {
	internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

	public static Object Load(string path, Type systemTypeInstance){
		return prefabs.TryGetValue(path, out Object found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
	}
}

public static class Application {
	public static string loadedLevelName { get; private set; } = "";

	// Scenes are built by the host; loading one clears all but what DontDestroyOnLoad kept.
	public static void LoadLevel(string name){
		loadedLevelName = name;
		GameObject.scene.RemoveAll(o => !Object.kept.Exists(k => o.Under(k)));
	}
}

public static class EngineLoop {
	internal static List<IEnumerator> routines = new List<IEnumerator>();
	static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

	// How many coroutines are still running.
	public static int Coroutines => routines.Count;

	public static void Frame(float deltaTime){
		Time.deltaTime = deltaTime;
		List<MonoBehaviour> live = GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		foreach(MonoBehaviour b in live){
			if(started.Add(b)){
				Send(b, "Start");
			}
		}
		foreach(MonoBehaviour b in live.Where(b => GameObject.scene.Contains(b.gameObject))){
			Send(b, "Update");
		}
		foreach(IEnumerator routine in routines.ToList()){
			if(!routine.MoveNext()){
				routines.Remove(routine);
			}
		}
		Input.down.Clear();
	}

	// Held down for the next frame.
	public static void Press(KeyCode key){
		Input.down.Add(key);
	}

	// Takes the object out of the scene and keeps it for Resources.Load.
	public static void Prefab(string path, GameObject gameObject){
		Object.Destroy(gameObject);
		Resources.prefabs[path] = gameObject;
	}

	public static void Reset(){
		GameObject.scene.Clear();
		Object.kept.Clear();
		PlayerPrefs.ints.Clear();
		Resources.prefabs.Clear();
		routines.Clear();
		started.Clear();
	}

	// Message methods are private, so they are called by name, as Unity does.
	internal static void Send(Component target, string message, params object[] args){
		target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
	}
}
