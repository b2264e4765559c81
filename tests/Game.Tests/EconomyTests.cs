/*
 * Runs each economy path from a fresh boot through screen taps, then checks the purse, the saved
 * state or the screen that ends up in front. Enter resets the scene, boots, taps Play, closes the
 * first quest menu and the movement tutorial, and only then credits gold and gems. A new player
 * starts with 0 gold and 0 gems, so after Enter the purse holds exactly the amounts passed in.
 * Each path is checked both for a paid purchase and for one the purse can't cover, which must
 * leave gold and gems unchanged.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The economy jobs, each from the start by taps, as the start program runs them.
public class EconomyTests
{
	// boots, plays into the world, closes the first quest menu and tutorial, and gives the purse
	static void Enter(int gold, int gems)
	{
		Scene.Reset();
		Program.Boot(Application.persistentDataPath);
		Device.Run("tap StartPage btPlay");
		// The quest menu and the tutorial popup are tapped only after this wait, once the world
		// has had two seconds to come up.
		Device.Run("wait 2");
		Device.Run("tap QuestMenu OnCloseClick");
		Device.Run("tap Movement_TutorialWebPopup OnCloseClick");
		// Crediting after boot adds to the new player's zero purse, so Enter(0, 30) leaves exactly
		// 0 gold and 30 gems.
		GameData.AddGold(gold, false, false);
		GameData.AddGems(gems, false);
	}

	/// <summary>
	/// Reaches the store through the pause popup and returns the front popup's store component, so
	/// a test can read its toggle buttons.
	/// </summary>
	static UIStorePopup OpenStore()
	{
		Device.Run("tap WorldHUD PauseButton");
		Device.Run("tap PausePopup Signal_OnStoreButtonRelease");
		return UIManager.Instance.FrontPopup.GetComponent<UIStorePopup>();
	}

	[Fact]
	public void StoreSellsCoinsAndHelpersForGemsAndGrantsNothingUnpaid()
	{
		// Start with 30 gems: the first coins pack costs 5 gems and gives 250 gold, so the purse
		// goes to 250 gold and 25 gems.
		Enter(0, 30);
		UIStorePopup store = OpenStore();
		Device.Run("tap StorePopup Tab2");
		Device.Run("tap StorePopup SectionButton1/btBuy");
		Assert.Equal(250, GameData.Gold);
		Assert.Equal(25, GameData.Gems);
		// A pack that 25 gems can't cover charges nothing and leaves the store's first toggle
		// button selected.
		Device.Run("tap StorePopup SectionButton4/btBuy");
		Assert.Equal(25, GameData.Gems);
		Assert.Equal(UIButton.StateType.Selected, store.ToggleButtons[0].State);
		Device.Run("tap StorePopup Tab3");
		// Coins protection costs 20 of the 25 gems, which leaves 5.
		Device.Run("tap StorePopup SectionButton2/btBuy");
		Assert.True(GameData.HasCoinsProtection);
		Assert.Equal(5, GameData.Gems);
		// With only 5 gems, none of these next four purchases changes gold or gems, and the coins
		// doubler stays off.
		Device.Run("tap StorePopup SectionButton1/btBuy");
		Device.Run("tap StorePopup Tab4");
		Device.Run("tap StorePopup SectionButton1/btBuy");
		Device.Run("tap StorePopup Tab1");
		Device.Run("tap StorePopup SectionButton3/btBuy");
		Assert.False(GameData.HasCoinsDoubler);
		Assert.Equal(5, GameData.Gems);
		Assert.Equal(250, GameData.Gold);
		Device.Run("tap StorePopup btClose");
		Assert.False(UIManager.Instance.IsPopupInStack("StorePopup"));
	}

	[Fact]
	public void EquipmentIsUpgradedAndTheShieldRepairedWithCoins()
	{
		// 250 gold with the shield at 10 energy: the three upgrades together take 150 gold, which
		// leaves 100.
		Enter(250, 0);
		GameData.PlayerLevel = 3;
		WorldGame.Instance.PlayerChar.OnSetShieldEnergy(10, 30);
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		Device.Run("tap EquipmentPopup btUpgradeArmor");
		Device.Run("tap EquipmentPopup btUpgradeSword");
		Device.Run("tap EquipmentPopup btUpgradeShield");
		Assert.Equal(new int[] { 2, 2, 2, 100 }, new int[] { GameData.ArmorLevel, GameData.SwordLevel, GameData.ShieldLevel, GameData.Gold });
		Device.Run("tap EquipmentPopup btRepairShield");
		// The repair fills the shield up to the rank-based maximum.
		Assert.Equal(WorldGame.Instance.PlayerChar.ShieldEnergy, GameplaysManager.Instance.MaxPlayerShieldBasedOnRank());
		// the shield upgrade healed 5 of the 25 missing: 20 points at 2 coins
		Assert.Equal(100 - 20 * 2, GameData.Gold);
		// A further tap on the armor upgrade is refused, and Device.Run returns the refusal as
		// text that starts with this message.
		Assert.StartsWith("button btUpgradeArmor on EquipmentPopup does not take a tap", Device.Run("tap EquipmentPopup btUpgradeArmor"));
	}

	[Fact]
	public void ArtifactIsRevealedWithCoinsAndCompletedWithGems()
	{
		// Revealing the first amulet costs 100 of the 200 gold and gives its first piece. Buying
		// the three missing pieces then takes 2 gems each, so 10 gems become 4 and the amulet
		// reaches level 1.
		Enter(200, 10);
		ArtifactsManager.Instance.EnableArtifacts();
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		Device.Run("tap EquipmentPopup AmuletsTabButtonDisabled");
		Device.Run("tap EquipmentPopup UIArtifactItem_0/HiddenStuff/RevealButton");
		Artifact wisdom = ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.AmuletOfWisdom);
		Assert.Equal(100, GameData.Gold);
		Assert.Equal(1, wisdom.Data.ArtifactExp);
		Device.Run("tap EquipmentPopup UIArtifactItem_0/ShowStuff/Plus");
		Device.Run("tap EquipmentPopup BuyButton");
		Assert.Equal(1, wisdom.ArtifactLevel);
		Assert.True(wisdom.ArtifactEnabled);
		Assert.Equal(10 - 3 * 2, GameData.Gems);
		// each tab shows its own rows
		Device.Run("tap EquipmentPopup RunesTabButtonDisabled");
		// The runes tab shows the runes scroller and hides the amulets scroller.
		UIEquipmentPopup popup = UIManager.Instance.FrontPopup.GetComponent<UIEquipmentPopup>();
		Assert.True(popup.RunesScroller.gameObject.activeInHierarchy && !popup.AmuletsScroller.gameObject.activeInHierarchy);
		Device.Run("tap EquipmentPopup AmuletsTabButtonDisabled");
		// With 100 gold left, the second row's reveal brings up the store and takes no gold.
		Device.Run("tap EquipmentPopup UIArtifactItem_1/HiddenStuff/RevealButton");
		Assert.Equal("StorePopup", UIManager.Instance.FrontPopup.name);
		Assert.Equal(100, GameData.Gold);
	}

	[Fact]
	public void AmuletOfLifeRaisesTheHealthTheHudShowsAlsoAfterARestart()
	{
		Enter(100, 6);
		ArtifactsManager.Instance.EnableArtifacts();
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		Device.Run("tap EquipmentPopup Signal_ShowAmuletsMenu");
		Device.Run("tap EquipmentPopup UIArtifactItem_1/HiddenStuff/RevealButton");
		Device.Run("tap EquipmentPopup UIArtifactItem_1/ShowStuff/Plus");
		Device.Run("tap EquipmentPopup BuyButton");
		// Once the amulet is bought, the HUD text holds 100/110.
		Assert.Contains("\"100/110\"", Device.Look());
		// The data folder is kept before quitting so that the second boot reads the same saved
		// files.
		string data = Application.persistentDataPath;
		Device.Run("quit");
		// a fresh engine, and the amulet's ability off as in a new process: the saved equipment turns it on
		EngineLoop.Reset();
		AmuletOfLife.EnabledAbility = false;
		Program.Boot(data);
		Device.Run("tap StartPage btPlay");
		Device.Run("wait 2");
		Assert.Contains("\"100/110\"", Device.Look());
		// The flag is static, so it is cleared again here; otherwise a later test in the same
		// process would start with the ability on.
		AmuletOfLife.EnabledAbility = false;
	}

	// a piece found in the world (as a gold bag hands it over) shows the collected menu until Continue
	[Fact]
	public void ArtifactCollectedMenuShowsTheFoundPiece()
	{
		Enter(0, 0);
		WorldGame.Instance.GenericHUD.CollectedArtifact(Artifact.ArtifactTypes.RuneOfIce);
		Device.Run("wait 1");
		UIArtifactCollectedMenu menu = Object.FindObjectOfType<UIArtifactCollectedMenu>();
		// One piece gives 1 experience, and the menu shows it against the 4 pieces that the first
		// level needs, as "1/4".
		Assert.Equal(1, ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.RuneOfIce).Data.ArtifactExp);
		Assert.Equal("1/4", menu.ArtifactLevelText.text);
		// Press followed by Release acts as a tap on Continue.
		menu.ContinueButton.Press();
		menu.ContinueButton.Release();
		Device.Run("wait 1");
		Assert.Null(Object.FindObjectOfType<UIArtifactCollectedMenu>());
	}

	[Theory]
	[InlineData("4444", 1, "EquipmentPopup")]
	[InlineData("1111", 0, "NoticePopup")]
	[InlineData("4445", 0, "NoticePopup")]
	public void SecretCodeUnlocksOnlyItsOwnArtifact(string code, int level, string shown)
	{
		// Code 4444 raises the Explorer amulet to level 1 and returns to the equipment popup. 1111
		// and 4445 leave it at level 0 and bring up a notice.
		Enter(0, 0);
		ArtifactsManager.Instance.EnableArtifacts();
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		Device.Run("tap EquipmentPopup AmuletsTabButtonDisabled");
		Device.Run("tap EquipmentPopup UIArtifactItem_5/HiddenStuff/RevealButtonWithCode");
		Assert.Equal("SecretCodesMenu", Device.ActivePageName());
		foreach (char digit in code)
		{
			// Each digit has its own key button, so "4445" taps 4_key three times and then 5_key.
			Device.Run("tap SecretCodesMenu " + digit + "_key");
		}
		Device.Run("tap SecretCodesMenu ConfirmButton");
		Assert.Equal(level, ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.AmuletOfTheExplorer).ArtifactLevel);
		Assert.Equal(shown, UIManager.Instance.FrontPopup.name);
	}

	[Fact]
	public void CompletedAchievementStepPaysItsReward()
	{
		// The sword upgrade completes an achievement step. Collecting it pays 1 gem, and a second
		// tap on Collect is refused, so the reward is paid once.
		Enter(300, 0);
		GameData.PlayerLevel = 3;
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		Device.Run("tap EquipmentPopup btUpgradeSword");
		Device.Run("tap EquipmentPopup btClose");
		Device.Run("tap WorldHUD OnOpenAchievementsMenu");
		Device.Run("wait 1");
		Assert.Contains("\"Blade Master\"", Device.Look());
		int gems = GameData.Gems;
		Device.Run("tap AchievementsMenu AchievementItem_6/CollectButton");
		Assert.Equal(gems + 1, GameData.Gems);
		Assert.StartsWith("button CollectButton", Device.Run("tap AchievementsMenu AchievementItem_6/CollectButton"));
	}

	[Theory]
	[InlineData(60, 10, true)]
	[InlineData(40, 40, false)]
	public void WorldMapBuysSepronWithGemsOrOpensTheStore(int gems, int left, bool bought)
	{
		// Unlocking Sepron costs 50 gems: 60 leaves 10 and unlocks it. With 40 nothing is taken
		// and the store comes up.
		Enter(0, gems);
		// quit to the start page and play again: the level is built anew, its UI clock starts over
		// while the game's clock runs on
		Device.Run("wait 10");
		Device.Run("tap WorldHUD PauseButton");
		Device.Run("tap PausePopup Signal_OnQuitRelease");
		Device.Run("wait 5");
		Device.Run("tap StartPage btPlay");
		// After Play is tapped again, the world's popups come up anew and are closed here before
		// Pause.
		WorldScene.ClosePopups();
		Device.Run("tap WorldHUD PauseButton");
		Device.Run("tap PausePopup Signal_OnBackToMapRelease");
		Device.Run("wait 3");
		Device.Run("tap WorldMapPage Sepron/UnlockButton");
		Device.Run("tap BuyWorldPopup btBuy");
		Device.Run("wait 3");
		Assert.Equal(left, GameData.Gems);
		Assert.Equal(bought, GameData.UnlockedStageSepron);
		if (!bought)
		{
			Assert.Equal("StorePopup", UIManager.Instance.FrontPopup.name);
			return;
		}
		// Sepron's opening cutscene is world content, not placed: a player who has seen it
		GameData.SepronStarted = true;
		// The seen-cutscene flag is written to global data together with the unlock before Play
		// loads the level.
		DataManager.SaveGlobalData();
		Device.Run("tap WorldMapPage btPlay");
		Device.Run("wait 3");
		// Play lands in the Sepron level with the world HUD as the active page.
		Assert.Equal("Sepron", Application.loadedLevelName);
		Assert.Equal("WorldHUD", Device.ActivePageName());
	}

	[Fact]
	public void ProgressSurvivesARestartOfTheStart()
	{
		// 120 gold, and the sword upgrade costs 50, so 70 gold and 7 gems are saved along with
		// sword level 2 and shield energy 12.
		Enter(120, 7);
		GameData.PlayerLevel = 3;
		Device.Run("tap WorldHUD OpenEquipmentMenu");
		Device.Run("tap EquipmentPopup btUpgradeSword");
		WorldGame.Instance.PlayerChar.OnSetShieldEnergy(12, 30);
		DataManager.SavePlayerData();
		string data = Application.persistentDataPath;
		Device.Run("quit");

		// a fresh engine, and PlayerPrefs read again from the folder's file
		EngineLoop.Reset();
		// Pointed at an empty subfolder, PlayerPrefs has no sword level and gives the default 0.
		// This shows the value is read from the folder's file and not kept in memory.
		Application.persistentDataPath = Path.Combine(data, "elsewhere");
		Assert.Equal(0, PlayerPrefs.GetInt("Nanook_SwordLevel", 0));
		// Booting from the original folder brings back gold, gems, sword level and shield energy
		// exactly as they were saved.
		Program.Boot(data);
		Assert.Equal(new int[] { 70, 7, 2, 12 }, new int[] { GameData.Gold, GameData.Gems, GameData.SwordLevel, GameData.CurrentShieldEnergy });
	}
}
