/*
 * Forwards a trigger entry by any collider whose name contains "Player" to the parent's
 * OnBattleTriggered, unless the player character is dead.
 */
using UnityEngine;

public class BattleTrigger : MonoBehaviour
{
	public GameObject	triggerGO;

	void ActivateBattle()
	{
		// send it to father
		gameObject.transform.parent.SendMessage("OnBattleTriggered", SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerEnter(Collider other)
	{
		if(!other.name.Contains("Player"))
		{
			return;
		}

		if(WorldGame.Instance.Player.Character.IsDead)
		{
			return;
		}

		ActivateBattle();
	}
}
