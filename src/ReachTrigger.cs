/*
 * Fires when the player-controlled character enters: sends OnReach, invokes the signal, notifies
 * Reach and Explore, then deactivates unless DontDeactivate.
 */
using UnityEngine;

using SBS.Core;

public class ReachTrigger : MonoBehaviour {
	
	public Signal OnReach;
	public bool DontDeactivate;
	
	void OnTriggerEnter(Collider kCollider) {
		
		// The collider must be named with Player, or with Elenna while she is controlled.
		if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer() 
		    && !kCollider.name.Contains("Player")) {
			return;
		}
		else if(WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.name.Contains("Elenna")) {
		    return;
		}
		
		gameObject.SendMessage("OnReach", name, SendMessageOptions.DontRequireReceiver);
		
		if (OnReach != null) {
			OnReach.Invoke();
		}
		
		QuestManager.Instance.Notify("Reach", gameObject);
        QuestManager.Instance.Notify("Explore", gameObject);

        if (!DontDeactivate) {
            gameObject.SetActive(false);
        }
	}
}
