/*
 * Crystal weed collectable: it places its effects in Start, and on each tap heals the player using
 * the arctic herb config values and adds experience.
 */
using UnityEngine;

public class CrystalWeed : Collectable
{
	#region Unity Functions

     void Start()
     {
        base.Start();

		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);
		particlesPosition			= new Vector3(0.0f, -0.496f, 0.0f);

		distanceEffectPosition		= new Vector3(-0.01200788f, -0.3219281f, -0.0290409f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
     }

	void OnCollect()
	{
		int iMin = (int)BeastQuestDataLoader.Instance.GetConfigValue("Arctic_Herb_Heal_Min");
		int iMax = (int)BeastQuestDataLoader.Instance.GetConfigValue("Arctic_Herb_Heal_Max");
		// The exclusive upper bound is twice the maximum: with min 10 and max 20 the heal is 10 to
		// 39.
		WorldGame.Instance.Player.Character.SendMessage("OnHeal",UnityEngine.Random.Range(iMin, iMax * 2));
		
		// Range(5, 6) always yields 5 base exp.
		int iExp = GameData.CalculateExp(UnityEngine.Random.Range(5, 6));
		GameData.AddExp(iExp);
	}

	#endregion
}
