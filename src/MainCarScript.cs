/*
 * Sets up a parking level and hands driving control between the player's car and, in
 * car-transporter mode, a truck towing a trailer. Start clears per-run values in the saves object,
 * spawns the selected car, activates the level, places the car at StartPos, fills the HUD labels,
 * saves and enters mode 1. SwitchCarMode moves enabled drive components, lights, camera target and
 * Rigidbody states between car, truck and Trailer_1. With traffic enabled, Update periodically
 * starts CheckTraffic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainCarScript : MonoBehaviour
{
	public Save_score saves;
	/// <summary>
	/// Number of parks done so far; ShowParkingSpot reveals spot TimesParked+1 of the current
	/// level.
	/// </summary>
	public int TimesParked = 0;
	public bool ActivateFlashBack = false;


	[HideInInspector]
	public bool
	FlashBackCrash = false;
	
	[HideInInspector]
	public bool
	FlashBackDrive = false;
	
	[HideInInspector]
	public bool
	FBD = false;


	/// <summary>
	/// Set true when an object named Trailer_1 exists; nothing here sets it back to false.
	/// </summary>
	[HideInInspector]
	public bool HasTrailer;


	public Texture2D APzero;
	
	[HideInInspector]
	public GameObject[] ParkingSpotArray;
	[HideInInspector]
	public GameObject LevelObjects;
	GameObject GameSettings;
	[HideInInspector]
	public GameObject TempCar;
	/// <summary>
	/// The spawned car clone, assigned once in Start; it keeps pointing at the car in mode 2, when
	/// TempCar holds the truck.
	/// </summary>
	GameObject TempCarMCS;
	[HideInInspector]
	public GameObject TempTruck;
	[HideInInspector]
	public GameObject TempLevel;
	/// <summary>
	/// 1 means car, 2 means truck; SwitchCarMode stores it before acting, so it can read 2 even
	/// when the transporter flag made the switch do nothing.
	/// </summary>
	public int CarMode = 1;
	
	bool GameHasTraffic;
	GameObject[] AI_Car_List;
	GameObject[] WaypointList;
	/// <summary>
	/// Starts at 8, so the first traffic check runs about 2 seconds after start and then roughly
	/// every 10 seconds.
	/// </summary>
	float TrafficCheckTimer = 8f;
	Plane[] planes;
	
	void Update ()
	{
		if(Input.GetKeyDown (KeyCode.Space)){
			Debug.Log ("SWITCHING CAR MODE");
			if(CarMode == 1){
				SwitchCarMode(2);
			}else if(CarMode == 2){
				SwitchCarMode(1);
			}
		}
		
		if(GameHasTraffic){
			TrafficCheckTimer += Time.deltaTime;
			if(TrafficCheckTimer > 10){
				TrafficCheckTimer = 0;
				StartCoroutine(CheckTraffic());
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		saves.FlashBackUsed = false;
		saves.StarsCollected = 0;
		PlayerPrefs.SetInt ("ActivateFlashBack", 0);
		// The GetComponent calls below need this object, so the scene must contain GAME_SETTINGS.
		GameSettings = GameObject.Find ("GAME_SETTINGS");
		
		LevelObjects = GameObject.Find("LevelObjects");
		ParkingSpotArray = GameObject.FindGameObjectsWithTag("ParkingSpot");
		WaypointList = GameObject.FindGameObjectsWithTag("Waypoint");
		GameHasTraffic = GameSettings.GetComponent<GameSettings>().Traffic;
		
		//Select The Car
		TempCar = (GameObject)Instantiate (Resources.Load("Cars/Car_"+saves.SelectedCar,typeof(GameObject)));
		// Unity names the instance after the prefab plus (Clone), so SelectedCar 4 loads
		// Cars/Car_4 and is found again as Car_4(Clone); SwitchCarMode searches the same name.
		TempCarMCS = GameObject.Find ("Car_"+saves.SelectedCar+"(Clone)");
		if(GameSettings.GetComponent<GameSettings>().GameMode_CarTransporter == true){
			TempTruck = GameObject.Find ("Truck_1");
		}
		
		// The level is activated before placement; GameObject.Find skips inactive objects, so a
		// StartPos inside the level is only found afterwards.
		AddLevelObjects();
		SetCarPosition();
		
		saves.Pause = false;


		GameObject MoneyLabel = GameObject.Find ("MoneyLabel");
		MoneyLabel.GetComponent <UILabel> ().text = saves.Money.ToString ();

		GameObject LevelLabel = GameObject.Find ("LevelLabel");
		// Pads single-digit levels to two characters: level 7 shows as 07, level 12 as 12.
		if (saves.current_lvl < 10) {
			LevelLabel.GetComponent<UILabel>().text = "0" + saves.current_lvl.ToString();
		} else {
				LevelLabel.GetComponent<UILabel>().text = saves.current_lvl.ToString();
		}
	



		saves.TotalLevelsPlayed++;
		saves.save_on_android();


		if (GameObject.Find ("Trailer_1") != null) {
			HasTrailer = true;
		}


		SwitchCarMode (1);
	}

	

	/// <summary>
	/// Activates only the spot named parking_spot_&lt;level&gt;_&lt;TimesParked+1&gt;, e.g.
	/// parking_spot_3_1 on level 3 before any park; the tag search in Start returns only active
	/// objects, so spots inactive then are never in the array.
	/// </summary>
	public void ShowParkingSpot(){
		for(int i = 0; i < ParkingSpotArray.Length; i++){
			if(ParkingSpotArray[i].name == "parking_spot_"+saves.current_lvl+"_"+(TimesParked+1)){
				ParkingSpotArray[i].gameObject.SetActive(true);
			}
		}
	}
	public void HideParkingSpots(){
		// Deactivates every collected spot unless MakeSpotsVisible keeps them on; with no
		// GameSettings object nothing is hidden.
		if(GameSettings!=null&&GameSettings.GetComponent<GameSettings>().MakeSpotsVisible == false){
			for(int i = 0; i < ParkingSpotArray.Length; i++){
				ParkingSpotArray[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void AddLevelObjects(){
		// Hides all levels, then activates the one at index current_lvl, which must exist.
		Levels.HideAll();
		Levels.level[saves.current_lvl].SetActive(true);
	}
	
	void SetCarPosition (){
		TempCar.transform.position = GameObject.Find ("StartPos").transform.position;
		Vector3 RotateCarToStartPos = TempCar.transform.rotation.eulerAngles;
		// Only the yaw is taken from StartPos; the car keeps its own pitch and roll.
		RotateCarToStartPos.y = GameObject.Find ("StartPos").transform.rotation.eulerAngles.y;
		TempCar.transform.eulerAngles = RotateCarToStartPos;
	}
	
	/// <summary>
	/// Each branch shuts down the vehicle losing control before enabling the other; truck and
	/// trailer are touched only in transporter mode.
	/// </summary>
	public void SwitchCarMode(int num){
		CarMode = num;
		if(CarMode == 1){
			if(GameSettings.GetComponent<GameSettings>().GameMode_CarTransporter == true){//IS thisa Truck
				if(TempTruck == null){
					TempTruck = GameObject.Find ("Truck_1");
				}
				TempTruck.GetComponent<CarController>().enabled = false;
				TempTruck.GetComponent<CarUserControl>().enabled = false;
				TempTruck.GetComponent<CarAudio>().enabled = false;
				TempTruck.GetComponent<ParkingSpot>().enabled = false;
				TempTruck.transform.Find("LightsHolder").gameObject.SetActive (false);
				if(TempTruck.transform.Find("police_roof_sirene")!=null){
					int childCount = TempTruck.transform.Find("police_roof_sirene").transform.childCount;
					for(int i = 0; i<childCount; i++){
						TempTruck.transform.Find("police_roof_sirene").transform.GetChild(i).gameObject.SetActive (false);
					}
				}
				if(HasTrailer){
					// Freezing the trailer and making it kinematic holds it in place for loading;
					// its ramp, platform and body pieces are shown only in this mode.
					GameObject.Find("Trailer_1").GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
					GameObject.Find("Trailer_1").GetComponent<Rigidbody>().isKinematic = true;
					GameObject.Find("Trailer_1").transform.Find("LightsHolder").gameObject.SetActive (false);
					GameObject.Find("Trailer_1").transform.Find("CarTransporter").transform.Find ("Ramp").GetComponent<MeshRenderer>().enabled = true;
					GameObject.Find("Trailer_1").transform.Find("CarTransporter").transform.Find ("Ramp").transform.Find ("Platform").gameObject.SetActive (true);
					GameObject.Find("Trailer_1").transform.Find("CarTransporter").transform.Find ("Ramp").transform.Find ("TrailerBody").gameObject.SetActive (true);
					
				}
				TempTruck.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
				TempTruck.GetComponent<Rigidbody>().isKinematic = true;
			}
			
			// Re-found by name because in mode 2 TempCar held the truck.
			TempCar = GameObject.Find ("Car_"+saves.SelectedCar+"(Clone)");
			TempCar.GetComponent<CarUserControl>().TempLight = GameObject.Find ("FlareSetup");
			// The camera follows at distance 7 for the car and 25 for the truck.
			this.transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 7;
			this.transform.Find ("Car Camera Rig1").GetComponent<AutoCam>().SetTarget(TempCar.transform);
			
			// The car is detached from the trailer and its Rigidbody, kinematic while towed,
			// simulates again.
			TempCarMCS.transform.parent = null;
			if(TempCarMCS.GetComponent<Rigidbody>()==null){
				TempCarMCS.AddComponent<Rigidbody>();
			}
			TempCarMCS.GetComponent<Rigidbody>().isKinematic = false;
			//Enable Components That turned off
			TempCar.transform.Find("LightsHolder").gameObject.SetActive (true);
			if(TempCar.transform.Find("police_roof_sirene")!=null){
				int childCount = TempCar.transform.Find("police_roof_sirene").transform.childCount;
				for(int i = 0; i<childCount; i++){
					TempCar.transform.Find("police_roof_sirene").transform.GetChild(i).gameObject.SetActive (true);
				}
			}
			TempCar.GetComponent<CarController>().enabled = true;
			TempCar.GetComponent<CarUserControl>().enabled = true;
			TempCar.GetComponent<CarAudio>().enabled = true;
			TempCar.GetComponent<ParkingSpot>().enabled = true;
		}else if(CarMode == 2 && GameSettings.GetComponent<GameSettings>().GameMode_CarTransporter == true){
			// The car's components are disabled before TempCar is reassigned, since afterwards
			// TempCar refers to the truck.
			TempCar.GetComponent<CarController>().enabled = false;
			TempCar.GetComponent<CarUserControl>().enabled = false;
			TempCar.GetComponent<CarAudio>().enabled = false;
			TempCar.GetComponent<ParkingSpot>().enabled = false;
			TempCar.transform.Find("LightsHolder").gameObject.SetActive (false);
			if(TempCar.transform.Find("police_roof_sirene")!=null){
				int childCount = TempCar.transform.Find("police_roof_sirene").transform.childCount;
				for(int i = 0; i<childCount; i++){
					TempCar.transform.Find("police_roof_sirene").transform.GetChild(i).gameObject.SetActive (false);
				}
			}
			
			TempCar = TempTruck;
			TempCar.GetComponent<CarUserControl>().TempLight = GameObject.Find ("FlareSetup");
			this.transform.Find ("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25;
			this.transform.Find ("Car Camera Rig1").GetComponent<AutoCam>().SetTarget(TempTruck.transform);
			
			// While towing, the car rides as a child of the trailer with a kinematic Rigidbody, so it
			// moves with the trailer instead of simulating on its own, and keeps its settings.
			TempCarMCS.transform.parent = GameObject.Find("Trailer_1").transform;
			TempCarMCS.GetComponent<Rigidbody>().isKinematic = true;
			
			TempTruck.GetComponent<CarController>().enabled = true;
			TempTruck.GetComponent<CarUserControl>().enabled = true;
			TempTruck.GetComponent<CarAudio>().enabled = true;
			TempTruck.GetComponent<ParkingSpot>().enabled = true;
			TempTruck.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			TempTruck.transform.Find("LightsHolder").gameObject.SetActive (true);
			if(TempTruck.transform.Find("police_roof_sirene")!=null){
				int childCount = TempTruck.transform.Find("police_roof_sirene").transform.childCount;
				for(int i = 0; i<childCount; i++){
					TempTruck.transform.Find("police_roof_sirene").transform.GetChild(i).gameObject.SetActive (true);
				}
			}
			// The trailer's HingeJoint is added on the first switch to mode 2 and reused after.
			AttachTrailer();
			if(HasTrailer){
				GameObject.Find("Trailer_1").GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				GameObject.Find("Trailer_1").GetComponent<Rigidbody>().isKinematic = false;
				GameObject.Find("Trailer_1").transform.Find("LightsHolder").gameObject.SetActive (true);
				GameObject.Find("Trailer_1").transform.Find("CarTransporter").transform.Find ("Ramp").GetComponent<MeshRenderer>().enabled = false;
				GameObject.Find("Trailer_1").transform.Find("CarTransporter").transform.Find ("Ramp").transform.Find ("Platform").gameObject.SetActive (false);
				GameObject.Find("Trailer_1").transform.Find("CarTransporter").transform.Find ("Ramp").transform.Find ("TrailerBody").gameObject.SetActive (false);
				
			}
			TempTruck.GetComponent<Rigidbody>().isKinematic = false;
		}
	}
	
	/// <summary>
	/// Adds a HingeJoint to Trailer_1 if it has none and connects it to the truck around the
	/// vertical axis with a light spring and limits; repeated calls reuse the joint and overwrite
	/// its settings.
	/// </summary>
	public void AttachTrailer(){
		if(TempTruck == null){
			TempTruck = GameObject.Find ("Truck_1");
		}
		if (GameObject.Find ("Trailer_1") != null) {
			HasTrailer = true;
		}
		
		
		if(HasTrailer){
			//General Spring System using among all hinge point
			JointSpring jointspring;
			jointspring = new JointSpring();
			jointspring.spring = 1;
			jointspring.damper = 1;
			//General Limits System using among all hinge point
			JointLimits jointlimits;
			jointlimits = new JointLimits();
			// The trailer can swing at most 90 degrees to either side of the truck.
			jointlimits.min = -90; jointlimits.max = 90;
			
			if(GameObject.Find("Trailer_1").GetComponent<HingeJoint>()==null){
				GameObject.Find("Trailer_1").AddComponent<HingeJoint>();
			}
			
			GameObject.Find("Trailer_1").GetComponent<HingeJoint>().connectedBody = TempTruck.rigidbody;
			GameObject.Find("Trailer_1").GetComponent<HingeJoint>().axis = new Vector3(0,1,0);
			
			GameObject.Find("Trailer_1").GetComponent<HingeJoint>().useSpring = true;
			GameObject.Find("Trailer_1").GetComponent<HingeJoint>().spring = jointspring;
			
			GameObject.Find("Trailer_1").GetComponent<HingeJoint>().useLimits = true;
			GameObject.Find("Trailer_1").GetComponent<HingeJoint>().limits = jointlimits;
		}
	}
	/// <summary>
	/// Computes the main camera's frustum once, then checks one waypoint per frame, collecting
	/// those near the driven vehicle that the camera cannot see; with 300 waypoints a pass spans
	/// about 300 frames.
	/// </summary>
	IEnumerator CheckTraffic() {
		List<GameObject> InRangeList = new List<GameObject>();
		planes = GeometryUtility.CalculateFrustumPlanes(GameObject.Find ("Main Camera").GetComponent<Camera>());
		yield return null;
		foreach (GameObject wp in WaypointList) {
			Vector3 diff = wp.transform.position - TempCar.transform.position;
			float curDistance = diff.sqrMagnitude;
			// Squared distance avoids a square root: 15000 corresponds to about 122.5 units.
			if (curDistance < 15000f) {
				// TestPlanesAABB returns false when the renderer bounds lie outside the frustum,
				// so only off-screen waypoints are added; each waypoint needs a renderer.
				if (!GeometryUtility.TestPlanesAABB(planes, wp.renderer.bounds)) {
					InRangeList.Add (wp);
				}
			}
			yield return null;
		}
		
	}
	
}
