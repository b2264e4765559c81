/*
 * Sends a named message when the player taps this object while the controlled character is within
 * PlayerDistance. Start defaults the receiver to this object and the message to OnTap. Update
 * checks interaction, distance, a fresh press and an unpaused clock, then raycasts against Mask
 * and requires the hit to be this object.
 */
using UnityEngine;

public class OnTapEvent : MonoBehaviour {
	public float PlayerDistance;
	public LayerMask Mask;
	
	public GameObject Caller;
	public string Function;
	
	void Start() {
		
		// If either is unset both are replaced, so a Function set without a Caller is overwritten.
		if (Caller == null || string.IsNullOrEmpty(Function)) {
			Caller = gameObject;
			Function = "OnTap";
		}
	}
	
	void Update() {
		
		if((WorldGame.Instance == null) ||
			!WorldGame.CanInteractWithWorld()) {
			return;
		}
		
		Transform bestTr = WorldGame.Instance.Player.transform;
		// When the player controls Elenna, distance is measured from her.
		if(WorldGame.Instance.ElennaNPC.IsControlledByPlayer()) {
			bestTr = WorldGame.Instance.ElennaNPC.transform;
		}
		
		float distSqr = (transform.position - bestTr.position).sqrMagnitude;
		if(distSqr > PlayerDistance*PlayerDistance) {
			return;
		}
		
		if(Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			// The ray length is twice COLLECT_DISTANCE, separate from PlayerDistance.
			if (Physics.Raycast(ray, out hit, Collectable.COLLECT_DISTANCE * 2, Mask)) {
				
				GameObject hitObj = hit.collider.gameObject;
				
				if (hitObj != null && hitObj == gameObject) {
					Caller.SendMessage(Function, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
