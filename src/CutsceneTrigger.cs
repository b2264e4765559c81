/*
 * When a collider whose name contains Player enters, asks the cutscene manager to play the chosen
 * cutscene, and can then disable this trigger.
 */
using UnityEngine;

public class CutsceneTrigger : MonoBehaviour
{
	public Cutscene CutsceneToPlay;
	public bool DisableCollider;

	private void OnTriggerEnter( Collider kCollider )
	{
		if( !kCollider.gameObject.name.Contains("Player") )
			return;
		
		CutscenesManager.Instance.SendMessage("OnPlayCutscene", CutsceneToPlay);
		
		if( DisableCollider )
			collider.enabled = false;
	}
}
