/*
 * When a collider whose name contains "Player" enters, tells the parent's OnGateEntered whether
 * this trigger's name contains "Inside".
 */
using UnityEngine;

public class HabitatGateTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider other) 
	{       
        bool isPlayer = other.name.Contains("Player");
		
        if(!isPlayer) 
			return; 
			
		transform.parent.SendMessage("OnGateEntered", transform.name.Contains("Inside") );
	}
	
	void OnTriggerExit(Collider other) 
	{       
        bool isPlayer = other.name.Contains("Player");
		
        if(!isPlayer)
			return; 
	}
}
