/*
 * Collectable herb that sets fixed offsets for its particle and distance effects and, when
 * collected, heals the player by a configured amount and grants a small experience gain.
 */
using UnityEngine;

public class ArcticHerb : Collectable {

	// Use this for initialization
	void Start () {
		
		
		base.Start ();

		particlesRotation = new Vector3 (-90, 0f, 0f);
		particlesPosition = new Vector3 (0f, -0.496f, 0f);

		distanceEffectPosition = new Vector3 (-0.01200788f, -0.3219281f, -0.0290409f);
		distanceEffectRotation = new Vector3 (0.0f, 0f, 0f);
	}
	
	void OnCollect () {

		int iHealAmount = (int)(BeastQuestDataLoader.Instance.GetConfigValue ("Arctic_Herb_Heal_Min"));
		int iHealAmount2 = (int)(BeastQuestDataLoader.Instance.GetConfigValue ("Arctic_Herb_Heal_Max"));
		
		// Random.Range's int max is exclusive, so the +1 makes the heal run from Min to Max
		// inclusive.
		WorldGame.Instance.Player.Character.SendMessage ("OnHeal", UnityEngine.Random.Range (iHealAmount, iHealAmount2 + 1));
		
		int iExp = GameData.CalculateExp(Random.Range(2, 4));
		GameData.AddExp(iExp);
		
	}
}
