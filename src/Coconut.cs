/*
 * Coconut collectable: sets its effect offsets in Start, and on each tap counts toward an
 * achievement, heals the player by a configured random amount and adds experience.
 */
using System;
using UnityEngine;

public class Coconut : Collectable
{
    void Start()
    {
        base.Start();

		particlesRotation			= new Vector3(-90.0f, 0.0f, 0.0f);
		distanceEffectPosition		= new Vector3(0.0f, -0.02484497f, 0.0f);
		distanceEffectRotation		= new Vector3(0.0f, 0.0f, 0.0f);
    }

    void OnCollect()
    {
		AchievementsManager.Instance.AddStep("TapCoconuts", 1);

		int iMin = (int)BeastQuestDataLoader.Instance.GetConfigValue("Coconut_Heal_Min");
		int iMax = (int)BeastQuestDataLoader.Instance.GetConfigValue("Coconut_Heal_Max");
		WorldGame.Instance.Player.Character.SendMessage("OnHeal",UnityEngine.Random.Range(iMin, iMax + 1));
		
		// Gives 3 or 4 base exp; the heal above includes iMax because of the +1.
		int iExp = GameData.CalculateExp(UnityEngine.Random.Range(3, 5));
		GameData.AddExp(iExp);
    }
}
