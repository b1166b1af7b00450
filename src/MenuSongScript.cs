using UnityEngine;

/// <summary>
/// Persistent music player. It carries a random id so that when a scene reload creates a second
/// copy, that copy can spot the original among the players and destroy itself.
/// </summary>
public class MenuSongScript : MonoBehaviour {

	public AudioClip MenuSong;
	public AudioClip GameSong;
	public AudioSource MenuSongSoundSource;
	public AudioSource GameSongSoundSource;
	public float ran;
	
	void Awake(){
		ran = Random.Range(0,100000);
		DontDestroyOnLoad(transform.gameObject);
		DontDestroyOnLoad(MenuSongSoundSource);
	}
	void Start () {
		// After Destroy the rest of Start still runs this frame; the object goes away at the end
		// of the frame.
		// A player with another id was kept from an earlier scene, so this copy goes.
		foreach(MenuSongScript other in FindObjectsOfType(typeof(MenuSongScript))){
			if(other.ran != ran){
				Destroy (gameObject);
			}
		}
		MenuSongSoundSource = gameObject.AddComponent<AudioSource>();
		MenuSongSoundSource.clip = MenuSong;
		// Both tracks play all the time at volume 0. Update picks which one is audible, so
		// switching scenes never restarts a song.
		MenuSongSoundSource.volume = 0;
		MenuSongSoundSource.loop = true;
		MenuSongSoundSource.Play();
		
		MenuSongSoundSource.minDistance = 5f;
		MenuSongSoundSource.dopplerLevel = 0.0f;
		
		GameSongSoundSource = gameObject.AddComponent<AudioSource>();
		GameSongSoundSource.clip = GameSong;
		GameSongSoundSource.volume = 0;
		GameSongSoundSource.loop = true;
		GameSongSoundSource.Play();
		
		GameSongSoundSource.minDistance = 5f;
		GameSongSoundSource.dopplerLevel = 0.0f;
	}
	
	void Update () {
	
		// The player follows the main camera, so the audio sources stay at the listener's
		// position.
		transform.position = Camera.main.transform.position;
		
		// During loading scenes the volumes are left as they were.
		if(Application.loadedLevelName!="LoadingScene"&
			Application.loadedLevelName!="LoadingSceneUp"&			
			Application.loadedLevelName!="LoadingScene_Empty"){
			if(Application.loadedLevelName=="GameLevel"||
				Application.loadedLevelName=="GameLevel2"||
				Application.loadedLevelName=="GameLevel3"||
				Application.loadedLevelName=="GameLevel4"){
				// A MuteMusic value of 1 silences both tracks. Any other value, including an unset
				// key which reads as 0, plays music.
				if(PlayerPrefs.GetInt("MuteMusic")==1){
					MenuSongSoundSource.volume = 0;
					GameSongSoundSource.volume = 0;
				}else{
					MenuSongSoundSource.volume = 0;
					GameSongSoundSource.volume = 0.2f;
				}

			}else{
				if(PlayerPrefs.GetInt("MuteMusic")==1){
					MenuSongSoundSource.volume = 0;
					GameSongSoundSource.volume = 0;
				}else{
					MenuSongSoundSource.volume = 0.5f;
					GameSongSoundSource.volume = 0;
				}

			}
		}
	}
}
