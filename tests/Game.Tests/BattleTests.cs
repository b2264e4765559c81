/*
 * Each test places a fresh battle with BattleScene.Place, drives it through Device, Scene and
 * Input calls, and checks the gameplay type, health, shield, currencies, quest kills and open
 * popups. Place clears the captured console log as its last step. Clean then fails a test whose
 * log picked up any exception text after placement. The numbers the tests expect follow from what
 * BattleScene builds: beast 200 HP, minions 30, the beast's blow 10 damage and 4 shield damage
 * with Left as the correct evade, the minions' blow 5, and rewards of 100 XP and 50 coins.
 */
using System;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Exceptions gives "" when the log holds no "Exception:". Otherwise it gives up to 1500
	/// characters from that point, so a failure shows the exception in the assertion message.
	/// </summary>
	static void Clean(BattleScene s)
	{
		Assert.Equal("", s.Exceptions());
	}

	/// <summary>
	/// Not skipping: the 5 s intro runs out into the fight. A touch on a skippable intro also
	/// reaches the fight. A touch on an unskippable one leaves the cutscene running, because 0.1 s
	/// is far short of its 5 s.
	/// </summary>
	[Theory]
	[InlineData(false, true, GameplaysManager.GameplayTypes.Fight)]
	[InlineData(true, true, GameplaysManager.GameplayTypes.Fight)]
	[InlineData(true, false, GameplaysManager.GameplayTypes.Cutscene)]
	public void TheTriggerStartsTheBattleWithItsIntroCutscene(bool skip, bool canSkip, GameplaysManager.GameplayTypes after)
	{
		BattleScene s = BattleScene.Place(0);
		s.Intro.canSkip = canSkip;
		// A long intro means that in the touch cases only the skip, not the clock, can end the
		// cutscene.
		s.Intro.duration = 5f;
		s.Enter();
		Assert.Equal(GameplaysManager.GameplayTypes.Cutscene, s.Gameplay);
		Assert.Equal("IngamePage", Device.ActivePageName());
		Assert.False(s.Trigger.activeSelf);
		if (skip)
		{
			Device.Run("touch");
		}
		else
		{
			Scene.Run(s.Intro.duration + 0.1f);
		}
		// One more short run lets the gameplay change that follows the skip or the cutscene's end
		// take effect before the check.
		Scene.Run(0.1f);
		Assert.Equal(after, s.Gameplay);
		Clean(s);
	}

	[Fact]
	public void ACutsceneWithBoostersOpensTheBoostPopupWhereABoostIsBoughtAndContinueStartsTheFight()
	{
		BattleScene s = BattleScene.Place(0);
		s.Intro.hasBoosters = true;
		GameData.AddGold(250);
		s.StartFight();
		Assert.True(UIManager.Instance.IsPopupInStack("FightBoostPopup"));
		Assert.Equal(GameplaysManager.GameplayTypes.Cutscene, s.Gameplay);
		// the first boost (the shield's) costs coins, the next ones gems
		Device.Run("tap FightBoostPopup BoostElement1/btBuy");
		Assert.True(GameplaysManager.Instance.ShieldBoosterActive());
		Assert.Equal(50, GameData.Gold);
		// Without gems, the gem-priced boost opens the store instead. Popping it brings the boost
		// popup back to the front for Continue.
		Device.Run("tap FightBoostPopup BoostElement2/btBuy");
		Assert.Equal("StorePopup", UIManager.Instance.FrontPopup.name);
		UIManager.Instance.PopPopup();
		Device.Run("tap FightBoostPopup btContinue");
		Assert.False(UIManager.Instance.IsPopupInStack("FightBoostPopup"));
		Assert.Equal(GameplaysManager.GameplayTypes.Fight, s.Gameplay);
		Clean(s);
	}

	/// <summary>
	/// Hold seconds and the damage they do: 0 s takes 15 (beast 200 to 185), 0.5 s takes 30, 1.5 s
	/// takes 131. After the release the charge level is back at -1.
	/// </summary>
	[Theory]
	[InlineData(0f, 15)]
	[InlineData(0.5f, 30)]
	[InlineData(1.5f, 131)]
	public void TheSwordHitsTheBeastByItsChargeAndTheEnemyBarFollows(float hold, int damage)
	{
		BattleScene s = BattleScene.Place(0);
		// Without move sequences the slice gives the beast no blows, so only the player's sword
		// acts.
		s.Data.slices[0].moveSequences = null;
		s.StartFight();
		Device.Run("hold IngamePage SwordButton " + hold);
		Assert.Equal(200 - damage, s.BeastChar.Hp);
		Assert.Equal(-1, s.PlayerChar.PowerChargeLevel);
		Clean(s);
	}

	// with the alternate controls a finger on the shield (in the middle of the screen) swings no sword
	[Fact]
	public void AFingerOnTheAlternateShieldSwingsNoSword()
	{
		BattleScene s = BattleScene.Place(0);
		s.Data.slices[0].moveSequences = null;
		s.StartFight();
		UIIngamePage.alternateControls = true;
		UIManager.Instance.ActivePage.GetComponent<UIIngamePage>().SetFightButtonsVisibility(true);
		// the shield's touch box, where a finger in the middle of the screen lands
		UIRoot.Instance.transform.Find("IngamePage/BottomCenterAnchor/Alt_ShieldButton").GetComponent<BoxCollider2D>().enabled = true;
		// The middle of the screen, where the enabled shield box sits.
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Input.SetMouseButton(0, true);
		Scene.Run(0.5f);
		Input.SetMouseButton(0, false);
		Scene.Run(0.5f);
		// The static flag is reset before the assertion, so a failure here does not leave later
		// tests on the alternate controls.
		UIIngamePage.alternateControls = false;
		Assert.Equal(200, s.BeastChar.Hp);
		Clean(s);
	}

	/// <summary>
	/// 1 when value lies in [min, max], both ends included, else 0. Summing these counts how many
	/// prize kinds showed up.
	/// </summary>
	static int In(int value, int min, int max)
	{
		return value >= min && value <= max ? 1 : 0;
	}

	// quick sword hits count up a combo; the sixth pays one prize drawn at random (a critical blow,
	// a gem, 5-10 HP, 2-3 gold, a shield point or 1-2 XP), and a second without a hit ends it
	[Fact]
	public void SixQuickHitsMakeAComboThatPaysOnePrizeAndLapses()
	{
		BattleScene s = BattleScene.Place(0);
		s.Data.slices[0].moveSequences = null;
		s.StartFight();
		// Health and shield are put below their tops so a prize can show. Health drops to 50, so a
		// 5-10 HP prize reads as 55-60, and a shield point reads as 21.
		s.PlayerChar.OnHealthDamage(50);
		s.PlayerChar.OnSetShieldEnergy(20, 30);
		UICombos combos = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>().combosUISystem;
		// Taps 0.2 s apart keep the combo alive, well inside the one second that ends it.
		for (int i = 0; i < 5; i++)
		{
			MinigameScene.TapQuick("IngamePage", "SwordButton");
			Scene.Run(0.2f);
		}
		Assert.Equal("5", combos.btfHitNum.text);
		Assert.False(combos.BonusObj.activeSelf);
		int beastHp = s.BeastChar.Hp, gems = GameData.Gems, gold = GameData.Gold, xp = GameData.PlayerExp;
		MinigameScene.TapQuick("IngamePage", "SwordButton");
		// A critical blow shows as 22 damage from the sixth hit, against 15 for a plain quick hit.
		// The health check uses the absolute value, not a change.
		int prizes = In(beastHp - s.BeastChar.Hp, 22, 22) + In(GameData.Gems - gems, 1, 1) + In(s.PlayerChar.Hp, 55, 60)
			+ In(GameData.Gold - gold, 2, 3) + In(s.PlayerChar.ShieldEnergy, 21, 21) + In(GameData.PlayerExp - xp, 1, 2);
		Assert.Equal(1, prizes);
		Assert.True(combos.BonusObj.activeSelf);
		// 1.2 s without a hit passes the one-second lapse, so the hit counter hides.
		Scene.Run(1.2f);
		Assert.False(combos.HitObj.activeSelf);
		Clean(s);
	}

	/// <summary>
	/// No key: the blow lands, 100 to 90 HP, shield untouched. S blocks it: shield 30 to 26 from
	/// shieldDamage 4, HP kept. A evades left, the attack's correct side, so nothing is lost. D
	/// evades the wrong way and takes the full 10.
	/// </summary>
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
		// The health bar's label shows the same value out of 100.
		Assert.Contains("\"" + hp + "/100\"", Device.Look());
		Clean(s);
	}

	[Fact]
	public void TheBeastsDeathWinsTheBattleAndTheRewardPays()
	{
		BattleScene s = BattleScene.Place(0);
		// 15 HP means the single quick tap, at 15 damage, kills the beast.
		s.BeastChar.startHp = 15;
		// A 5 s after-reward cutscene is still playing when CutscenesManager is checked after the
		// collect.
		s.AfterReward.duration = 5f;
		s.StartFight();
		Device.Run("tap IngamePage SwordButton");
		Assert.True(s.BeastChar.IsDead);
		Assert.Equal(100, GameplaysManager.Instance.SuccessBattleXP);
		Scene.Run(s.Final.duration + 1f);
		Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, s.Gameplay);
		// the quest menu the world opens comes first; the reward page waits behind it
		Device.Run("tap QuestMenu btClose");
		// The reward page lists BattleData's basicCoins (50) and basicXP (100).
		Assert.Contains("[RewardPage] \"Reward\" \"50\" \"100\"", Device.Look());
		// The kill step counted the Nanook beast once.
		Assert.Equal(1, s.KillStep.CurrentKills);
		Device.Run("tap RewardPage btCollect");
		Assert.Equal(50, GameData.Gold);
		Assert.True(CutscenesManager.Instance.InCutscene());
		Clean(s);
	}

	[Fact]
	public void DeathTakesGoldAndTheSaveMePopupRevivesForGems()
	{
		BattleScene s = BattleScene.Place(0);
		// 1000 gold to lose a share of on death, and 20 gems to pay for the revive.
		GameData.AddGold(1000, true, true);
		GameData.AddGems(20, true);
		s.StartFight();
		int gold = GameData.Gold;
		s.PlayerChar.OnHealthDamage(100);
		Scene.Run(1.5f);
		// 10 % in the game's float arithmetic: 1000 * 0.099999994
		Assert.Equal(901, GameData.Gold);
		Assert.True(UIManager.Instance.IsPopupInStack("SaveMePopup"));
		Device.Run("tap SaveMePopup saveMeButton");
		// The revive gives back the 99 gold the death took and costs 8 gems (20 to 12).
		Assert.Equal(gold, GameData.Gold);
		Assert.Equal(12, GameData.Gems);
		Assert.False(s.PlayerChar.IsDead);
		Clean(s);
	}

	[Fact]
	public void WithoutGemsTheRevivePointsToTheStore()
	{
		// With no gems, Save Me sends the player to the store and the player stays dead.
		BattleScene s = BattleScene.Place(0);
		s.StartFight();
		s.PlayerChar.OnHealthDamage(100);
		Scene.Run(1.5f);
		Device.Run("tap SaveMePopup saveMeButton");
		Assert.True(UIManager.Instance.IsPopupInStack("StorePopup"));
		Assert.True(s.PlayerChar.IsDead);
	}

	[Fact]
	public void RetreatTeleportsHealsAndRespawnsTheBattle()
	{
		BattleScene s = BattleScene.Place(0);
		s.StartFight();
		// One hit first (200 to 185), so the later 200 shows the battle was respawned rather than
		// never touched.
		Device.Run("tap IngamePage SwordButton");
		s.PlayerChar.OnHealthDamage(100);
		Scene.Run(1.5f);
		Device.Run("tap SaveMePopup skipButton");
		Scene.Run(3f);
		Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, s.Gameplay);
		// TP_Camp, the habitat's death teleport point placed at (-20, 1, 0).
		Assert.Equal(new Vector3(-20f, 1f, 0f), s.Player.transform.position);
		Assert.False(s.PlayerChar.IsDead);
		// Retreat leaves the player alive at 75 HP.
		Assert.Equal(75, s.PlayerChar.Hp);
		// The trigger is active again, so the battle can be entered anew.
		Assert.True(s.Trigger.activeSelf);
		Assert.Equal(200, s.BeastChar.Hp);
		Assert.False(UIManager.Instance.IsPopupInStack("SaveMePopup"));
		Clean(s);
	}

	[Fact]
	public void APoisonousBlowHurtsOverTimeUntilAPotionCuresIt()
	{
		BattleScene s = BattleScene.Place(0);
		GameData.AddPotions(1);
		int potions = GameData.Potions;
		// The beast's only attack now also poisons.
		s.Attack.statusChange = GameplaysManager.PlayerStatusChanges.poisoned;
		s.StartFight();
		Scene.Run(3f);
		// 85 after the 10-damage blow plus poison.
		Assert.Equal(85, s.PlayerChar.Hp);
		// Dropping the move sequences stops further blows, so the next loss, 85 to 80 over 4.5 s,
		// comes from poison alone.
		s.Data.slices[0].moveSequences = null;
		Scene.Run(4.5f);
		Assert.Equal(80, s.PlayerChar.Hp);
		// The potion clears the poison, restores health to 100 and uses one potion.
		Device.Run("tap IngamePage PotionsButton");
		Assert.Equal(GameplaysManager.PlayerStatusChanges.normal, GameplaysManager.Instance.CurrentPlayerStatus);
		Assert.Equal(100, s.PlayerChar.Hp);
		Assert.Equal(potions - 1, GameData.Potions);
		Clean(s);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MinionsStepInToAttack(bool leftOnly)
	{
		// One or two minions spawned, matching min and max on the spawner.
		BattleScene s = BattleScene.Place(leftOnly ? 1 : 2);
		s.Data.slices[0].moveSequences = null;
		// the pause after an intervention is drawn from the two; one of 6 s leaves a single blow
		s.Director.minInterventionTime = s.Director.maxInterventionTime;
		if (leftOnly)
		{
			// a battle that holds a left minion only
			s.Data.minionRight = null;
			s.Data.InitBasedOnMonsterSpawner(1, true, false, false, true);
		}
		s.StartFight();
		Scene.Run(5f);
		// In 5 s exactly one minion blow of 5 lands: 100 to 95.
		Assert.Equal(95, s.PlayerChar.Hp);
		Clean(s);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, false)]
	[InlineData(true, true)]
	public void AWeakBeastCallsTheKillQteWhichTwoRightSwipesWin(bool right, bool leftOnly)
	{
		BattleScene s = BattleScene.Place(1);
		s.Data.slices[0].moveSequences = null;
		if (leftOnly)
		{
			// a battle that holds a left minion only
			s.Data.minionRight = null;
			s.Data.InitBasedOnMonsterSpawner(1, true, false, false, true);
		}
		// A Double minion attack, where the single-minion test used SingleCompanion.
		s.Director.attackSequence.attacks = new GameplaysManager.MinionAttackTypes[] { GameplaysManager.MinionAttackTypes.Double };
		// 20 HP, so one quick tap of 15 leaves the beast at 5, weak enough to call the kill QTE.
		s.BeastChar.startHp = 20;
		s.StartFight();
		Device.Run("tap IngamePage SwordButton");
		Assert.Equal(GameplaysManager.GameplayTypes.KillQTE, s.Gameplay);
		Character minion = s.Director.QteMinion.GetComponent<Character>();
		for (int i = 0; i < 2; i++)
		{
			// The requested swipe's enum name with "To" removed and lowercased gives the direction
			// word. The wrong choice maps "up" to "down" and every other word to "up", so it never
			// matches the request.
			string dir = PlayerFightLogic.SwipeFor(s.Data.CurrentQteRequest).ToString().Replace("To", "").ToLower();
			Device.Run("swipe " + (right ? dir : dir == "up" ? "down" : "up"));
		}
		// a missed QTE comes back while the beast stays weak
		Assert.Equal(right ? GameplaysManager.GameplayTypes.Fight : GameplaysManager.GameplayTypes.KillQTE, s.Gameplay);
		// The QTE minion dies only when both swipes match.
		Assert.Equal(right, minion.IsDead);
		// After a won QTE this tap kills the 5-HP beast. After a lost one the beast stays alive.
		Device.Run("tap IngamePage SwordButton");
		Assert.Equal(right, s.BeastChar.IsDead);
		Clean(s);
	}

	// the flying button's point of the screen, as the start prints it
	static string FlyingButton()
	{
		// The point follows "flying button at " (17 characters) up to the line's end, trimmed. It
		// is null when Look has no such text.
		string look = Device.Look();
		int i = look.IndexOf("flying button at ");
		return i < 0 ? null : look.Substring(i + 17, look.IndexOf('\n', i) - i - 17).Trim();
	}

	[Fact]
	public void TheEposQteSlowsTheGameAMissIsStruckAndOfferedAgainUntilItsButtonHits()
	{
		BattleScene s = BattleScene.Place(0);
		SceneRules.Add(s.Battle, typeof(SpamBubblesCamera));
		// The beast is kept inactive while the QTE logic is set up, then put back in its earlier
		// active state.
		bool active = s.Beast.activeSelf;
		s.Beast.SetActive(false);
		EposQteLogic qte = (EposQteLogic)SceneRules.Add(s.Beast, typeof(EposQteLogic));
		qte.enabled = false;
		qte.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
		qte.beingHitMove = new MoveData();
		// A 60-damage blow with no correct evade, checked below as HpMax - 60.
		qte.attackMove = BattleScene.NewAttack(60, 0, Character.EvadeDirections.None);
		qte.finalCutscene = s.Final;
		qte.killCamTr = new GameObject("KillCam").transform;
		qte.killCamTr.position = s.Beast.transform.position + new Vector3(3f, 1f, -8f);
		// the beast's logics manager wakes knowing the QTE logic
		UnityEngine.Object.DestroyImmediate(s.Beast.GetComponent<LogicsManager>());
		s.Beast.AddComponent<LogicsManager>();
		s.Beast.SetActive(active);
		GameData.AddGems(20, true);
		s.StartFight();
		// Forcing the KillQTE gameplay slows the master time source to 0.2.
		GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.KillQTE);
		Scene.Run(0.1f);
		Assert.Equal(0.2f, TimeManager.Instance.MasterSource.TimeMultiplier);
		// a touch beside the button misses it; run out, the QTE fails and the beast's blow lands
		Device.Run("touch 10 10");
		Assert.NotNull(FlyingButton());
		Assert.True(MinigameScene.RunUntil(delegate() { return s.PlayerChar.Hp < s.PlayerChar.HpMax; }, 30f));
		Assert.Equal(s.PlayerChar.HpMax - 60, s.PlayerChar.Hp);
		// back to idle it offers the QTE again; the next blow defeats the player, whose revive offers it too
		Assert.True(MinigameScene.RunUntil(delegate() { return FlyingButton() != null; }, 10f));
		Assert.True(MinigameScene.RunUntil(delegate() { return UIManager.Instance.IsPopupInStack("SaveMePopup"); }, 40f));
		// The defeated player's QTE button is gone until the revive.
		Assert.Null(FlyingButton());
		Device.Run("tap SaveMePopup saveMeButton");
		Assert.False(s.PlayerChar.IsDead);
		// Touching the printed point hits the button: the beast plays its being-hit move, the
		// world returns, and time is back at 1.
		Device.Run("touch " + FlyingButton());
		Assert.Same(qte.beingHitMove, s.BeastChar.CurrentMove);
		Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, s.Gameplay);
		Assert.Equal(1f, TimeManager.Instance.MasterSource.TimeMultiplier);
		// a level load during the QTE (Quit Game from the pause popup) ends its slow motion too
		Assert.True(MinigameScene.RunUntil(delegate() { return UIManager.Instance.IsPopupInStack("RewardPage"); }, 30f));
		Device.Run("tap RewardPage btCollect");
		// A second slow-motion QTE, this time left through Quit Game, which must also restore the
		// time multiplier to 1.
		GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.KillQTE);
		Scene.Run(0.1f);
		Assert.Equal(0.2f, TimeManager.Instance.MasterSource.TimeMultiplier);
		Device.Run("tap WorldHUD PauseButton");
		Device.Run("tap PausePopup quitGameButton");
		Device.Run("tap ConfirmQuitWebPopup btYes");
		Assert.True(MinigameScene.RunUntil(delegate() { return Device.ActivePageName() == "StartPage"; }, 30f));
		Assert.Equal(1f, TimeManager.Instance.MasterSource.TimeMultiplier);
		Clean(s);
	}

	[Theory]
	[InlineData(GameplaysManager.GameplayTypes.Pump)]
	[InlineData(GameplaysManager.GameplayTypes.Resist)]
	public void EnoughTapsEndTheSliceAndTheNextOneFights(GameplaysManager.GameplayTypes gameplay)
	{
		BattleScene s = BattleScene.Place(0);
		// The intro leads into Pump or Resist, not the fight.
		s.Intro.nextGameplay = gameplay;
		// Condition Other with value 3: three touches end the first slice. The slice cutscene then
		// moves to slice 1, which fights.
		s.AddSlice(GameplaysManager.GameplayChangeConditions.Other, 3f);
		s.StartFight();
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(gameplay, s.Gameplay);
			Device.Run("touch");
		}
		Assert.Equal(1, s.Data.CurrentSliceIdx);
		Assert.Equal(GameplaysManager.GameplayTypes.Fight, s.Gameplay);
		Clean(s);
	}

	[Fact]
	public void TapsOutsidePumpAndResistDoNothing()
	{
		BattleScene s = BattleScene.Place(0);
		// A value of 1 would end a Pump or Resist slice on one touch. In the Fight gameplay the
		// touch changes nothing.
		s.AddSlice(GameplaysManager.GameplayChangeConditions.Other, 1f);
		s.StartFight();
		Device.Run("touch");
		Assert.Equal(GameplaysManager.GameplayTypes.Fight, s.Gameplay);
		Assert.Equal(0, s.Data.CurrentSliceIdx);
	}

	/// <summary>
	/// With 15 per quick hit, BeastHitsTaken 2 ends on the second hit. BeastDamageTaken 40 needs
	/// 15, 30, 45: three hits. BeastHealthUnderPerc 90 needs HP under 180 of 200: 185, then 170,
	/// two hits.
	/// </summary>
	[Theory]
	[InlineData(GameplaysManager.GameplayChangeConditions.BeastHitsTaken, 2f, 2)]
	[InlineData(GameplaysManager.GameplayChangeConditions.BeastDamageTaken, 40f, 3)]
	[InlineData(GameplaysManager.GameplayChangeConditions.BeastHealthUnderPerc, 90f, 2)]
	public void SwordHitsEndTheSliceByItsCondition(GameplaysManager.GameplayChangeConditions condition, float value, int hits)
	{
		BattleScene s = BattleScene.Place(0);
		s.Data.slices[0].moveSequences = null;
		s.AddSlice(condition, value);
		s.StartFight();
		for (int i = 1; i <= hits; i++)
		{
			Assert.Equal(GameplaysManager.GameplayTypes.Fight, s.Gameplay);
			// Request and release sent straight away, with no hold, make an uncharged hit.
			s.Player.SendMessage("OnSwordRequest");
			s.Player.SendMessage("OnSwordRelease");
		}
		// The slice change plays its cutscene.
		Assert.Equal(GameplaysManager.GameplayTypes.Cutscene, s.Gameplay);
	}
}
