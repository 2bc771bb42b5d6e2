using UnityEngine;
using UnityEngine.EventSystems;
 
 // This is used to track touch inputs, and update the player's tract
public class WheelDragZone: MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public SteeringWheel steeringWheel;
	
	public void OnBeginDrag(PointerEventData eventData) {
		// Regardless of where the player set the initial pointer to, set it in front of the car
		steeringWheel.initialPointer = Vector2.up;
	}
 
	public void OnDrag(PointerEventData eventData) {
		// eventData.position is in screen pixels, so this offset only makes sense when the wheel's
		// position is in the same pixel space.
		steeringWheel.currentPointer = eventData.position - new Vector2(steeringWheel.transform.position.x, steeringWheel.transform.position.y);
		
		// Vector2.Angle is unsigned (0..180). A pointer right of the reference gives a negative
		// angle.
		float multiplier = steeringWheel.currentPointer.x > steeringWheel.initialPointer.x ? -1 : 1;
		steeringWheel.degrees = Vector2.Angle(steeringWheel.initialPointer, steeringWheel.currentPointer) * multiplier;
	}
	 
	 public void OnEndDrag(PointerEventData eventData) {
	 }
}
