using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Rotates this transform about its forward axis by dragging around its screen position, composed
/// onto the rotation captured in Start or at the end of the previous drag.
/// </summary>
public class TestGizmo : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
	
	private Quaternion originalRotation;
	private float startAngle, angle;
	private Vector2 pos;
	
	public void Start(){
		originalRotation = transform.rotation;
	}

	public void OnBeginDrag(PointerEventData ped){
		InputIsDown(ped);
	}

	public void OnDrag( PointerEventData ped ){
		InputIsHeld(ped);
	}

	public void OnEndDrag(PointerEventData ped){
		originalRotation = transform.rotation;
		angle = 0f;
		startAngle = 0f;
	}

	public void InputIsDown(PointerEventData ped){
		pos = transform.position;
		Vector2 inputPos = ped.position - pos;
		// OnEndDrag keeps the last drag's rotation in originalRotation and resets the angle to zero,
		// so a new drag continues from where the last one ended instead of snapping.
		startAngle = Mathf.Atan2( inputPos.y, inputPos.x ) - ( angle * Mathf.Deg2Rad );
	}

	public void InputIsHeld(PointerEventData ped){
		Vector2 inputPos = ped.position - pos;
		angle = ( Mathf.Atan2( inputPos.y, inputPos.x ) - startAngle ) * Mathf.Rad2Deg;
		// Only the z Euler angle is kept, so the rotation stays in the screen plane.
		Quaternion rotation = Quaternion.AngleAxis(angle - startAngle, transform.forward);
		rotation.y = 0;
		rotation.eulerAngles = new Vector3(0, 0, rotation.eulerAngles.z);
		transform.rotation = originalRotation * rotation;
	}

}
