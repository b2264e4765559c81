/*
 * Popup that offers to buy or upgrade one artifact for gems. Setup stores the artifact and the
 * UIArtifactItem to refresh afterwards. OnBuyClick pays, levels the artifact up through
 * ArtifactsManager, refreshes that item and hides the popup, while OnCancelClick only hides it.
 */
using UnityEngine;

public class UIArtifactUpgradeMenu : MonoBehaviour
{
	public GameObject Menu;

	public Transform ArtifactIcons;

	public Transform ArtifactRariryIcons;

	public UITextField ArtifactTitleText;

	public UITextField ArtifactInfoText;

	public UIBitmapTextField GemAmountText;

	private Artifact m_pArtifact;

	private UIArtifactItem m_pSelectedArtifactItem;

	private void OnEnable()
	{
		// Menu returns to zero scale each time the popup is enabled.
		Menu.transform.localScale = Vector3.zero;
	}

	public void Setup(Artifact pArtifact, UIArtifactItem pItem)
	{
		m_pArtifact = pArtifact;
		m_pSelectedArtifactItem = pItem;
		// Icons are matched by child name against the type and rarity names, so only the matching
		// child is shown.
		foreach (Transform artifactIcon in ArtifactIcons)
		{
			artifactIcon.gameObject.SetActive(pArtifact.Data.ArtifactType.ToString() == artifactIcon.gameObject.name);
		}
		foreach (Transform artifactRariryIcon in ArtifactRariryIcons)
		{
			artifactRariryIcon.gameObject.SetActive(pArtifact.ArtifactRarity.ToString() == artifactRariryIcon.gameObject.name);
		}
		ArtifactTitleText.text = pArtifact.ArtifactName;
		GemAmountText.text = pArtifact.ArtifactUpgradeCost.ToString();
		// Level 0 shows the buy text. Otherwise the upgrade text names the next level, e.g. level
		// 2 shows 3 between the prefix and the postfix.
		if (pArtifact.ArtifactLevel == 0)
		{
			ArtifactInfoText.text = LocalizationsManager.GetLocaleString("popup_buy_artifact");
		}
		else
		{
			ArtifactInfoText.text = LocalizationsManager.GetLocaleString("popup_upgrade_artifact_prefix") + (pArtifact.ArtifactLevel + 1) + LocalizationsManager.GetLocaleString("popup_upgrade_artifact_postfix");
		}
	}

	private void OnBuyClick(UIButton pButton)
	{
		// Set before paying, so it stays set even when the store opens instead.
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
		// Stays 0 unless gems were paid, and is the amount reported to tracking.
		int num = 0;
		if (GameData.Gems >= m_pArtifact.ArtifactUpgradeCost)
		{
			num = m_pArtifact.ArtifactUpgradeCost;
			GameData.RemoveGems(num, true);
		}
		else if (GameData.Gems - m_pArtifact.ArtifactUpgradeCost < 0)
		{
			Manager<UIManager>.Get().PushPopup("StorePopup");
			Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
			return;
		}
		// Tracking runs after LevelUpArtifact, so it reports the new level.
		ArtifactsManager.Instance.LevelUpArtifact(m_pArtifact.Data.ArtifactType);
		m_pSelectedArtifactItem.Refresh();
		WorldGame.Instance.EquipmentMenu.HideArtifactUpgrade();
		WorldGame.Instance.EquipmentMenu.ShowArtifactUpgradeEffect(m_pSelectedArtifactItem.ArtifactIcons.position);
		if (BeastQuest_OmniataManager.Instance != null)
		{
			BeastQuest_OmniataManager.Instance.TrackItemCompleted(m_pArtifact.ArtifactName, m_pArtifact.ArtifactLevel, num);
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase(m_pArtifact.ArtifactName, m_pArtifact.ArtifactLevel, "gems", num);
		}
	}

	private void OnCancelClick(UIButton pButton)
	{
		WorldGame.Instance.EquipmentMenu.HideArtifactUpgrade();
		GameAudioManager.Instance.PlaySound("Interface/close_equipment_popup", false);
	}
}
