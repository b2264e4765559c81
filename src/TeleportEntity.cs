/*
 * Each time this object is enabled, it waits until Teleporter and QuestManager exist and
 * QuestManager is enabled. It then saves TP_Name as the last gate and teleports instantly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportEntity : MonoBehaviour
{
	public string TP_Name;
	
	private void OnEnable()
	{
		StartCoroutine(TryToTeleport());	
	}
	
	IEnumerator TryToTeleport()
	{
		// These checks poll once per frame, in order, so the teleport cannot run before the quest
		// system is active.
		while(Teleporter.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		
		while(QuestManager.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		
		while(QuestManager.Instance.enabled == false)
		{
			yield return new WaitForEndOfFrame();
		}

		Debug.LogWarning("teleport with TeleportEntity" + TP_Name);
		GameData.LastGateName = TP_Name;
		DataManager.SavePlayerData();
		// Zero fade and black times make the move happen without any screen fade.
		Teleporter.Instance.Teleport(TP_Name, 0.0f, 0.0f, 0.0f);
	}
}
