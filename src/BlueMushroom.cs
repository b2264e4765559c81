/*
 * Blue mushroom collectable: on every accepted tap, Collectable.Collect reaches OnCollect by
 * SendMessage, which heals the player and adds experience.
 */
using UnityEngine;

public class BlueMushroom : Collectable
{
	#region Unity Functions

	void Start()
	{
		base.Start();
	}

	void OnCollect()
	{
		int iMin = (int)BeastQuestDataLoader.Instance.GetConfigValue("Blue_Mushroom_Heal_Min");
		int iMax = (int)BeastQuestDataLoader.Instance.GetConfigValue("Blue_Mushroom_Heal_Max");
		// Integer Random.Range excludes its maximum, so the +1 makes the configured maximum
		// reachable.
		WorldGame.Instance.Player.Character.SendMessage("OnHeal", UnityEngine.Random.Range(iMin, iMax + 1));

		// Gives 10, 11 or 12 base exp before CalculateExp.
		int iExp = GameData.CalculateExp(UnityEngine.Random.Range(10, 13));
		GameData.AddExp(iExp);
	}

	#endregion
}
