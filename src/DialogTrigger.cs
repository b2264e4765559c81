/*
 * Shows a dialog when the right collider enters this trigger. It then destroys the trigger or sets
 * whether it stays active.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour {

	public Dialog DialogToShow;
	public bool Deactivate;
	public bool DestroyAfter;

	void OnTriggerEnter(Collider kCollider){

		// Which name is accepted depends on ElennaNPC: one containing "Player" while she is not
		// player-controlled, one containing "Elenna" while she is.
		if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.name.Contains("Player"))
		{
			return;
		}

		if (WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.name.Contains("Elenna"))
		{
			return;
		}

        DialogsManager.Instance.ShowDialog(DialogToShow, null);
		if (DestroyAfter){
			Destroy(gameObject);
		} else{
			// When Deactivate is false the trigger stays active and can fire again.
			gameObject.SetActive(!Deactivate);
		}
		
	}
}
