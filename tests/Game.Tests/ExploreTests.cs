using System;
using UnityEngine;
using Xunit;

public class ExploreTests
{
	[Fact]
	public void Explore()
	{
		BattleScene s = BattleScene.Place(0);
		s.Intro.hasBoosters = true;
		s.StartFight();
		string a = Device.Look() + "\n";
		a += Device.Run("tap FightBoostPopup Signal_OnBtContinueRelease") + "\n";
		a += Device.Run("wait 2") + "\n" + s.Gameplay + "\n";
		a += s.Log.ToString().Substring(Math.Max(0, s.Log.ToString().Length - 3000));
		throw new Exception(a + s.Exceptions());
	}
}
