/*
 * Turns drags on a UI widget into a steering value. Each frame the pointer position Tend is read
 * from HUD_CameraScript on UI Root; while pressed, changes in its angle around the widget's screen
 * center add up in wheelAngle, clamped to ±wheelAngleMax, which rotates the widget. When released,
 * Update turns the wheel back to zero at speedRotateBack degrees per second.
 */
using UnityEngine;

public class NGUI_Steering : MonoBehaviour {

		public new Camera camera;

		/// <summary>
		/// Equals -wheelAngle/wheelAngleMax, in -1..1; wheelAngle 250 with the default max of 500
		/// gives -0.5.
		/// </summary>
		public float wheelAngleScaledToOne;

		UIWidget uiWidget;
		Vector3 wheelCenter;
		
		float wheelAngle = 0;
		float wheelOldAngle = 0;
		bool isReset = false;
		Vector3 Tend;
		GameObject HUD;
		
		public float wheelAngleMax = 500;
		public float speedRotateBack = 1000;

		// Use this for initialization
		void Start () {
			HUD = GameObject.Find("UI Root");
			uiWidget = GetComponent<UIWidget>();
			// Computed once at Start; later moves of the widget are not reflected.
			wheelCenter = camera.WorldToScreenPoint(uiWidget.worldCenter);
			log("Widget Center: " + wheelCenter.ToString());
		}
		
		// Update is called once per frame
		void Update () {
			Tend = HUD.GetComponent<HUD_CameraScript>().Tend;
			if(!isPressed && !isReset){
				resetWheel();
			}
		}

		bool isPressed;
		
		public bool Pressing = false;
	
		void OnPress(bool isPressed){
			this.isPressed = isPressed;
			wheelOldAngle = Vector2.Angle(Vector2.up, new Vector2(Tend.x - wheelCenter.x, Tend.y - wheelCenter.y));
			isReset = false;
		}
		
		void OnDrag(Vector2 delta){
			if(isPressed){
				doSteeringCalculations();
				doSteeringWidgetRotation();
			}
		}
		
		void doSteeringCalculations(){
			float wheelNewAngle = Vector2.Angle(Vector2.up, new Vector2(Tend.x - wheelCenter.x, Tend.y - wheelCenter.y));
			
			// Within 10 pixels of the center the angle is unstable, so nothing is added there;
			// Vector2.Angle is unsigned, so the pointer's side of the center sets the sign.
			if(Vector2.Distance(new Vector2(Tend.x, Tend.y),new Vector2(wheelCenter.x, wheelCenter.y)) > 10){
				if (Tend.x > wheelCenter.x) {
					wheelAngle -= (wheelNewAngle - wheelOldAngle);
				}else{
					wheelAngle += (wheelNewAngle - wheelOldAngle);
				}
			}
			
			
			if (wheelAngle > wheelAngleMax) {
				wheelAngle = wheelAngleMax;
			} else if (wheelAngle < -wheelAngleMax) {
				wheelAngle = -wheelAngleMax;
			}
			wheelOldAngle = wheelNewAngle;
			
			log("Wheel Angle: " + wheelAngle);	
		}
		
		void doSteeringWidgetRotation(){
			transform.rotation = Quaternion.Euler(0, 0, wheelAngle);
			if(wheelAngle != 0){
				wheelAngleScaledToOne = (-1 * wheelAngle)/wheelAngleMax;
			}else{
				wheelAngleScaledToOne = 0;
			}
			log("Wheel Angle Scale To One: " + wheelAngleScaledToOne);
		}
		
		void resetWheel(){
			if(!Mathf.Approximately(0, wheelAngle)){
				log("Resetting wheel angle: "+wheelAngle);
				doSteeringWidgetRotation();
				// At 60 frames per second this is about 16.7 degrees a frame, so a full 500-degree
				// turn unwinds in half a second.
				float rotateBackAmount = speedRotateBack*Time.deltaTime;
				if(Mathf.Abs(rotateBackAmount) > Mathf.Abs(wheelAngle)){
					wheelAngle = 0;
				}else if(wheelAngle > 0){
					wheelAngle -= rotateBackAmount;
				}else{
					wheelAngle += rotateBackAmount;
				}
			}else{
				wheelAngle = 0;
				wheelAngleScaledToOne = 0;
				doSteeringWidgetRotation();
				isReset = true;
			}
		}	

		public void reset(){
			wheelAngleScaledToOne = 0;
			wheelAngle = 0;
			wheelOldAngle = 0;
			isReset = false;
			isPressed = false;
		}
		
		void log(string info){

		}
					
}
