using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start. Does the engine's part: builds what the scenes and prefabs would hold, then runs frames, keys and
/// touches through the scripts and prints what they computed. Arguments: level, car, money (7 2 1500).
/// </summary>
public static class Program {

	/// <summary>
	/// Loads a scene and builds its objects. Every scene has the main camera and the music player; a game scene
	/// (GameLevel..) also holds levels 0 to 12, cars 1 to 3, the labels, the wheel and the level runner, which it
	/// returns. Odd levels are transporter levels, with Truck_1 and Trailer_1.
	/// </summary>
	public static MainCarScript Build(string scene, int level, int car, int money){
		Application.LoadLevel(scene);
		// As the menu would have saved them.
		PlayerPrefs.SetInt("current_lvl", level);
		PlayerPrefs.SetInt("SelectedCar", car);
		PlayerPrefs.SetInt("Money", money);
		// A new GameObject joins the scene list as it is constructed; a null parent leaves it at
		// the root.
		GameObject Make(string name, GameObject parent = null, string tag = "Untagged"){
			GameObject made = new GameObject(name) { tag = tag };
			made.transform.parent = parent?.transform;
			return made;
		}
		// The three cars and Truck_1 share this component set and a LightsHolder child.
		GameObject Vehicle(string name){
			GameObject vehicle = Make(name);
			vehicle.AddComponent<CarController>();
			vehicle.AddComponent<CarUserControl>();
			vehicle.AddComponent<CarAudio>();
			vehicle.AddComponent<ParkingSpot>();
			vehicle.AddComponent<Rigidbody>();
			Make("LightsHolder", vehicle);
			return vehicle;
		}
		// The MainCamera tag is what Camera.main looks for. With no rotation set, this camera
		// looks along +z from (level × 100, 2, 20). For level 7 that is (700, 2, 20), so that
		// level's waypoints at z 60, 0 and 400 are 40 ahead, 20 behind and 380 ahead, inside the
		// far plane at 1000.
		GameObject mainCamera = Make("Main Camera", null, "MainCamera");
		mainCamera.AddComponent<Camera>().aspect = 1.5f;
		mainCamera.transform.position = new Vector3(level * 100, 2, 20);
		MenuSongScript music = Make("MenuSong", null, "Music").AddComponent<MenuSongScript>();
		music.MenuSong = new AudioClip();
		music.GameSong = new AudioClip();
		// Menu and loading scenes stop here with only the camera and the music player, and return
		// null.
		if(!scene.StartsWith("GameLevel")){
			return null;
		}
		// Odd levels, such as 7, are transporter levels; 12 is not.
		bool transporter = level % 2 == 1;
		GameSettings settings = Make("GAME_SETTINGS").AddComponent<GameSettings>();
		settings.Traffic = true;
		settings.GameMode_CarTransporter = transporter;
		GameObject levels = Make("LevelObjects");
		// Thirteen levels, 0 to 12, made in order, so child i of LevelObjects is level i.
		for(int i = 0; i <= 12; i++){
			GameObject levelObject = Make("Level_" + i, levels);
			Transform start = Make("StartPos", levelObject).transform;
			// For level 7 this gives position (700, 0, 50) and angles (10, 105, 5).
			start.position = new Vector3(i * 100, 0, 50);
			start.eulerAngles = new Vector3(10, 15 * i, 5);
			for(int n = 1; n <= 2; n++){
				// Two spots per level, named like parking_spot_7_1 and parking_spot_7_2.
				Make("parking_spot_" + i + "_" + n, levelObject, "ParkingSpot");
			}
			// Ahead of the main camera, behind it and far off.
			foreach(int z in new[] { 60, 0, 400 }){
				GameObject waypoint = Make("Waypoint", levelObject, "Waypoint");
				// The renderer gives the waypoint its bounds, a unit box at its position.
				waypoint.AddComponent<MeshRenderer>();
				waypoint.transform.position = new Vector3(i * 100, 0, z);
			}
		}
		// Added only after all levels exist, because Levels.Awake, run by AddComponent, reads the
		// children once.
		levels.AddComponent<Levels>();
		Make("MoneyLabel").AddComponent<UILabel>();
		Make("LevelLabel").AddComponent<UILabel>();
		Make("UI Root").AddComponent<HUD_CameraScript>();
		Camera ui = Make("UI Camera").AddComponent<Camera>();
		// With size 1 and 800 × 600 pixels, WorldToScreenPoint maps one unit to 300 pixels around
		// (400, 300), so the wheel at (-0.8, -0.5) lands at (160, 150).
		ui.orthographicSize = 1;
		ui.pixelWidth = 800;
		ui.pixelHeight = 600;
		GameObject wheel = Make("SteeringWheel");
		wheel.transform.position = new Vector3(-0.8f, -0.5f, 0);
		wheel.AddComponent<UIWidget>();
		// Main uses this camera to turn the wheel's centre into screen pixels.
		wheel.AddComponent<NGUI_Steering>().camera = ui;
		Make("FlareSetup");
		for(int c = 1; c <= 3; c++){
			GameObject prefab = Vehicle("Car_" + c);
			// The car's own pitch and roll, which StartPos must not change.
			prefab.transform.eulerAngles = new Vector3(2, 0, 1);
			// Prefab takes the car, with its LightsHolder, out of the scene and stores it under
			// Cars/Car_1 to Cars/Car_3 for Resources.Load. A copy made by Instantiate is named
			// like Car_2(Clone) and keeps the rotation set above.
			EngineLoop.Prefab("Cars/Car_" + c, prefab);
		}
		// Truck and trailer exist only on odd levels, which is why Main checks the trailer for
		// null. The trailer holds CarTransporter, then Ramp, and under Ramp, Platform and
		// TrailerBody.
		if(transporter){
			Vehicle("Truck_1");
			GameObject trailer = Make("Trailer_1");
			trailer.AddComponent<Rigidbody>();
			Make("LightsHolder", trailer);
			GameObject ramp = Make("Ramp", Make("CarTransporter", trailer));
			ramp.AddComponent<MeshRenderer>();
			Make("Platform", ramp);
			Make("TrailerBody", ramp);
		}
		// The camera rig is a child of the runner and exists before MainCarScript's Awake runs.
		GameObject runner = Make("LevelRunner");
		GameObject rig = Make("Car Camera Rig1", runner);
		rig.AddComponent<AutoCam>();
		rig.AddComponent<ProtectCameraFromWallClip>();
		MainCarScript main = runner.AddComponent<MainCarScript>();
		// saves is assigned after MainCarScript's Awake has already run, so only that script's
		// later calls, from Start in the first frame on, can see it.
		main.saves = Make("Saves").AddComponent<Save_score>();
		return main;
	}

