/*
 * What the prefabs of the economy screens held that the scene rule cannot make: the buttons a
 * screen lists in an array or finds under a name of its own, wired as the prefab wired them (the
 * store's tabs and sections, the world map's doors, the secret code keys, the artifact rows', the
 * artifact upgrade menu's and the artifact collected menu's buttons) and the achievements'
 * scrolling list and rows, and the fight's flying button. Everything else under them is made by the
 * scene rule when first asked for.
 */
using System;
using UnityEngine;

public static class Prefabs
{
	public static void Build(Transform root)
	{
		Store(root.Find("StorePopup").GetComponent<UIStorePopup>());
		WorldMap(root.Find("WorldMapPage").GetComponent<UIWorldMapPage>());
		SecretCodes(root.Find("SecretCodesMenu"));
		Achievements(root.Find("AchievementsMenu").GetComponent<UIAchievementsMenu>());
		Equipment(root.Find("EquipmentPopup").GetComponent<UIEquipmentPopup>());
		ArtifactCollected(root.Find("GenericHUD").GetComponent<UIGenericHUD>().UIArtifactCollectedMenuPrefab);
		FlyingButton(root.GetComponent<UIRoot>());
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

	// an artifact row's reveal, reveal with a code, upgrade (+) and equip buttons; the upgrade menu's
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
}
