/*
 * What the prefabs of the screens held that the scene rule cannot make: the buttons a screen lists
 * in an array or finds under a name of its own, wired as the prefab wired them (the store's tabs and
 * sections, the world map's doors, the secret code keys, the artifact tabs and rows, the artifact
 * upgrade menu's and the artifact collected menu's buttons, the quest rows, the fight boost rows,
 * the bow HUD's arrows toggle, and the printed buttons whose handlers have other names), the parts
 * found where the code looks for them (the achievements' scrolling list and rows, the slice dots,
 * the warning's and the quest menu's parts, the title cutscene's skip button, the HUD's run button
 * and the magic chest's close button), the flyers UIRoot
 * plays, the fight's flying button, and the player's sound clips and projectile collider.
 * Everything else under them is made by the scene rule when first asked for.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Prefabs
{
	public static void Build(Transform root)
	{
		Store(root.Find("StorePopup").GetComponent<UIStorePopup>());
		Paths(root.Find("WorldHUD").GetComponent<UIWorldHUD>(), root.Find("MagicChestHUD").GetComponent<UIMagicChestHUD>());
		WorldMap(root.Find("WorldMapPage").GetComponent<UIWorldMapPage>());
		SecretCodes(root.Find("SecretCodesMenu"));
		Achievements(root.Find("AchievementsMenu").GetComponent<UIAchievementsMenu>());
		Equipment(root.Find("EquipmentPopup").GetComponent<UIEquipmentPopup>());
		ArtifactCollected(root.Find("GenericHUD").GetComponent<UIGenericHUD>().UIArtifactCollectedMenuPrefab);
		Quests(root.Find("QuestMenu").GetComponent<UIQuestMenu>(), GameObject.Find("QuestManager"));
		DailyReward(root.Find("QuestMenu").GetComponent<UIQuestMenu>());
		Bow(root.Find("BowHUD").GetComponent<UIBowHUD>());
		FightBoosts(root.Find("FightBoostPopup").GetComponent<UIFightBoostPopup>());
		Fight(root.Find("IngamePage"), root.Find("WorldHUD").GetComponent<UIWorldHUD>().TopStatusBar);
		Flyers(root.GetComponent<UIRoot>());
		Player(GameObject.Find("Player"));
		Hud(root.Find("GenericHUD").GetComponent<UIGenericHUD>(), GameObject.Find("TitleCutscene"));
		Warning(root.Find("WarningPopup").GetComponent<UIWarningPopup>());
		Wiring(root);
		FlyingButton(root.GetComponent<UIRoot>());
	}

	// the warning's yes and no buttons, where the options popup wires them
	static void Warning(UIWarningPopup warning)
	{
		warning.btYes.transform.parent = warning.transform.Find("animation/Stuff");
		warning.btNo.transform.parent = warning.btYes.transform.parent;
	}

	// the printed buttons whose prefab wired them to a handler of another name: screen, button, handler
	static void Wiring(Transform root)
	{
		string[,] wires =
		{
			{ "StartPage", "NorronorButton", "OnMoarNorronor" }, { "StartPage", "HelpButton", "OnMoarHelp" },
			{ "StartPage", "btClearData", "OnClearClick" }, { "WorldHUD", "EquipmentButton", "OpenEquipmentMenu" },
			{ "WorldHUD", "questButton", "OpenQuestMenu" }, { "WorldHUD", "TopRightAnchor/Buttons/MinimapButton", "ToggleMinimap" },
			{ "WorldHUD", "TopRightAnchor/Buttons/PauseButton", "Signal_OnPauseButtonRelease" },
			{ "PausePopup", "quitGameButton", "Signal_OnStartPageRelease" }, { "PausePopup", "animation/Stuff/btClose", "Signal_OnContinueRelease" },
			{ "PausePopup", "animation/Stuff/OptionsButton", "Signal_OnOptionsButtonRelease" },
			{ "ConfirmQuitWebPopup", "btYes", "Signal_OnConfirm" }, { "ConfirmQuitWebPopup", "btNo", "Signal_OnCancel" },
			{ "Movement_TutorialWebPopup", "AnimatedObj/btClose", "OnCloseClick" }, { "HelpWebPopup", "AnimatedObj/btClose", "OnCloseClick" },
			{ "EquipmentPopup", "AnimatedObj/btClose", "Signal_OnCloseRelease" }, { "StorePopup", "AnimatedObj/btClose", "Signal_OnBtCloseRelease" },
			{ "MagicChestHUD", "BottomRightAnchor/btClose", "Signal_OnBtCloseRelease" },
			{ "SaveMePopup", "saveMeButton", "Signal_OnContinueGameRelease" }, { "SaveMePopup", "skipButton", "Signal_OnSkipSaveMePopupRelease" },
			{ "GenericHUD", "AnimatedBottomCenterAnchor/DialogCharacter/animation/SkipButton", "OnSkipDialogClick" },
			{ "GenericHUD", "CenterAnchor/SkipTitleCutsceneButton", "SkipTitleCutscene" }
		};
		for (int i = 0; i < wires.GetLength(0); i++)
		{
			Transform screen = root.Find(wires[i, 0]);
			Button(screen, wires[i, 1], screen.gameObject, wires[i, 2]);
		}
	}

	// a button a field holds that the code also finds by its path is one object, where the path has it
	static void Paths(UIWorldHUD hud, UIMagicChestHUD chest)
	{
		hud.RunButton.transform.parent = hud.transform.Find("BottomLeftAnchor");
		chest.btClose.transform.parent = chest.transform.Find("BottomRightAnchor");
	}

	// the normal and daily menus where the code finds their close buttons; a quest row per skip
	// handler of the quest manager, with its skip button
	static void Quests(UIQuestMenu menu, GameObject manager)
	{
		menu.NormalMenu.name = "Menu";
		menu.NormalMenu.transform.parent = menu.transform.Find("AnimatedObj");
		menu.DailyMenu.name = "MenuDaily";
		menu.DailyMenu.transform.parent = menu.NormalMenu.transform.parent;
		Button(menu.NormalMenu.transform, "btClose", menu.gameObject, "OnCloseClick");
		Button(menu.DailyMenu.transform, "btClose", menu.gameObject, "OnCloseClick");
		string[] skips = { "SkipFirst", "SkipSecond", "SkipThird" };
		menu.QuestItems = new UIQuestItem[skips.Length];
		for (int i = 0; i < skips.Length; i++)
		{
			Transform row = menu.NormalMenu.transform.Find("QuestItem" + (i + 1));
			menu.QuestItems[i] = row.GetComponent<UIQuestItem>();
			Button(row, "SkipQuestButton", manager, skips[i]);
		}
	}

	// the toggle between normal and explosive arrows, beside the arrows icon
	static void Bow(UIBowHUD bow)
	{
		ArrowsToggle toggle = bow.ArrowsAndIcon.transform.Find("ArrowsToggle").GetComponent<ArrowsToggle>();
		Button(bow.ArrowsAndIcon.transform, "ArrowsToggle", toggle.gameObject, "ToggleClick");
	}

	// three boost rows with their buy and equip buttons, and the continue button
	static void FightBoosts(UIFightBoostPopup popup)
	{
		popup.boostsElements = new UIFightBoostElement[3];
		for (int i = 0; i < popup.boostsElements.Length; i++)
		{
			GameObject row = popup.transform.Find("AnimatedObj/BoostElement" + (i + 1)).gameObject;
			UIFightBoostElement element = row.AddComponent<UIFightBoostElement>();
			element.BoostPopup = popup;
			SceneRules.Fill(row);
			element.btBuy.onReleaseEvent.AddTarget(popup.gameObject, "Signal_OnBuyBoostRelease");
			element.btEquip.onReleaseEvent.AddTarget(popup.gameObject, "Signal_OnEquipBoostRelease");
			popup.boostsElements[i] = element;
		}
		Button(popup.transform, "AnimatedObj/btContinue", popup.gameObject, "Signal_OnBtContinueRelease");
	}

	// the slice dots' black halves, and the potion buttons of the fight page and the world HUD
	static void Fight(Transform ingame, UIStatusBar status)
	{
		UISlicesBar bar = ingame.Find("TopCenterAnchor/SlicesElements").GetComponent<UISlicesBar>();
		for (int i = 0; i < bar.dotsBlack.Length; i++)
		{
			bar.dotsBlack[i] = bar.transform.Find("Dot" + (i + 1) + "/Black").gameObject;
		}
		foreach (UIPotions potions in new UIPotions[] { ingame.Find("TopLeftAnchor/Potions").GetComponent<UIPotions>(), status.Potions })
		{
			Button(potions.transform, "PotionsButton", potions.gameObject, "Signals_OnPotionsButtonRelease");
		}
	}

	// the flyers UIRoot plays, a label each; UIRoot registers its list as it wakes
	static void Flyers(UIRoot ui)
	{
		string[] names = { "LocationFlyer", "SvolazRed", "SvolazCyan", "SvolazGreen" };
		ui.flyers = new UIFlyer[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject flyer = new GameObject(names[i]);
			EngineLoop.MarkAsPrefab(flyer);
			GameObject animated = new GameObject("AnimatedObj");
			animated.transform.parent = flyer.transform;
			GameObject label = new GameObject("TfFlyerLabel");
			label.transform.parent = animated.transform;
			label.AddComponent<UITextField>();
			ui.flyers[i] = flyer.AddComponent<UIFlyer>();
		}
	}

	// a blank clip in each of the player's sound lists (missing art), and the trigger that thrown
	// balls hit, named as they look for it
	static void Player(GameObject player)
	{
		Clips(player.GetComponent<PlayerSounds>());
		GameObject projectiles = player.GetComponent<WorldPlayer>().projectilesCollider;
		projectiles.name = "projectiles_collider";
		BoxCollider box = projectiles.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 4f, 1f);
	}

	// a blank clip in each clip list of a sounds script
	public static void Clips(MonoBehaviour sounds)
	{
		foreach (FieldInfo f in sounds.GetType().GetFields())
		{
			if (f.FieldType == typeof(AudioClip[]))
			{
				AudioClip clip = new AudioClip();
				clip.name = f.Name;
				f.SetValue(sounds, new AudioClip[] { clip });
			}
		}
	}

	// the HUD's skip button is the one the code finds for the title cutscene, which the level holds
	static void Hud(UIGenericHUD hud, GameObject title)
	{
		hud.SkipCutsceneButton.name = "SkipTitleCutsceneButton";
		hud.SkipCutsceneButton.transform.parent = hud.transform.Find("CenterAnchor");
		hud.titleCutscene = title.GetComponent<TitleCutscene>();
	}

	// the fight's flying button, with its entry animation, touch box and life time; UIRoot wakes
	// again to fill its pool with whole copies
	static void FlyingButton(UIRoot ui)
	{
		foreach (Type t in new Type[] { typeof(Animation), typeof(BoxCollider2D), typeof(UIButton), typeof(UIFlyingButton) })
		{
			SceneRules.Add(ui.FlyingButtonPrefab, t);
		}
		ui.enabled = false;
		ui.enabled = true;
	}

	// the artifact collected menu, with its continue button
	static void ArtifactCollected(GameObject prefab)
	{
		UIArtifactCollectedMenu menu = prefab.AddComponent<UIArtifactCollectedMenu>();
		RowButton(prefab, "ContinueButton", "OnContinueClick");
		menu.ContinueButton = prefab.transform.Find("ContinueButton").GetComponent<UIButton>();
		SceneRules.Fill(prefab);
	}

	// a button of a prefab row, wired to the row's own script
	static void RowButton(GameObject prefab, string path, string handler)
	{
		prefab.transform.Find(path).gameObject.AddComponent<UIButton>().onReleaseEvent.AddTarget(prefab, handler);
	}

	// an artifact row's reveal, reveal with a code, upgrade (+) and equip buttons; the upgrade menu's;
	// the tabs
	static void Equipment(UIEquipmentPopup popup)
	{
		RowButton(popup.ArtifactItemPrefab, "HiddenStuff/RevealButton", "OnRevealClick");
		RowButton(popup.ArtifactItemPrefab, "HiddenStuff/RevealButtonWithCode", "OnRevealWithCodeClick");
		RowButton(popup.ArtifactItemPrefab, "ShowStuff/Plus", "OnPlusClick");
		RowButton(popup.ArtifactItemPrefab, "ShowStuff/EquipCheckbox/Active", "OnUnequipClick");
		RowButton(popup.ArtifactItemPrefab, "ShowStuff/EquipCheckbox/NotActive", "OnEquipClick");
		UIArtifactUpgradeMenu upgrade = popup.ArtifactUpgradeMenu.GetComponent<UIArtifactUpgradeMenu>();
		Button(upgrade.transform, "BuyButton", upgrade.gameObject, "OnBuyClick");
		Button(upgrade.transform, "CancelButton", upgrade.gameObject, "OnCancelClick");
		upgrade.gameObject.SetActive(false);
		// the tabs under the group the code hides while artifacts are off; each tab's rows under its menu
		GameObject[] tabs =
		{
			popup.EquipTabButton, popup.EquipTabButtonDisabled, popup.AmuletsTabButton, popup.AmuletsTabButtonDisabled,
			popup.RunesTabButton, popup.RunesTabButtonDisabled, popup.EmblemsTabButton, popup.EmblemsTabButtonDisabled
		};
		string[] shows = { "Signal_ShowEquipMenu", "Signal_ShowAmuletsMenu", "Signal_ShowRunesMenu", "Signal_ShowEmblemsMenu" };
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].transform.parent = popup.TabButtonsArtifacts.transform;
			Button(tabs[i].transform.parent, tabs[i].name, popup.gameObject, shows[i / 2]);
		}
		popup.AmuletsScroller.transform.parent = popup.MenuAmulets.transform;
		popup.RunesScroller.transform.parent = popup.MenuRunes.transform;
		popup.EmblemsScroller.transform.parent = popup.MenuEmblems.transform;
	}

	// the scrolling list, and in a row the collect button whose amount text has a shadow text
	static void Achievements(UIAchievementsMenu menu)
	{
		menu.transform.Find("Scroller").GetComponent<UIScroller>();
		Transform collect = new GameObject("CollectButton").transform;
		collect.parent = menu.UIAchiItemPrefab.transform;
		collect.gameObject.AddComponent<UIButton>();
		Transform amount = new GameObject("tfAmount").transform;
		amount.parent = collect;
		amount.gameObject.AddComponent<UITextField>();
		Transform shadow = new GameObject("tfShadow").transform;
		shadow.parent = amount;
		shadow.gameObject.AddComponent<UITextField>();
	}

	static UIButton Button(Transform parent, string path, GameObject target, string handler)
	{
		UIButton button = parent.Find(path).GetComponent<UIButton>();
		if (target != null)
		{
			button.onReleaseEvent.AddTarget(target, handler);
		}
		return button;
	}

	// tabs Tab1-4 (gems, coins, helpers, packs), and the sections with their buy buttons
	static void Store(UIStorePopup store)
	{
		store.ToggleButtons = new UIButton[4];
		for (int i = 0; i < 4; i++)
		{
			store.ToggleButtons[i] = Button(store.SectionsToggle.transform, "Tab" + (i + 1), store.gameObject, "Signal_ChangeSection");
		}
		Section(store, store.GemsSection, UIStorePopup.StoreTypes.Gems, 5);
		Section(store, store.CoinsSection, UIStorePopup.StoreTypes.Coins, 4);
		Section(store, store.BoostsSection, UIStorePopup.StoreTypes.Helper, 4);
		Section(store, store.PacksSection, UIStorePopup.StoreTypes.Packs, 2);
	}

	static void Section(UIStorePopup store, GameObject go, UIStorePopup.StoreTypes type, int buttons)
	{
		UIStoreSection section = go.AddComponent<UIStoreSection>();
		section.storePopup = store;
		section.currentSectionType = type;
		section.SectionButtons = new UIStoreButton[buttons];
		for (int i = 0; i < buttons; i++)
		{
			section.SectionButtons[i] = go.transform.Find("SectionButton" + (i + 1)).GetComponent<UIStoreButton>();
		}
	}

	// the doors: Nanook opens on the first visit, Sepron is bought
	static void WorldMap(UIWorldMapPage map)
	{
		string[] names = { "Nanook", "Sepron" };
		WorldGame.WorldType[] worlds = { WorldGame.WorldType.NANOOK, WorldGame.WorldType.SEPRON };
		for (int i = 0; i < names.Length; i++)
		{
			Transform t = map.transform.Find("CenterAnchor/Doors/" + names[i]);
			UIBeastDoor door = t.gameObject.AddComponent<UIBeastDoor>();
			door.worldType = worlds[i];
			door.doorState = UIBeastDoor.DoorStates.Available;
			door.map = map;
			door.doorButton = Button(t, "DoorButton", null, null);
			door.unlockButton = Button(t, "UnlockButton", null, null);
			t.Find("ComingSoon/tfComingSoon").GetComponent<UITextField>();
			t.Find("UnlockButton/tfLabel").GetComponent<UITextField>();
		}
	}

	// keys 0-9 and del (the key is the name before '_'), clear and confirm
	static void SecretCodes(Transform menu)
	{
		for (int i = 0; i <= 10; i++)
		{
			Button(menu, "Menu/Keys/" + (i < 10 ? i.ToString() : "del") + "_key", menu.gameObject, "OnNumberButtonClick");
		}
		Button(menu, "Menu/ClearButton", menu.gameObject, "OnClearClick");
		Button(menu, "Menu/ConfirmButton", menu.gameObject, "OnConfirmClick");
	}

	// the daily reward's chests, the ones the daily menu labels; the closed chest is tapped to collect
	static void DailyReward(UIQuestMenu menu)
	{
		Transform reward = menu.DailyMenu.transform.Find("Reward");
		menu.RewardGhost = reward.Find("TreasureChest_Ghost").gameObject;
		menu.RewardAcquired = reward.Find("TreasureChest_Opened").gameObject;
		menu.RewardClosed = Button(reward, "TreasureChest_Closed", menu.gameObject, "OnCollectDailyQuestsReward").gameObject;
	}
}
