using UnityEngine;

public class HabitatTrigger : MonoBehaviour {

	public bool isSubTrigger;
	
	void OnTriggerEnter(Collider other) 
	{       
        bool isPlayer = other.name.Contains("Player");
		
        if(!isPlayer)
			return; 
		
		//Notify the parent habitat there was a trigger enter
		transform.parent.SendMessage("OnNotifyTriggerEnter");
	}
	
	void OnTriggerExit(Collider other) 
	{       
        bool isPlayer = other.name.Contains("Player");
		
        if(!isPlayer)
			return; 
		
		//Notify the parent habitat there was a trigger exit
		transform.parent.SendMessage("OnNotifyTriggerExit", isSubTrigger );
	}
}
