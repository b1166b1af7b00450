using UnityEngine;

/// <summary>
/// The level's switches, on GAME_SETTINGS.
/// </summary>
public class GameSettings : MonoBehaviour {

	public bool Traffic;
	public bool GameMode_CarTransporter;
	public bool MakeSpotsVisible;
}
