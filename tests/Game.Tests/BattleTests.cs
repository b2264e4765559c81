using System;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static void Clean(BattleScene s)
	{
		Assert.Equal("", s.Exceptions());
	}

	[Theory]
	[InlineData(false, true, GameplaysManager.GameplayTypes.Fight)]
	[InlineData(true, true, GameplaysManager.GameplayTypes.Fight)]
	[InlineData(true, false, GameplaysManager.GameplayTypes.Cutscene)]
	public void TheTriggerStartsTheBattleWithItsIntroCutscene(bool skip, bool canSkip, GameplaysManager.GameplayTypes after)
	{
		BattleScene s = BattleScene.Place(0);
		s.Intro.canSkip = canSkip;
		s.Enter();
		Assert.Equal(GameplaysManager.GameplayTypes.Cutscene, s.Gameplay);
		Assert.Equal("IngamePage", Device.ActivePageName());
		Assert.False(s.Trigger.activeSelf);
		if (skip)
		{
			GameManager.Instance.SendMessage("OnSkipCutscene");
		}
		else
		{
			Scene.Run(s.Intro.duration + 0.1f);
		}
		Scene.Run(0.1f);
		Assert.Equal(after, s.Gameplay);
		Clean(s);
	}

	[Fact]
	public void ACutsceneWithBoostersOpensTheBoostPopupAndContinueStartsTheFight()
	{
		BattleScene s = BattleScene.Place(0);
		s.Intro.hasBoosters = true;
		s.StartFight();
		Assert.True(UIManager.Instance.IsPopupInStack("FightBoostPopup"));
		Assert.Equal(GameplaysManager.GameplayTypes.Cutscene, s.Gameplay);
		Device.Run("tap FightBoostPopup Signal_OnBtContinueRelease");
		Assert.False(UIManager.Instance.IsPopupInStack("FightBoostPopup"));
		Assert.Equal(GameplaysManager.GameplayTypes.Fight, s.Gameplay);
		Clean(s);
	}

	[Theory]
	[InlineData(0f, 15)]
	[InlineData(0.5f, 30)]
	[InlineData(1.5f, 131)]
	public void TheSwordHitsTheBeastByItsChargeAndTheEnemyBarFollows(float hold, int damage)
	{
		BattleScene s = BattleScene.Place(0);
		s.Data.slices[0].moveSequences = null;
		s.StartFight();
		Device.Run("hold IngamePage SwordButton " + hold);
		Assert.Equal(200 - damage, s.BeastChar.Hp);
		Assert.Equal(-1, s.PlayerChar.PowerChargeLevel);
		Clean(s);
	}

	[Theory]
	[InlineData("", 30, 90)]
	[InlineData("S", 26, 100)]
	[InlineData("A", 30, 100)]
	[InlineData("D", 30, 90)]
	public void TheBeastsBlowIsTakenBlockedOrEvaded(string key, int shield, int hp)
	{
		BattleScene s = BattleScene.Place(0);
		s.StartFight();
		if (key == "")
		{
			Scene.Run(3.5f);
		}
		else
		{
			Device.Run("key " + key + " 3.5");
		}
		Assert.Equal(shield, s.PlayerChar.ShieldEnergy);
		Assert.Equal(hp, s.PlayerChar.Hp);
		Assert.Contains("\"" + hp + "/100\"", Device.Look());
		Clean(s);
	}

	[Fact]
	public void TheBeastsDeathWinsTheBattleAndTheRewardPays()
	{
		BattleScene s = BattleScene.Place(0);
		s.BeastChar.startHp = 15;
		s.AfterReward.duration = 5f;
		s.StartFight();
		Device.Run("tap IngamePage SwordButton");
		Assert.True(s.BeastChar.IsDead);
		Assert.Equal(100, GameplaysManager.Instance.SuccessBattleXP);
		Scene.Run(s.Final.duration + 1f);
		Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, s.Gameplay);
		// the quest menu the world opens comes first; the reward page waits behind it
		Device.Run("tap QuestMenu btClose");
		Assert.Contains("[RewardPage] \"Reward\" \"50\" \"100\"", Device.Look());
		Device.Run("tap RewardPage btCollect");
		Assert.Equal(50, GameData.Gold);
		Assert.True(CutscenesManager.Instance.InCutscene());
		Clean(s);
	}

	[Fact]
	public void DeathTakesGoldAndTheSaveMePopupRevivesForGems()
	{
		BattleScene s = BattleScene.Place(0);
		GameData.AddGold(1000, true, true);
		GameData.AddGems(20, true);
		s.StartFight();
		int gold = GameData.Gold;
		s.PlayerChar.OnHealthDamage(100);
		Scene.Run(1.5f);
		// 10 % in the game's float arithmetic: 1000 * 0.099999994
		Assert.Equal(901, GameData.Gold);
		Assert.True(UIManager.Instance.IsPopupInStack("SaveMePopup"));
		Device.Run("tap SaveMePopup ContinueGame");
		Assert.Equal(gold, GameData.Gold);
		Assert.Equal(12, GameData.Gems);
		Assert.False(s.PlayerChar.IsDead);
		Clean(s);
	}
}
