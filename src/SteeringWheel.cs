/*
 * Rotates this object about the z axis to the angle in degrees, which TapControl and WheelDragZone
 * write.
 */
using UnityEngine;
 
 /** Used to simulate a steering wheel
 */
public class SteeringWheel: MonoBehaviour {
	public float initialWheelRotation;
	public float currentWheelRotation;
 
	public Vector2 initialPointer;
	public Vector2 currentPointer;
 
	public float degrees = 0.0f;
 
	public bool startDrag;
	public bool stopDrag;
	
	void Start() {
		Vector3 wheelPosition = this.transform.position;
		// Reference direction points straight up from the wheel; WheelDragZone replaces it with
		// Vector2.up when a drag begins.
		initialPointer = new Vector2(wheelPosition.x, wheelPosition.y) + Vector2.up;
	}
 
	void Update() {
		this.transform.rotation = Quaternion.AngleAxis(degrees, Vector3.forward);
	}
	
	private void OnDrawGizmos() {
	}
	
	public void ResetSteeringWheel() {
		degrees = 0;
	}
}
