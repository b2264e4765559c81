using System;
using UnityEngine;
using Xunit;

public class ExploreTests
{
	[Fact]
	public void Explore()
	{
		BattleScene s = BattleScene.Place(0);
		s.BeastChar.startHp = 15;
		s.StartFight();
		string a = Device.Run("tap IngamePage SwordButton") + "\n";
		a += "dead " + s.BeastChar.IsDead + " " + s.Gameplay + " incut " + CutscenesManager.Instance.InCutscene() + "\n";
		a += Device.Run("wait 2") + "\n";
		a += "dead " + s.BeastChar.IsDead + " " + s.Gameplay + " incut " + CutscenesManager.Instance.InCutscene() + " battlego " + GameManager.Instance.currentBattleGO + "\n";
		a += "reward in stack " + UIManager.Instance.IsPopupInStack("RewardPage") + "\n";
		a += Device.Run("tap QuestMenu btClose") + "\n";
		a += Device.Run("wait 1") + "\n";
		a += "reward in stack " + UIManager.Instance.IsPopupInStack("RewardPage") + "\n";
		throw new Exception(a + s.Exceptions());
	}
}
