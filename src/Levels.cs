using UnityEngine;

/// <summary>
/// On LevelObjects. Each child is one level, in order, so level 0 is the first child.
/// </summary>
public class Levels : MonoBehaviour {

	public static GameObject[] level;

	void Awake(){
		level = new GameObject[transform.childCount];
		for(int i = 0; i < level.Length; i++){
			level[i] = transform.GetChild(i).gameObject;
		}
	}

	public static void HideAll(){
		for(int i = 0; i < level.Length; i++){
			level[i].SetActive(false);
		}
	}
}
