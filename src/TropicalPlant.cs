/*
 * Tropical plant collectable: it sets its effect offsets in Start, and on each tap heals the
 * player by a configured amount and adds experience.
 */
using UnityEngine;

public class TropicalPlant : Collectable
{
	#region Unity Functions

	 void Start()
	 {
		base.Start();

		
		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);
		
		distanceEffectPosition		= new Vector3(0.0f, 0.026f, 0.0f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
	 }
	
	void OnCollect()
	{
		int iMin = (int)BeastQuestDataLoader.Instance.GetConfigValue("Tropical_Plant_Heal_Min");
		int iMax = (int)BeastQuestDataLoader.Instance.GetConfigValue("Tropical_Plant_Heal_Max");
		// The +1 makes the configured maximum heal reachable.
		WorldGame.Instance.Player.Character.SendMessage("OnHeal", UnityEngine.Random.Range(iMin, iMax + 1));
		
		// Gives 15, 16 or 17 base exp before CalculateExp.
		int iExp = GameData.CalculateExp(UnityEngine.Random.Range(15, 18));
		GameData.AddExp(iExp);
	}
	
	#endregion
}
