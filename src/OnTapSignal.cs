/*
 * Invokes the OnTap signal when the player taps this object within PlayerDistance of the player
 * character. The tap must be a fresh left press while unpaused, and a raycast against Mask must
 * hit this object.
 */
using UnityEngine;

using SBS.Core;

public class OnTapSignal : MonoBehaviour {
	public float PlayerDistance;
	public LayerMask Mask;
		
	public Signal OnTap;
	
	void Update() {
		
		if (OnTap == null) {
			return;
		}
		
		if(WorldGame.Instance == null) {
			return;
		}
		
		if(WorldGame.Instance.Player.enabled == false) {
			return;
		}
		
		// Distance is always measured from the Player object, whoever is controlled.
		float distSqr = (transform.position - WorldGame.Instance.Player.transform.position).sqrMagnitude;
		if(distSqr > PlayerDistance*PlayerDistance) {
			return;
		}
		
		if(Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
		{
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit, Collectable.COLLECT_DISTANCE * 2, Mask)) {
				
				GameObject hitObj = hit.collider.gameObject;
				
				if (hit.collider.gameObject == gameObject) {
					OnTap.Invoke();
				}
			}
		}
	}
}
