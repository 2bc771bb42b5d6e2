/*
 * Turns the steering wheel while the pointer is held, at 65 degrees per second, toward the screen
 * half being pressed.
 */
using UnityEngine;
 
public class TapControl: MonoBehaviour{
	public SteeringWheel steeringWheel;
	private float _tapRotateSpeed = 65f;
 
	void Update () {
		if(Input.GetMouseButton(0)){
			// The right half of the screen adds degrees and the left half subtracts them.
			float factor = Camera.main.ScreenToViewportPoint(Input.mousePosition).x > 0.5f ? 1 : -1;
			steeringWheel.degrees += factor * Time.deltaTime * _tapRotateSpeed;
			// The angle wraps past ±180, so 181 becomes -180.
			if(steeringWheel.degrees > 180){
				steeringWheel.degrees = -180;
			}
			if(steeringWheel.degrees < -180){
				steeringWheel.degrees = 180;
			}
		}
	}
}
