/*
 * A trigger volume that teleports any collider whose name contains "Player" to TP_Name. It uses
 * configurable fades, can switch itself off, and can save the destination as the last gate.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class TeleportTrigger : MonoBehaviour
{
	public string TP_Name;
	public bool Deactivate = false;
	public bool SaveTP = false;
	
	public float FadeInTime = 0.0f;
	public float FadeOutTime = 0.0f;
	public float StayBlackTime = 0.0f;
	
	
	private void OnTriggerEnter(Collider kCollider)
	{
		// Matching is by substring of the collider's name, not by tag or component.
		if(!kCollider.name.Contains("Player"))
		{
			return;
		}
		
		Teleporter.Instance.Teleport(TP_Name, FadeInTime, FadeOutTime, StayBlackTime);
		// With Deactivate true the trigger turns itself off after firing, so it works only once
		// until it is re-enabled.
		gameObject.SetActive(!Deactivate);
		
		if (SaveTP)
		{
			GameData.LastGateName = TP_Name;
			DataManager.SavePlayerData();
		}
	}
}