	static void Main(string[] args){
		// The defaults are level 7, car 2 and 1500 money; an argument that is not a number makes
		// int.Parse throw.
		int level = args.Length > 0 ? int.Parse(args[0]) : 7;
		int car = args.Length > 1 ? int.Parse(args[1]) : 2;
		int money = args.Length > 2 ? int.Parse(args[2]) : 1500;
		MainCarScript runner = Build("GameLevel", level, car, money);
		// Awake already ran during Build. This frame sends Start, then Update, to every enabled
		// script on an active object, then steps the coroutines.
		EngineLoop.Frame(0.02f);
		// Find skips objects under an inactive parent and returns the oldest match, so once only
		// the chosen level is shown this is its StartPos.
		Transform start = GameObject.Find("StartPos").transform;
		Console.WriteLine("Level started: " + runner.TempCar.name + " at " + runner.TempCar.transform.position + " angles " + runner.TempCar.transform.eulerAngles
			+ ", StartPos at " + start.position + " angles " + start.eulerAngles + "; shown: " + string.Join(" ", Levels.level.Where(l => l.activeSelf).Select(l => l.name))
			+ "; labels " + GameObject.Find("MoneyLabel").GetComponent<UILabel>().text + " and " + GameObject.Find("LevelLabel").GetComponent<UILabel>().text
			+ "; TotalLevelsPlayed saved " + PlayerPrefs.GetInt("TotalLevelsPlayed") + "; CarMode " + runner.CarMode);

		Transform rig = runner.transform.Find("Car Camera Rig1");
		GameObject carObject = runner.TempCar, trailer = GameObject.Find("Trailer_1");
		for(int press = 0; press < 2; press++){
			// A pressed key is seen for one frame only, since Frame clears it at its end.
			EngineLoop.Press(KeyCode.Space);
			EngineLoop.Frame(0.02f);
			Console.WriteLine("Space: CarMode " + runner.CarMode + ", camera follows " + rig.GetComponent<AutoCam>().Target.gameObject.name + " at " + rig.GetComponent<ProtectCameraFromWallClip>().originalDist
				+ "; car's parent " + (carObject.transform.parent?.gameObject.name ?? "none") + ", car's Rigidbody kinematic " + carObject.rigidbody.isKinematic
				+ "; " + (trailer == null ? "no truck or trailer in this level" : "truck kinematic " + GameObject.Find("Truck_1").rigidbody.isKinematic + ", trailer kinematic " + trailer.rigidbody.isKinematic
				+ ", hinged to " + trailer.GetComponent<HingeJoint>()?.connectedBody.gameObject.name + ", ramp shown " + trailer.transform.Find("CarTransporter").Find("Ramp").GetComponent<MeshRenderer>().enabled));
		}

		int frames = 0, checking = 0;
		// checking stays 0 until a coroutine is running, then adds the running count each frame.
		// The loop ends once some coroutine has run and none remain. With one coroutine at a time,
		// frames − checking is the number of frames before it began.
		while(checking == 0 || EngineLoop.Coroutines > 0){
			EngineLoop.Frame(0.02f);
			frames++;
			checking += EngineLoop.Coroutines;
		}
		Console.WriteLine("Traffic check: started after " + (frames - checking) + " more frames, walked the waypoints one a frame for " + checking + " frames");

		runner.HideParkingSpots();
		// Counted between the two calls, so the output shows how many spots HideParkingSpots left
		// active.
		int stillShown = runner.ParkingSpotArray.Count(s => s.activeSelf);
		runner.ShowParkingSpot();
		Console.WriteLine("Parking spots: " + runner.ParkingSpotArray.Length + " found, " + stillShown + " active after HideParkingSpots, then ShowParkingSpot shows "
			+ string.Join(" ", runner.ParkingSpotArray.Where(s => s.activeSelf).Select(s => s.name)));

		foreach(string scene in new[] { "MainMenu", "GameLevel2" }){
			// Each Build reloads, clearing every object that DontDestroyOnLoad did not keep, so
			// the count of Music-tagged objects shows how many players remain.
			Build(scene, level, car, money);
			EngineLoop.Frame(0.02f);
			MenuSongScript player = GameObject.Find("MenuSong").GetComponent<MenuSongScript>();
			Console.WriteLine(scene + " loaded: menu song volume " + player.MenuSongSoundSource.volume + ", game song volume " + player.GameSongSoundSource.volume
				+ ", music players " + GameObject.FindGameObjectsWithTag("Music").Length + ", both playing " + (player.MenuSongSoundSource.isPlaying && player.GameSongSoundSource.isPlaying));
		}

		NGUI_Steering wheel = GameObject.Find("SteeringWheel").GetComponent<NGUI_Steering>();
		Vector3 centre = wheel.camera.WorldToScreenPoint(wheel.GetComponent<UIWidget>().worldCenter);
		// This puts the pointer 100 px above the wheel centre, at (160, 250). The frame lets
		// HUD_CameraScript.Update copy it into Tend before OnPress is sent.
		Input.mousePosition = new Vector3(centre.x, centre.y + 100, 0);
		EngineLoop.Frame(0.02f);
		// SendMessage calls the named method on each MonoBehaviour of the wheel object, private or
		// not.
		wheel.gameObject.SendMessage("OnPress", true);
		// Then 100 px right of the centre, at (260, 150), a quarter turn clockwise from the press
		// point.
		Input.mousePosition = new Vector3(centre.x + 100, centre.y, 0);
		EngineLoop.Frame(0.02f);
		wheel.gameObject.SendMessage("OnDrag", new Vector2(100, -100));
		Console.WriteLine("Wheel centred at " + centre + ", pressed above it and dragged to its right: turned to " + wheel.transform.eulerAngles.z + ", scaled " + wheel.wheelAngleScaledToOne);
		wheel.gameObject.SendMessage("OnPress", false);
		int back = 0;
		// Runs up to 100 frames after release, stopping once the angle and the output are both
		// back to 0.
		for(; back < 100 && (wheel.transform.eulerAngles.z != 0 || wheel.wheelAngleScaledToOne != 0); back++){
			EngineLoop.Frame(0.02f);
		}
		Console.WriteLine("Released: turned to " + wheel.transform.eulerAngles.z + ", scaled " + wheel.wheelAngleScaledToOne + ", after " + back + " frames");
	}
}
