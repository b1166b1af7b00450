using UnityEngine;

/// <summary>
/// The player's saved data. Awake reads back what save_on_android wrote, so the next level starts from
/// it; a field keeps its own value while its key is unset.
/// </summary>
public class Save_score : MonoBehaviour {

	public int Money;
	public int current_lvl;
	public int SelectedCar;
	public int TotalLevelsPlayed;
	public int StarsCollected;
	public bool FlashBackUsed;
	public bool Pause;

	void Awake(){
		Money = PlayerPrefs.GetInt("Money", Money);
		current_lvl = PlayerPrefs.GetInt("current_lvl", current_lvl);
		SelectedCar = PlayerPrefs.GetInt("SelectedCar", SelectedCar);
		TotalLevelsPlayed = PlayerPrefs.GetInt("TotalLevelsPlayed", TotalLevelsPlayed);
	}

	public void save_on_android(){
		PlayerPrefs.SetInt("Money", Money);
		PlayerPrefs.SetInt("current_lvl", current_lvl);
		PlayerPrefs.SetInt("SelectedCar", SelectedCar);
		PlayerPrefs.SetInt("TotalLevelsPlayed", TotalLevelsPlayed);
		PlayerPrefs.Save();
	}
}
