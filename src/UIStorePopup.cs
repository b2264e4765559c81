/*
 * Drives the store popup. Open plays the open clip and calls RefreshPopup, which hides all four
 * section roots and refills only the one chosen by currentStoreType from in-app product data and
 * locale strings. Each Fill method also writes prices, quantities and rewards into the static
 * arrays of UIStoreSection, and that class's purchase handlers read them by button index, so a
 * section must be filled before its buttons are used. Tab taps set currentStoreType and refresh,
 * while SetStoreType only moves the tab highlight. Open and Close record a start time on the UI
 * clock, and Update scrubs the matching clip against that clock, popping the popup when the close
 * clip ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIStorePopup : MonoBehaviour
{
	/// <summary>
	/// The order matches ToggleButtons indexes 0 to 3 in SetStoreType, and the value is passed to
	/// the in-app manager to pick the product group for prices and purchases.
	/// </summary>
	public enum StoreTypes
	{
		Gems,
		Coins,
		Helper,
		Packs
	}

	public UITextField tfPopupTitle;

	public GameObject CoinsSection;

	public GameObject GemsSection;

	public GameObject PacksSection;

	public GameObject BoostsSection;

	public UIButton[] ToggleButtons;

	public UIToggleButton SectionsToggle;

	public GameObject BlackBg;

	/// <summary>
	/// This is the section that the next RefreshPopup fills. Tab handlers set it directly, and
	/// SetStoreType sets it together with the toggle highlight.
	/// </summary>
	protected UIStorePopup.StoreTypes currentStoreType;

	private Animation m_pAnim;

	private float m_fAnimTimer;

	/// <summary>
	/// This is the AnimatedObj child that owns the Animation. Its scale is zeroed before any clip
	/// plays, so nothing shows until the open clip runs.
	/// </summary>
	private GameObject m_pMenu;

	/// <summary>
	/// This is the UI-clock time at which the current open or close clip started. Update subtracts
	/// it from TotalTime to get the clip position.
	/// </summary>
	protected float animForcedTime;

	/// <summary>
	/// Open and Close set these flags and Update clears them when the clip time reaches its length.
	/// Open and Close always set one and clear the other, so at most one is true.
	/// </summary>
	[HideInInspector]
	public bool IsClosing;

	public bool IsOpening;

	/// <summary>
	/// Sets the localized title, and then Open plays the open clip and refills the current section.
	/// </summary>
	private void OnShow(UIPopup popup)
	{
		this.tfPopupTitle.text = LocalizationsManager.GetLocaleString("store_popup_title");
		this.Open();
	}

	private void OnEnable()
	{
		// The dimming backdrop shows only when the active page is WorldMapPage.
		this.BlackBg.SetActive(Manager<UIManager>.Get().ActivePageName.Equals("WorldMapPage"));
		// HUD buttons are hidden while the store is enabled and restored in OnDisable. Both checks
		// skip a HUD whose GameObject is inactive.
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
	}

	private void OnDisable()
	{
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
		}
	}

	/// <summary>
	/// Fills five buttons from products purchase_gems_0 to purchase_gems_4. The fifth button, index
	/// 4, is the free-gems video slot: its quantity shows the video reward and it is dimmed and
	/// disabled when no video is available.
	/// </summary>
	private void FillGemsSection()
	{
		this.GemsSection.SetActive(true);
		// The arrays are replaced with five entries so that index 4 exists for the video slot.
		UIStoreSection.gemsQuantity = new int[5];
		UIStoreSection.gemsCostsInMoney = new float[5];
		for (int i = 0; i < 5; i++)
		{
			// Child names are 1-based and product keys are 0-based, so i = 0 maps SectionButton1
			// to purchase_gems_0.
			UIStoreButton storeButton = this.GemsSection.transform.FindChild("SectionButton" + (i + 1)).gameObject.GetComponent<UIStoreButton>();
			BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_gems_" + i);
			// The displayed price comes from the in-app manager, while the stored cost uses the
			// product's price field.
			storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Gems, i);
			storeButton.tfQuantity.text = inappDataForShopProductKey.quantity.ToString();
			storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_gems_" + i + "_title");
			UIStoreSection.gemsCostsInMoney[i] = inappDataForShopProductKey.price;
			UIStoreSection.gemsQuantity[i] = inappDataForShopProductKey.quantity;
			if (i == 4)
			{
				storeButton.tfQuantity.text = "+" + BeastQuest_CoinsServiceManager.Instance.NumGemsReward;
				// videoSlotAlpha is the alpha for the video slot: 1 when a video is ready and 0.35 otherwise.
				// The videoSlotAlpha > 0.9 tests below turn it back into a yes or no for the gems label, glow
				// and particle effect.
				float videoSlotAlpha = 1f;
				if (BeastQuest_CoinsServiceManager.Instance.IsFreeGemsVideoAvailable())
				{
					storeButton.btBuy.State = UIButton.StateType.Normal;
				}
				else
				{
					storeButton.btBuy.State = UIButton.StateType.Disabled;
					videoSlotAlpha = 0.35f;
				}
				storeButton.transform.FindChild("BG").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, videoSlotAlpha);
				storeButton.transform.FindChild("Icons/VideoIcon").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, videoSlotAlpha);
				storeButton.transform.FindChild("Icons/tfGems").gameObject.SetActive(videoSlotAlpha > 0.9f);
				storeButton.transform.FindChild("Icons/Glow").gameObject.SetActive(videoSlotAlpha > 0.9f);
				if (videoSlotAlpha > 0.9f)
				{
					storeButton.transform.FindChild("Icons/Fx_Gem_Brightness_shop").GetComponent<ParticleSystem>().Play(true);
				}
				else
				{
					storeButton.transform.FindChild("Icons/Fx_Gem_Brightness_shop").GetComponent<ParticleSystem>().Stop(true);
				}
			}
			// The best-value badge is optional per button. Its label is localized and it shows
			// only when the product's bestValue flag is set.
			if (storeButton.bestValueBadge != null)
			{
				storeButton.bestValueBadge.transform.FindChild("tfBest").gameObject.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("purchase_best_value");
				storeButton.bestValueBadge.SetActive(inappDataForShopProductKey.bestValue);
			}
		}
	}

	/// <summary>
	/// Fills four coin buttons priced in gems. The price is shown as "x" plus the price field, and
	/// it is truncated to int for the stored gem cost, so a price of 4.7 is stored as 4.
	/// </summary>
	private void FillCoinsSection()
	{
		this.CoinsSection.SetActive(true);
		UIStoreSection.coinsQuantity = new int[4];
		UIStoreSection.coinsCostsInGems = new int[4];
		for (int i = 0; i < 4; i++)
		{
			UIStoreButton storeButton = this.CoinsSection.transform.FindChild("SectionButton" + (i + 1)).gameObject.GetComponent<UIStoreButton>();
			BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_coins_" + i);
			storeButton.tfPrice.text = "x" + inappDataForShopProductKey.price.ToString();
			storeButton.tfQuantity.text = inappDataForShopProductKey.quantity.ToString();
			storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_coins_" + i + "_title");
			UIStoreSection.coinsCostsInGems[i] = (int)inappDataForShopProductKey.price;
			UIStoreSection.coinsQuantity[i] = inappDataForShopProductKey.quantity;
			if (storeButton.bestValueBadge != null)
			{
				storeButton.bestValueBadge.transform.FindChild("tfBest").gameObject.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("purchase_best_value");
				storeButton.bestValueBadge.SetActive(inappDataForShopProductKey.bestValue);
			}
		}
	}

	/// <summary>
	/// This is a coroutine started on UIRoot, so it runs on UIRoot's coroutine host instead of on
	/// this popup.
	/// </summary>
	private IEnumerator FillHelperSection()
	{
		this.BoostsSection.SetActive(true);
		// The section is activated first and filled after the frame ends. Until the loop runs, the
		// helper arrays still hold their previous contents.
		yield return new WaitForEndOfFrame();
		UIStoreSection.helperCosts = new float[4];
		UIStoreSection.helperCurrencyType = new BeastQuestDataLoader.CurrencyType[4];
		for (int i = 0; i < 4; i++)
		{
			// A recursive search is used, so the buttons can sit at any depth under BoostsSection.
			UIStoreButton storeButton = GameUtils.FindChildRecursive(this.BoostsSection.transform, "SectionButton" + (i + 1)).gameObject.GetComponent<UIStoreButton>();
			BeastQuestDataLoader.InappData inappData = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_helper_" + i);
			// A cash item shows the store price centered at x 0 with the Icon child hidden. A gem
			// item shows "x" plus the price, left-aligned at x 0.25, with the Icon shown.
			if (inappData.currencyType == BeastQuestDataLoader.CurrencyType.CASH)
			{
				storeButton.tfPrice.alignment = TextAnchor.UpperCenter;
				storeButton.tfPrice.transform.localPosition = new Vector3(0f, storeButton.tfPrice.transform.localPosition.y, storeButton.tfPrice.transform.localPosition.z);
				storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Helper, i);
				storeButton.btBuy.transform.FindChild("Icon").gameObject.SetActive(false);
			}
			else
			{
				storeButton.tfPrice.alignment = TextAnchor.UpperLeft;
				storeButton.tfPrice.transform.localPosition = new Vector3(0.25f, storeButton.tfPrice.transform.localPosition.y, storeButton.tfPrice.transform.localPosition.z);
				storeButton.tfPrice.text = "x" + inappData.price.ToString();
				storeButton.btBuy.transform.FindChild("Icon").gameObject.SetActive(true);
			}
			storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_helper_" + i + "_title");
			storeButton.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_helper_" + i + "_descr");
			if (storeButton.tfIconText != null)
			{
				// Only helpers 0 and 3 show a percentage, built from a config fraction times 100
				// and truncated: 0.5 becomes 50 and shows "+50%". A result of exactly 100 leaves
				// the text empty.
				int configValue = 0;
				if (i == 0)
				{
					configValue = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Coins_Doubler_Perc") * 100f);
					storeButton.tfIconText.text = ((configValue != 100) ? ("+" + configValue + "%") : string.Empty);
				}
				else if (i == 3)
				{
					configValue = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Master_Collector_Perc_Shown") * 100f);
					storeButton.tfIconText.text = ((configValue != 100) ? ("+" + configValue + "%") : string.Empty);
				}
			}
			UIStoreSection.helperCosts[i] = inappData.price;
			UIStoreSection.helperCurrencyType[i] = inappData.currencyType;
		}
		yield break;
	}

	/// <summary>
	/// Fills the two pack buttons in turn from purchase_pack_0 and purchase_pack_1. Each shows its
	/// gem, potion and coin rewards and stores them with the cash price for AddPackById.
	/// </summary>
	private void FillPacksSection()
	{
		this.PacksSection.SetActive(true);
		UIStoreSection.packsCostsInMoney = new float[2];
		UIStoreSection.packsGemsPrize = new int[2];
		UIStoreSection.packsPotionsPrize = new int[2];
		UIStoreSection.packsCoinsPrize = new int[2];
		UIStoreButton storeButton = this.PacksSection.transform.FindChild("SectionButton1").gameObject.GetComponent<UIStoreButton>();
		BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_pack_0");
		storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Packs, 0);
		storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_pack_0_title");
		storeButton.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_pack_0_descr");
		storeButton.transform.FindChild("Icons/tfGems").gameObject.GetComponent<UIBitmapTextField>().text = "+" + inappDataForShopProductKey.gems;
		storeButton.transform.FindChild("Icons/tfPotions").gameObject.GetComponent<UIBitmapTextField>().text = "+" + inappDataForShopProductKey.potions;
		storeButton.transform.FindChild("Icons/tfCoins").gameObject.GetComponent<UIBitmapTextField>().text = "+" + inappDataForShopProductKey.coins;
		UIStoreSection.packsCostsInMoney[0] = inappDataForShopProductKey.price;
		UIStoreSection.packsGemsPrize[0] = inappDataForShopProductKey.gems;
		UIStoreSection.packsPotionsPrize[0] = inappDataForShopProductKey.potions;
		UIStoreSection.packsCoinsPrize[0] = inappDataForShopProductKey.coins;
		storeButton = this.PacksSection.transform.FindChild("SectionButton2").gameObject.GetComponent<UIStoreButton>();
		inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_pack_1");
		storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Packs, 1);
		storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_pack_1_title");
		storeButton.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_pack_1_descr");
		storeButton.transform.FindChild("Icons/tfGems").gameObject.GetComponent<UIBitmapTextField>().text = "+" + inappDataForShopProductKey.gems;
		storeButton.transform.FindChild("Icons/tfPotions").gameObject.GetComponent<UIBitmapTextField>().text = "+" + inappDataForShopProductKey.potions;
		storeButton.transform.FindChild("Icons/tfCoins").gameObject.GetComponent<UIBitmapTextField>().text = "+" + inappDataForShopProductKey.coins;
		UIStoreSection.packsCostsInMoney[1] = inappDataForShopProductKey.price;
		UIStoreSection.packsGemsPrize[1] = inappDataForShopProductKey.gems;
		UIStoreSection.packsPotionsPrize[1] = inappDataForShopProductKey.potions;
		UIStoreSection.packsCoinsPrize[1] = inappDataForShopProductKey.coins;
	}

	/// <summary>
	/// All four sections are hidden first, so only the filled one ends up active. The Helper branch
	/// is a coroutine, so that section's arrays are only replaced after the end of the frame.
	/// </summary>
	public void RefreshPopup()
	{
		this.GemsSection.SetActive(false);
		this.CoinsSection.SetActive(false);
		this.BoostsSection.SetActive(false);
		this.PacksSection.SetActive(false);
		switch (this.currentStoreType)
		{
		case UIStorePopup.StoreTypes.Gems:
			this.FillGemsSection();
			break;
		case UIStorePopup.StoreTypes.Coins:
			this.FillCoinsSection();
			break;
		case UIStorePopup.StoreTypes.Helper:
			// The coroutine runs on UIRoot, not on this component.
			UIRoot.Instance.StartCoroutine(this.FillHelperSection());
			break;
		case UIStorePopup.StoreTypes.Packs:
			this.FillPacksSection();
			break;
		}
	}

	/// <summary>
	/// Changes the stored type and the highlighted tab but does not refill anything. Callers call
	/// RefreshPopup themselves, as Fix does.
	/// </summary>
	public void SetStoreType(UIStorePopup.StoreTypes t)
	{
		this.currentStoreType = t;
		switch (t)
		{
		case UIStorePopup.StoreTypes.Gems:
			this.SectionsToggle.SetActiveButton(this.ToggleButtons[0]);
			break;
		case UIStorePopup.StoreTypes.Coins:
			this.SectionsToggle.SetActiveButton(this.ToggleButtons[1]);
			break;
		case UIStorePopup.StoreTypes.Helper:
			this.SectionsToggle.SetActiveButton(this.ToggleButtons[2]);
			break;
		case UIStorePopup.StoreTypes.Packs:
			this.SectionsToggle.SetActiveButton(this.ToggleButtons[3]);
			break;
		}
	}

	/// <summary>
	/// After 0.2 seconds of scaled time, switches to the Helper tab and refills it.
	/// </summary>
	public void FixScroller()
	{
		UIRoot.Instance.StartCoroutine(this.Fix());
	}

	private IEnumerator Fix()
	{
		yield return new WaitForSeconds(0.2f);
		this.SetStoreType(UIStorePopup.StoreTypes.Helper);
		this.RefreshPopup();
		yield break;
	}

	/// <summary>
	/// Close only starts the close clip. Camera input is re-enabled here, and again when Update
	/// finishes the clip.
	/// </summary>
	private void Signal_OnBtCloseRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		this.Close();
		WorldGame.Instance.Cam.InputEnabled = true;
	}

	private void Signal_ChangeSection(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// The section is picked by the tapped button's GameObject name. Any name that is not
		// listed falls back to Gems.
		switch (button.name)
		{
		case "Tab1":
		default:
			this.currentStoreType = UIStorePopup.StoreTypes.Gems;
			break;
		case "Tab2":
			this.currentStoreType = UIStorePopup.StoreTypes.Coins;
			break;
		case "Tab3":
			this.currentStoreType = UIStorePopup.StoreTypes.Helper;
			break;
		case "Tab4":
			this.currentStoreType = UIStorePopup.StoreTypes.Packs;
			break;
		}
		this.RefreshPopup();
	}

	private void Awake()
	{
		this.m_pMenu = base.transform.FindChild("AnimatedObj").gameObject;
		this.m_pMenu.transform.localScale = Vector3.zero;
		this.m_pAnim = this.m_pMenu.GetComponent<Animation>();
	}

	public void Open()
	{
		// Camera input stays off until the popup is closed.
		WorldGame.Instance.Cam.InputEnabled = false;
		this.IsOpening = true;
		this.IsClosing = false;
		// For example, if the open clip starts at TotalTime 10.0, Update sets the clip time to 0.3
		// at TotalTime 10.3, so the clip follows the UI clock.
		this.animForcedTime = Manager<UIManager>.Get().UITimeSource.TotalTime;
		// Repeats Awake's lookup when m_pMenu is still null.
		if (this.m_pMenu == null)
		{
			this.m_pMenu = base.transform.FindChild("AnimatedObj").gameObject;
			this.m_pMenu.transform.localScale = Vector3.zero;
			this.m_pAnim = this.m_pMenu.GetComponent<Animation>();
		}
		// The clip is rewound to 0 so that every open starts from the first frame.
		this.m_pAnim["QuestMenuOpen@"].time = 0f;
		this.m_pAnim.Play("QuestMenuOpen@");
		this.RefreshPopup();
	}

	public void Close()
	{
		this.IsOpening = false;
		this.IsClosing = true;
		this.animForcedTime = Manager<UIManager>.Get().UITimeSource.TotalTime;
		this.m_pAnim["QuestMenuClose@"].time = 0f;
		this.m_pAnim.Play("QuestMenuClose@");
	}

	/// <summary>
	/// Waits one clip length if less than that has passed since m_fAnimTimer, then zeroes the menu
	/// scale, restores camera input and pops the popup.
	/// </summary>
	private IEnumerator CloseDelayed()
	{
		if (TimeManager.time - this.m_fAnimTimer < this.m_pAnim.clip.length)
		{
			yield return new WaitForSeconds(this.m_pAnim.clip.length);
		}
		if (this.m_pMenu != null)
		{
			this.m_pMenu.transform.localScale = Vector3.zero;
		}
		WorldGame.Instance.Cam.InputEnabled = true;
		Manager<UIManager>.Get().PopPopup();
		this.IsClosing = false;
		yield break;
	}

	/// <summary>
	/// Both clips are driven by hand every frame. For example, a close started at TotalTime 5.0
	/// with a 0.4-second clip pops the popup on the first frame where TotalTime is at least 5.4.
	/// </summary>
	private void Update()
	{
		if (this.IsOpening)
		{
			this.m_pAnim["QuestMenuOpen@"].time = UIManager.Instance.UITimeSource.TotalTime - this.animForcedTime;
			if (this.m_pAnim["QuestMenuOpen@"].time >= this.m_pAnim["QuestMenuOpen@"].length)
			{
				this.IsOpening = false;
			}
		}
		if (this.IsClosing)
		{
			this.m_pAnim["QuestMenuClose@"].time = UIManager.Instance.UITimeSource.TotalTime - this.animForcedTime;
			if (this.m_pAnim["QuestMenuClose@"].time >= this.m_pAnim["QuestMenuClose@"].length)
			{
				this.IsClosing = false;
				WorldGame.Instance.Cam.InputEnabled = true;
				Manager<UIManager>.Get().PopPopup();
			}
		}
	}

	/// <summary>
	/// The back action does the same as tapping close, but only when btClose exists, is active in
	/// the hierarchy and is in the Normal state, so a hidden or disabled close button blocks it.
	/// </summary>
	private void OnBackButtonAction()
	{
		UIButton closeButton = base.transform.FindChild("AnimatedObj/btClose").GetComponent<UIButton>();
		if (closeButton != null && closeButton.gameObject.activeInHierarchy && closeButton.State == UIButton.StateType.Normal)
		{
			this.Signal_OnBtCloseRelease(closeButton);
		}
	}
}
