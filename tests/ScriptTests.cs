/*
 * Checks each game script through scenes made by Program.Build and frames run by EngineLoop. The
 * constructor empties the static engine before every fact. Helpers start a level, press Space for
 * one frame, read labels and the camera rig's target and distance, load a scene to read both music
 * volumes, and move the touch point before sending NGUI's messages to the wheel. The facts cover
 * start placement and labels, the Space switch between car and truck, the waypoint walk, parking
 * spots, the music player across scenes, and the wheel's turn, limit and return.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What each script does, in scenes from the example's builder. The stand-in engine is static, so these
/// tests stay in one class, run one at a time, each from an empty engine.
/// </summary>
public class ScriptTests {

	public ScriptTests(){
		// xUnit makes a new instance for each fact, so this clears the scene, kept objects,
		// PlayerPrefs, prefabs, coroutines and the started set before each one.
		EngineLoop.Reset();
	}

	static MainCarScript StartLevel(int level){
		// Uses car 2 and 1500 money; the frame sends Start and the first Update.
		MainCarScript runner = Program.Build("GameLevel", level, 2, 1500);
		EngineLoop.Frame(0.02f);
		return runner;
	}

	static void Space(){
		EngineLoop.Press(KeyCode.Space);
		EngineLoop.Frame(0.02f);
	}

	static string Label(string name){
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	static Transform CameraTarget(MainCarScript runner){
		return runner.transform.Find("Car Camera Rig1").GetComponent<AutoCam>().Target;
	}

	static float CameraDistance(MainCarScript runner){
		return runner.transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist;
	}

	static (float, float) Volumes(string scene){
		// Only the scene name varies. Find returns the oldest active MenuSong, so a player kept
		// from an earlier scene is read before any new copy.
		Program.Build(scene, 7, 2, 1500);
		EngineLoop.Frame(0.02f);
		MenuSongScript player = GameObject.Find("MenuSong").GetComponent<MenuSongScript>();
		return (player.MenuSongSoundSource.volume, player.GameSongSoundSource.volume);
	}

	static NGUI_Steering Wheel(){
		StartLevel(7);
		return GameObject.Find("SteeringWheel").GetComponent<NGUI_Steering>();
	}

	// Moves the touch to a point beside the wheel's centre, lets the frame copy it, then sends NGUI's message.
	static void Touch(NGUI_Steering wheel, float right, float up, string message, object value){
		// In a level-7 scene the wheel's centre is at (160, 150) on the 800 × 600 UI camera; right
		// and up are added in pixels.
		Vector3 centre = wheel.camera.WorldToScreenPoint(wheel.GetComponent<UIWidget>().worldCenter);
		Input.mousePosition = new Vector3(centre.x + right, centre.y + up, 0);
		EngineLoop.Frame(0.02f);
		wheel.gameObject.SendMessage(message, value);
	}

	[Fact]
	public void StartingALevelPutsTheCarOnStartPosAndFillsTheLabels(){
		MainCarScript runner = StartLevel(7);
		Transform start = GameObject.Find("StartPos").transform;
		// The stub's Instantiate appends (Clone) to a root copy's name, and car 2 was chosen.
		Assert.Equal("Car_2(Clone)", runner.TempCar.name);
		Assert.Equal(start.position, runner.TempCar.transform.position);
		// Only the yaw comes from StartPos; the prefab's pitch 2 and roll 1 stay.
		Assert.Equal(new Vector3(2, start.eulerAngles.y, 1), runner.TempCar.transform.eulerAngles);
		// Of the thirteen levels, only level 7 is active.
		Assert.Equal(new[] { Levels.level[7] }, Levels.level.Where(l => l.activeSelf));
		Assert.Equal("1500", Label("MoneyLabel"));
		Assert.Equal("07", Label("LevelLabel"));
		// The key was unset in the empty engine, so one level played reads back as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("TotalLevelsPlayed"));
		Assert.Equal(1, runner.CarMode);
		// Level 7 is odd, so Truck_1 exists, and it starts kinematic.
		Assert.True(GameObject.Find("Truck_1").rigidbody.isKinematic);
	}

	[Fact]
	public void LevelTwelveShowsTwoDigitsAndHasNoTruckToSwitchTo(){
		// Level 12 is even, so Space finds no truck: CarMode still turns to 2, but the camera
		// stays on the car at distance 7 and the car keeps its Rigidbody.
		MainCarScript runner = StartLevel(12);
		Assert.Equal("12", Label("LevelLabel"));
		GameObject car = runner.TempCar;
		Space();
		Assert.Equal(2, runner.CarMode);
		Assert.Same(car.transform, CameraTarget(runner));
		Assert.Equal(7, CameraDistance(runner));
		Assert.NotNull(car.rigidbody);
	}

	[Fact]
	public void SpaceHandsTheCameraToTheTruckWithTheCarOnTheTrailerAndBack(){
		MainCarScript runner = StartLevel(7);
		GameObject car = runner.TempCar, truck = GameObject.Find("Truck_1"), trailer = GameObject.Find("Trailer_1");
		MeshRenderer ramp = trailer.transform.Find("CarTransporter").Find("Ramp").GetComponent<MeshRenderer>();
		// Taken before the switch, so the test can check that the same Rigidbody survives it.
		Rigidbody body = car.rigidbody;
		Space();
		Assert.Same(truck.transform, CameraTarget(runner));
		// After one Space, the camera follows the truck from 25 and the car rides parented to the
		// trailer with a kinematic body. The hinge joins the truck, and the ramp is hidden.
		Assert.Equal(25, CameraDistance(runner));
		Assert.Same(trailer.transform, car.transform.parent);
		Assert.True(body.isKinematic);
		Assert.Same(truck.rigidbody, trailer.GetComponent<HingeJoint>().connectedBody);
		Assert.False(trailer.rigidbody.isKinematic);
		Assert.False(ramp.enabled);
		Space();
		Assert.Same(car.transform, CameraTarget(runner));
		Assert.Equal(7, CameraDistance(runner));
		Assert.Null(car.transform.parent);
		// The car keeps its own Rigidbody, with its settings, and drives again.
		Assert.Same(body, car.rigidbody);
		Assert.False(body.isKinematic);
		Assert.True(truck.rigidbody.isKinematic && trailer.rigidbody.isKinematic);
		Assert.True(ramp.enabled);
		// A second tow reuses the one hinge.
		Space();
		// If the second tow had added a second hinge, GetComponent would still find one after this
		// Destroy.
		Object.Destroy(trailer.GetComponent<HingeJoint>());
		Assert.Null(trailer.GetComponent<HingeJoint>());
	}

	[Fact]
	public void TrafficCheckWalksEveryWaypointOneAFrame(){
		Program.Build("GameLevel", 7, 2, 1500);
		// Counted before any frame runs, across every level built.
		int waypoints = GameObject.FindGameObjectsWithTag("Waypoint").Length;
		int checking = 0;
		// The 200 frames bound the run. Summing the running count each frame gives one per
		// waypoint when a single coroutine takes one step a frame for each waypoint.
		for(int frame = 0; frame < 200; frame++){
			EngineLoop.Frame(0.02f);
			checking += EngineLoop.Coroutines;
		}
		Assert.Equal(waypoints, checking);
	}

	[Fact]
	public void HidingParkingSpotsThenShowingTheNextOne(){
		MainCarScript runner = StartLevel(7);
		runner.HideParkingSpots();
		Assert.DoesNotContain(runner.ParkingSpotArray, s => s.activeSelf);
		// With one spot parked, ShowParkingSpot is expected to show only the second spot of level
		// 7.
		runner.TimesParked = 1;
		runner.ShowParkingSpot();
		Assert.Equal(new[] { "parking_spot_7_2" }, runner.ParkingSpotArray.Where(s => s.activeSelf).Select(s => s.name));
	}

	[Fact]
	public void VisibleSpotsAreNotHidden(){
		MainCarScript runner = StartLevel(7);
		// Changed after Start has run, so the fact expects HideParkingSpots to read it at call
		// time.
		GameObject.Find("GAME_SETTINGS").GetComponent<GameSettings>().MakeSpotsVisible = true;
		runner.HideParkingSpots();
		Assert.All(runner.ParkingSpotArray, s => Assert.True(s.activeSelf));
	}

	[Fact]
	public void OneMusicPlayerPlaysTheMenuSongThenTheGameSong(){
		// The menu song plays at 0.5 with the game song at 0; in a level, the same player then
		// gives 0.2 to the game song.
		Assert.Equal((0.5f, 0f), Volumes("MainMenu"));
		MenuSongScript player = GameObject.Find("MenuSong").GetComponent<MenuSongScript>();
		// The game scene's own copy destroys itself.
		Assert.Equal((0f, 0.2f), Volumes("GameLevel"));
		Assert.Same(player.gameObject, GameObject.FindGameObjectsWithTag("Music").Single());
		Assert.True(player.MenuSongSoundSource.isPlaying && player.MenuSongSoundSource.loop);
		Assert.True(player.GameSongSoundSource.isPlaying && player.GameSongSoundSource.loop);
	}

	[Fact]
	public void LoadingScenesKeepTheVolumesAndMuteSilencesBoth(){
		// A game level loads first, so the loading scene is expected to keep the game volumes, 0
		// and 0.2.
		Volumes("GameLevel4");
		Assert.Equal((0f, 0.2f), Volumes("LoadingScene"));
		// Set before the menu loads; both volumes are then expected at 0.
		PlayerPrefs.SetInt("MuteMusic", 1);
		Assert.Equal((0f, 0f), Volumes("MainMenu"));
	}

	[Fact]
	public void WheelFollowsTheDragAndSpringsBack(){
		NGUI_Steering wheel = Wheel();
		// Pressed 100 px above the centre, then dragged to 100 px left of it.
		Touch(wheel, 0, 100, "OnPress", true);
		// A quarter turn counter-clockwise gives a negative output, as the script's own comment says.
		Touch(wheel, -100, 0, "OnDrag", Vector2.up);
		Assert.Equal(90, wheel.transform.eulerAngles.z, 3);
		// An angle of 90 gives -0.18, and in the next fact -500 gives 1, so the output fits -angle
		// / 500.
		Assert.Equal(-0.18f, wheel.wheelAngleScaledToOne, 3);
		wheel.gameObject.SendMessage("OnPress", false);
		for(int frame = 0; frame < 10; frame++){
			// Ten frames are expected to bring both values back to exactly 0.
			EngineLoop.Frame(0.02f);
		}
		Assert.Equal(0, wheel.transform.eulerAngles.z);
		Assert.Equal(0, wheel.wheelAngleScaledToOne);
	}

	[Fact]
	public void WheelStopsAt500IgnoresTheCentreAndResets(){
		NGUI_Steering wheel = Wheel();
		Touch(wheel, 0, 100, "OnPress", true);
		// Clockwise, a turn and a half.
		foreach(Vector2 point in new[] { new Vector2(100, 0), new Vector2(1, -100), new Vector2(-100, 0), new Vector2(0, 100), new Vector2(100, 0), new Vector2(1, -100) }){
			Touch(wheel, point.x, point.y, "OnDrag", point);
		}
		// A turn and a half clockwise is -540, but the angle is expected to stop at -500.
		Assert.Equal(-500, wheel.transform.eulerAngles.z);
		Assert.Equal(1, wheel.wheelAngleScaledToOne);
		// A point 5 px from each axis, close to the centre, is expected to change nothing.
		Touch(wheel, 5, 5, "OnDrag", Vector2.up);
		Assert.Equal(1, wheel.wheelAngleScaledToOne);
		wheel.gameObject.SendMessage("OnPress", false);
		EngineLoop.Frame(0.02f);
		// Two frames after release bring the angle from -500 to -480, 10 degrees each.
		EngineLoop.Frame(0.02f);
		Assert.Equal(-480, wheel.transform.eulerAngles.z);
		// reset zeroes the output at once; the angle returns to 0 on the next frame.
		wheel.reset();
		Assert.Equal(0, wheel.wheelAngleScaledToOne);
		EngineLoop.Frame(0.02f);
		Assert.Equal(0, wheel.transform.eulerAngles.z);
	}
}
