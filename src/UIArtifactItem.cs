/*
 * Drives one artifact slot in the equipment screen. Init binds the slot to an Artifact, caches its
 * child objects by fixed paths and switches all its text to masked materials, then calls Refresh.
 * Refresh repaints every part from the artifact's data. It picks between a hidden panel, whose
 * reveal button is priced from a cost step shared by all slots, and a shown panel, which splits
 * into acquired and not-acquired views. The button handlers change the artifact through
 * ArtifactsManager or GameData, then repaint through Refresh or through the equipment menu. The
 * first Refresh destroys every icon that does not match the bound artifact.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIArtifactItem : MonoBehaviour
{
	/// <summary>
	/// The artifact shown. It is set only by Init, and Refresh does nothing until it is set.
	/// </summary>
	private Artifact m_pArtifact;

	/// <summary>
	/// Both are inside ShowStuff: AquiredStuff is shown while the artifact's level is above zero,
	/// and NotAquiredStuff while the level is exactly zero.
	/// </summary>
	private Transform AquiredStuff;

	private Transform NotAquiredStuff;

	private UITextField ArtifactTitleText;

	private UITextField ArtifactDescText;

	private UITextField UnknownText;

	private UITextField ArtifactRevealCostText;

	private UITextField ArtifactRevealText;

	private UIBitmapTextField ArtifactLevelText;

	private UIBitmapTextField ArtifactPiecesText;

	private UIBitmapTextField ArtifactPiecesAmountText;

	private GameObject IconCommon;

	private GameObject IconRare;

	private GameObject IconEpic;

	private GameObject SelectedBG;

	/// <summary>
	/// Refresh shows HiddenStuff while the artifact has no total exp and was never revealed, and
	/// shows ShowStuff once either of those changes.
	/// </summary>
	private Transform ShowStuff;

	private Transform HiddenStuff;

	private GameObject PlusButton;

	private UIBar PiecesBar;

	/// <summary>
	/// Public so UIArtifactUpgradeMenu can use its position as the spot for the upgrade effect.
	/// </summary>
	[HideInInspector]
	public Transform ArtifactIcons;

	private Transform ArtifactGhostIcons;

	private Transform HiddenIcons;

	private Transform EquipCheckbox;

	private Transform GemCostIcon;

	private Transform GoldCostIcon;

	/// <summary>
	/// Set by OnRevealWithCodeClick before leaving for the secret codes page. They are static, so
	/// they keep their values after the equipment popup is closed.
	/// </summary>
	public static Vector3 LastPosReveal;

	public static Artifact LastCodeArtifact;

	public static UIArtifactItem LastCodeArtifactItem;

	/// <summary>
	/// Reveal price entry for the current cost step. Refresh looks it up, and OnRevealClick charges
	/// whatever price was current at the last refresh.
	/// </summary>
	private ArtifactRevealValue m_kRevealValue;

	/// <summary>
	/// Becomes true after the first Refresh has destroyed the unused icons, so later refreshes skip
	/// that step.
	/// </summary>
	private bool m_bOptimized;

	/// <summary>
	/// Shared by all items. It is the index into the reveal value table: it is loaded from saved
	/// generic data in Init and raised by each paid reveal, so each reveal moves every slot to the
	/// next step's price.
	/// </summary>
	private static int m_iRevealCostStep;

	static UIArtifactItem()
	{
		m_iRevealCostStep = 0;
	}

	public void Init(Artifact pArtifact)
	{
		m_pArtifact = pArtifact;
		// Re-read on every Init, so a new item starts from the saved step rather than from the
		// static's last value.
		m_iRevealCostStep = int.Parse(DataManager.GetGenericData("ArtifactRevealCostStep", 0));
		// Child lookups use fixed path names. FindChild returns null for a missing path, and the
		// .gameObject or GetComponent call that follows then throws, so the prefab must keep these
		// names.
		SelectedBG = base.transform.FindChild("SelectedBG").gameObject;
		ShowStuff = base.transform.FindChild("ShowStuff");
		HiddenStuff = base.transform.FindChild("HiddenStuff");
		SelectedBG.SetActive(false);
		AquiredStuff = ShowStuff.FindChild("_AquiredStuff");
		NotAquiredStuff = ShowStuff.FindChild("_NotAquiredStuff");
		ArtifactRevealText = HiddenStuff.FindChild("RevealButton/tfReveal").GetComponent<UITextField>();
		ArtifactRevealCostText = HiddenStuff.FindChild("RevealButton/tfRevealAmount").GetComponent<UITextField>();
		UnknownText = HiddenStuff.FindChild("UnknownText").GetComponent<UITextField>();
		ArtifactTitleText = ShowStuff.FindChild("TitleText").GetComponent<UITextField>();
		ArtifactDescText = ShowStuff.FindChild("DescText").GetComponent<UITextField>();
		ArtifactLevelText = AquiredStuff.FindChild("LevelPaddle/tfLevel").GetComponent<UIBitmapTextField>();
		ArtifactPiecesText = NotAquiredStuff.FindChild("tfPieces").GetComponent<UIBitmapTextField>();
		ArtifactPiecesAmountText = AquiredStuff.FindChild("LevelPaddle/tfPiecesAmount").GetComponent<UIBitmapTextField>();
		IconCommon = AquiredStuff.FindChild("Rarity/Common").gameObject;
		IconRare = AquiredStuff.FindChild("Rarity/Rare").gameObject;
		IconEpic = AquiredStuff.FindChild("Rarity/Epic").gameObject;
		PlusButton = ShowStuff.FindChild("Plus").gameObject;
		PiecesBar = AquiredStuff.FindChild("PiecesBar").gameObject.GetComponent<UIBar>();
		ArtifactIcons = AquiredStuff.FindChild("Icons");
		ArtifactGhostIcons = NotAquiredStuff.FindChild("GhostIcons");
		HiddenIcons = HiddenStuff.FindChild("HiddenIcons");
		EquipCheckbox = ShowStuff.FindChild("EquipCheckbox");
		GemCostIcon = HiddenStuff.transform.FindChild("RevealButton/CostIcons/Gems");
		GoldCostIcon = HiddenStuff.transform.FindChild("RevealButton/CostIcons/Gold");
		// If either shared masked material is missing, Debug.DebugBreak pauses the editor for
		// inspection.
		Material maskedMaterial = UIRoot.Instance.MaskedMaterial;
		Material fontMaskedMaterial = UIRoot.Instance.FontMaskedMaterial;
		if (maskedMaterial == null || fontMaskedMaterial == null)
		{
			Debug.DebugBreak();
		}
		// GetAllComponents fills the lists passed by ref. Every text field found is then switched
		// to the masked font or sprite material.
		List<UITextField> textFields = new List<UITextField>();
		GameUtils.GetAllComponents<UITextField>(base.transform, ref textFields);
		List<UIBitmapTextField> bitmapTextFields = new List<UIBitmapTextField>();
		GameUtils.GetAllComponents<UIBitmapTextField>(base.transform, ref bitmapTextFields);
		int count = textFields.Count;
		for (int i = 0; i < count; i++)
		{
			textFields[i].ChangeMaterial(fontMaskedMaterial);
		}
		count = bitmapTextFields.Count;
		for (int i = 0; i < count; i++)
		{
			bitmapTextFields[i].material = maskedMaterial;
		}
		// The bar starts at zero against the exp needed for the next level, so it has a maximum
		// before Refresh sets the real value.
		PiecesBar.Init(0f, m_pArtifact.Data.ArtifactExpNext);
		Refresh();
	}

	public Artifact GetArtifact()
	{
		return m_pArtifact;
	}

	/// <summary>
	/// Called after Init, and again after each change made by the handlers below and by
	/// UIArtifactUpgradeMenu. It first reloads the artifact's static data with FillFromXML, then
	/// rebuilds the description.
	/// </summary>
	public void Refresh()
	{
		if (m_pArtifact == null)
		{
			Debug.LogWarning("ArtifactItem not yet initialized!");
			return;
		}
		Artifact.FillFromXML(ref m_pArtifact);
		m_pArtifact.RefreshDescription();
		ArtifactTitleText.text = m_pArtifact.ArtifactName;
		ArtifactDescText.text = m_pArtifact.ArtifactDescription;
		ArtifactLevelText.text = m_pArtifact.ArtifactLevel.ToString();
		// Shown as exp/next, e.g. 2 pieces of 5 reads "2/5". The copy in the acquired view is
		// hidden at max level.
		ArtifactPiecesText.text = m_pArtifact.Data.ArtifactExp + "/" + m_pArtifact.Data.ArtifactExpNext;
		ArtifactPiecesAmountText.text = m_pArtifact.Data.ArtifactExp + "/" + m_pArtifact.Data.ArtifactExpNext;
		ArtifactPiecesAmountText.gameObject.SetActive(m_pArtifact.ArtifactLevel < m_pArtifact.ArtifactMaxLevel);
		// SelectedBG highlights an equipped artifact.
		SelectedBG.SetActive(value: false);
		SelectedBG.SetActive(m_pArtifact.ArtifactEnabled);
		// These null checks also skip icons destroyed by the first Refresh, because Unity compares
		// destroyed objects equal to null.
		if (IconCommon != null)
		{
			IconCommon.SetActive(m_pArtifact.ArtifactRarity == Artifact.ArtifactRarities.Common);
		}
		if (IconRare != null)
		{
			IconRare.SetActive(m_pArtifact.ArtifactRarity == Artifact.ArtifactRarities.Rare);
		}
		if (IconEpic != null)
		{
			IconEpic.SetActive(m_pArtifact.ArtifactRarity == Artifact.ArtifactRarities.Epic);
		}
		// The cost entry for the shared step. Its currency string decides whether the gold icon or
		// the gem icon is shown.
		m_kRevealValue = BeastQuestDataLoader.Instance.ArtifactsRevealValuesDictionary[m_iRevealCostStep];
		GoldCostIcon.gameObject.SetActive(m_kRevealValue.CurrencyType == "Gold");
		GemCostIcon.gameObject.SetActive(m_kRevealValue.CurrencyType == "Gems");
		ArtifactRevealCostText.text = "x" + m_kRevealValue.Value;
		ArtifactRevealText.text = LocalizationsManager.GetLocaleString("reveal");
		// Only the hidden icon whose name equals the category name stays active.
		foreach (Transform hiddenIcon in HiddenIcons)
		{
			if (hiddenIcon.gameObject != null)
			{
				hiddenIcon.gameObject.SetActive(hiddenIcon.name == m_pArtifact.ArtifactCategory.ToString());
			}
		}
		// All type icons are switched off, then only the child named after the artifact type is
		// switched back on. If no child has that name, none is visible.
		foreach (Transform artifactIcon in ArtifactIcons)
		{
			if (artifactIcon.gameObject != null)
			{
				artifactIcon.gameObject.SetActive(value: false);
			}
		}
		Transform typeIcon = ArtifactIcons.FindChild(m_pArtifact.Data.ArtifactType.ToString());
		if (typeIcon != null)
		{
			typeIcon.gameObject.SetActive(value: true);
		}
		foreach (Transform artifactGhostIcon in ArtifactGhostIcons)
		{
			if (artifactGhostIcon.gameObject != null)
			{
				artifactGhostIcon.gameObject.SetActive(value: false);
			}
		}
		Transform typeGhostIcon = ArtifactGhostIcons.FindChild(m_pArtifact.Data.ArtifactType.ToString());
		if (typeGhostIcon != null)
		{
			typeGhostIcon.gameObject.SetActive(value: true);
			Transform pieces = typeGhostIcon.FindChild("Pieces");
			Transform ghostPieces = typeGhostIcon.FindChild("GhostPieces");
			if (pieces != null && ghostPieces != null)
			{
				// The loop count comes from the Pieces child count. Piece i is shown when i <
				// ArtifactExp and GhostPiece i otherwise, e.g. with 3 exp and 5 slots, Piece0-2
				// and GhostPiece3-4 are visible.
				for (int i = 0; i < pieces.childCount; i++)
				{
					Transform piece = pieces.FindChild("Piece" + i);
					if (piece != null)
					{
						piece.gameObject.SetActive(m_pArtifact.Data.ArtifactExp - 1 >= i);
					}
					Transform ghostPiece = ghostPieces.FindChild("GhostPiece" + i);
					if (ghostPiece != null)
					{
						ghostPiece.gameObject.SetActive(m_pArtifact.Data.ArtifactExp - 1 < i);
					}
				}
			}
		}
		// The equip checkbox appears only for acquired artifacts, showing Active or NotActive
		// according to the enabled flag.
		EquipCheckbox.FindChild("Active").gameObject.SetActive(m_pArtifact.ArtifactEnabled && m_pArtifact.ArtifactLevel > 0);
		EquipCheckbox.FindChild("NotActive").gameObject.SetActive(!m_pArtifact.ArtifactEnabled && m_pArtifact.ArtifactLevel > 0);
		PiecesBar.SetValue(m_pArtifact.Data.ArtifactExp, m_pArtifact.Data.ArtifactExpNext);
		// The bar is switched on here only when there is progress below max level. Below, reaching
		// max level hides it together with the plus button.
		if (m_pArtifact.Data.ArtifactExp > 0 && m_pArtifact.ArtifactLevel < m_pArtifact.ArtifactMaxLevel)
		{
			PiecesBar.gameObject.SetActive(value: true);
		}
		AquiredStuff.gameObject.SetActive(m_pArtifact.ArtifactLevel > 0);
		NotAquiredStuff.gameObject.SetActive(m_pArtifact.ArtifactLevel == 0);
		if (m_pArtifact.ArtifactLevel >= m_pArtifact.ArtifactMaxLevel)
		{
			PlusButton.SetActive(value: false);
			PiecesBar.gameObject.SetActive(value: false);
		}
		HiddenStuff.gameObject.SetActive(m_pArtifact.Data.ArtifactTotalExp == 0 && !m_pArtifact.Data.ArtifactWasRevealed);
		ShowStuff.gameObject.SetActive(m_pArtifact.Data.ArtifactTotalExp > 0 || m_pArtifact.Data.ArtifactWasRevealed);
		// Sets the hidden panel's text and reveal button. Open-world unlocks show a secret text
		// and no reveal button. Code unlocks that are not yet owned show the name and the code
		// button. All others show an unknown text and the paid reveal button.
		if (m_pArtifact.UnlockedInOpenWorld)
		{
			switch (m_pArtifact.ArtifactCategory)
			{
			case Artifact.ArtifactCategories.Amulet:
				UnknownText.text = LocalizationsManager.GetLocaleString("secret_amulet");
				break;
			case Artifact.ArtifactCategories.Emblem:
				UnknownText.text = LocalizationsManager.GetLocaleString("secret_emblem");
				break;
			case Artifact.ArtifactCategories.Rune:
				UnknownText.text = LocalizationsManager.GetLocaleString("secret_rune");
				break;
			}
			HiddenStuff.transform.FindChild("RevealButton").gameObject.SetActive(value: false);
			HiddenStuff.transform.FindChild("RevealButtonWithCode").gameObject.SetActive(value: false);
		}
		else if (m_pArtifact.UnlockedByCode && m_pArtifact.ArtifactLevel <= 0)
		{
			HiddenStuff.transform.FindChild("RevealButton").gameObject.SetActive(value: false);
			HiddenStuff.transform.FindChild("RevealButtonWithCode").gameObject.SetActive(value: true);
			UnknownText.text = m_pArtifact.ArtifactName;
		}
		else
		{
			switch (m_pArtifact.ArtifactCategory)
			{
			case Artifact.ArtifactCategories.Amulet:
				UnknownText.text = LocalizationsManager.GetLocaleString("unknown_amulet");
				break;
			case Artifact.ArtifactCategories.Emblem:
				UnknownText.text = LocalizationsManager.GetLocaleString("unknown_emblem");
				break;
			case Artifact.ArtifactCategories.Rune:
				UnknownText.text = LocalizationsManager.GetLocaleString("unknown_rune");
				break;
			}
			HiddenStuff.transform.FindChild("RevealButton").gameObject.SetActive(value: true);
			HiddenStuff.transform.FindChild("RevealButtonWithCode").gameObject.SetActive(value: false);
		}
		// On the first refresh only, children that do not match this artifact's category, type and
		// rarity are destroyed. Destroy takes effect at the end of the frame, so the toggles above
		// still ran on them. Afterwards the item can only show this artifact.
		if (!m_bOptimized)
		{
			foreach (Transform hiddenIcon in HiddenIcons)
			{
				if (hiddenIcon.gameObject.name != m_pArtifact.ArtifactCategory.ToString())
				{
					UnityEngine.Object.Destroy(hiddenIcon.gameObject);
				}
			}
			foreach (Transform artifactIcon in ArtifactIcons)
			{
				if (artifactIcon.gameObject.name != m_pArtifact.Data.ArtifactType.ToString())
				{
					UnityEngine.Object.Destroy(artifactIcon.gameObject);
				}
			}
			foreach (Transform artifactGhostIcon in ArtifactGhostIcons)
			{
				if (artifactGhostIcon.gameObject.name != m_pArtifact.Data.ArtifactType.ToString())
				{
					UnityEngine.Object.Destroy(artifactGhostIcon.gameObject);
				}
			}
			if (m_pArtifact.ArtifactRarity != Artifact.ArtifactRarities.Common)
			{
				UnityEngine.Object.Destroy(IconCommon.gameObject);
			}
			if (m_pArtifact.ArtifactRarity != Artifact.ArtifactRarities.Rare)
			{
				UnityEngine.Object.Destroy(IconRare.gameObject);
			}
			if (m_pArtifact.ArtifactRarity != Artifact.ArtifactRarities.Epic)
			{
				UnityEngine.Object.Destroy(IconEpic.gameObject);
			}
			m_bOptimized = true;
		}
	}

	/// <summary>
	/// Passes this item along with the artifact so the upgrade popup can refresh it after a
	/// purchase.
	/// </summary>
	private void OnPlusClick(UIButton pButton)
	{
		if (m_pArtifact != null)
		{
			GameAudioManager.Instance.PlaySound("Interface/popup_dialogue", false);
			WorldGame.Instance.EquipmentMenu.ShowArtifactUpgrade(m_pArtifact, this);
		}
	}

	/// <summary>
	/// Cheat path that grants one piece directly. Comparing the level before and after tells
	/// whether that piece completed a level, which triggers the effect and the tracking.
	/// </summary>
	private void OnPlusClickDebug(UIButton pButton)
	{
		if (UIWorldHUD.Cheats && m_pArtifact != null)
		{
			int artifactLevel = m_pArtifact.ArtifactLevel;
			ArtifactsManager.Instance.CollectPiece(m_pArtifact.Data.ArtifactType);
			Refresh();
			if (m_pArtifact.ArtifactLevel != artifactLevel)
			{
				WorldGame.Instance.EquipmentMenu.ShowArtifactUpgradeEffect(ArtifactIcons.position);
				if (BeastQuest_OmniataManager.Instance != null)
				{
					BeastQuest_OmniataManager.Instance.TrackItemCompleted(m_pArtifact.ArtifactName, m_pArtifact.ArtifactLevel, 0);
				}
			}
		}
	}

	/// <summary>
	/// Equipping goes through ArtifactsManager, then Refresh updates SelectedBG and the checkbox.
	/// </summary>
	private void OnEquipClick(UIButton pButton)
	{
		ArtifactsManager.Instance.EnableArtifact(m_pArtifact.Data.ArtifactType);
		GameAudioManager.Instance.PlaySound("equip_artifact", 0.7f);
		Refresh();
	}

	private void OnUnequipClick(UIButton pButton)
	{
		ArtifactsManager.Instance.DisableArtifact(m_pArtifact.Data.ArtifactType);
		Refresh();
	}

	/// <summary>
	/// NextMenu is set to the category's submenu before the balance check, so it stays set even
	/// when the store opens instead.
	/// </summary>
	private void OnRevealClick(UIButton pButton)
	{
		UIEquipmentPopup.NextMenu = UIEquipmentPopup.SubMenus.None;
		if (m_pArtifact.ArtifactCategory == Artifact.ArtifactCategories.Amulet)
		{
			UIEquipmentPopup.NextMenu = UIEquipmentPopup.SubMenus.Amulets;
		}
		else if (m_pArtifact.ArtifactCategory == Artifact.ArtifactCategories.Rune)
		{
			UIEquipmentPopup.NextMenu = UIEquipmentPopup.SubMenus.Runes;
		}
		else if (m_pArtifact.ArtifactCategory == Artifact.ArtifactCategories.Emblem)
		{
			UIEquipmentPopup.NextMenu = UIEquipmentPopup.SubMenus.Emblems;
		}
		// Any currency other than "Gems" is paid in gold. If the balance is short, the store opens
		// on the matching tab and the reveal stops with nothing spent.
		if (m_kRevealValue.CurrencyType == "Gems")
		{
			if (GameData.Gems >= m_kRevealValue.Value)
			{
				GameData.RemoveGems(m_kRevealValue.Value, true);
			}
			else if (GameData.Gems - m_kRevealValue.Value < 0)
			{
				Manager<UIManager>.Get().PushPopup("StorePopup");
				Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
				return;
			}
		}
		else if (GameData.Gold >= m_kRevealValue.Value)
		{
			GameData.RemoveGold(m_kRevealValue.Value);
		}
		else if (GameData.Gold - m_kRevealValue.Value < 0)
		{
			Manager<UIManager>.Get().PushPopup("StorePopup");
			Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
			return;
		}
		if (BeastQuest_OmniataManager.Instance != null)
		{
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase("item_reveal", 0, "gems", m_kRevealValue.Value);
		}
		// The step advances and is clamped to REVEAL_MAX_STEP, then saved; e.g. step 2 becomes 3,
		// while a step already at the maximum stays there.
		m_iRevealCostStep++;
		m_iRevealCostStep = Mathf.Clamp(m_iRevealCostStep, 0, Artifact.REVEAL_MAX_STEP);
		DataManager.SetGenericData("ArtifactRevealCostStep", m_iRevealCostStep);
		// The reveal grants one piece, and the revealed flag keeps ShowStuff visible from now on.
		// Save persists both.
		ArtifactsManager.Instance.CollectPiece(m_pArtifact.Data.ArtifactType);
		m_pArtifact.Data.ArtifactWasRevealed = true;
		m_pArtifact.Save();
		WorldGame.Instance.EquipmentMenu.RefreshCategory(m_pArtifact.ArtifactCategory);
		WorldGame.Instance.EquipmentMenu.ShowArtifactRevealEffect(ArtifactIcons.position);
	}

	/// <summary>
	/// The code reveal happens on the SecretCodesMenu page. The statics keep the artifact and the
	/// icon position for it after this popup closes.
	/// </summary>
	private void OnRevealWithCodeClick(UIButton pButton)
	{
		LastPosReveal = ArtifactIcons.position;
		LastCodeArtifact = m_pArtifact;
		UIRoot.Instance.ClosePopup("EquipmentPopup");
		UIManager.Instance.GoToPage("SecretCodesMenu");
	}
}
