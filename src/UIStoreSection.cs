/*
 * Keeps the store's price and reward tables as static arrays that all section instances share, and
 * handles buy taps for one section. UIStorePopup's Fill methods overwrite these arrays before use.
 * A tap looks up the button's index in SectionButtons. Index 4 starts the free-gems video, the
 * Coins section spends gems directly, and every other section goes through the in-app manager,
 * whose success callback grants gems, packs or helpers by the same index. Helper buttons hide
 * their buy button and show a check once GameData reports that helper as active.
 */
using System;
using UnityEngine;

public class UIStoreSection : MonoBehaviour
{
	/// <summary>
	/// These values are only initial defaults, because UIStorePopup replaces the arrays when it
	/// fills a section. The gem arrays then get five entries.
	/// </summary>
	public static int[] gemsQuantity = new int[]
	{
		20,
		100,
		300,
		850
	};

	public static float[] gemsCostsInMoney = new float[]
	{
		0.99f,
		3.99f,
		9.99f,
		24.99f
	};

	public static int[] coinsQuantity = new int[]
	{
		120,
		250,
		550,
		1250
	};

	public static int[] coinsCostsInGems = new int[]
	{
		1,
		2,
		4,
		8
	};

	public static float[] packsCostsInMoney = new float[]
	{
		1.29f,
		2.49f
	};

	public static int[] packsGemsPrize = new int[]
	{
		15,
		45
	};

	public static int[] packsPotionsPrize = new int[]
	{
		3,
		8
	};

	public static int[] packsCoinsPrize = new int[]
	{
		750,
		2000
	};

	public static float[] helperCosts = new float[]
	{
		2.99f,
		2.99f,
		2.99f,
		2.99f
	};

	public static BeastQuestDataLoader.CurrencyType[] helperCurrencyType = new BeastQuestDataLoader.CurrencyType[]
	{
		BeastQuestDataLoader.CurrencyType.CASH,
		BeastQuestDataLoader.CurrencyType.CASH,
		BeastQuestDataLoader.CurrencyType.CASH
	};

	public UIStorePopup storePopup;

	public UIStoreButton[] SectionButtons;

	/// <summary>
	/// The store type this section serves. It decides how taps are routed and whether helper setup
	/// runs.
	/// </summary>
	public UIStorePopup.StoreTypes currentSectionType;

	private void OnEnable()
	{
		this.SetupSectionButtons();
	}

	/// <summary>
	/// Awake subscribes each buy button once and sets up button states. OnEnable sets them up
	/// again, so helpers bought elsewhere show as owned whenever the section is reactivated.
	/// </summary>
	private void Awake()
	{
		this.SetupSectionButtons();
		for (int i = 0; i < this.SectionButtons.Length; i++)
		{
			this.SectionButtons[i].btBuy.onReleaseEvent.AddTarget(base.gameObject, "Signal_SectionButtonRelease");
		}
	}

	private void SetupSectionButtons()
	{
		for (int i = 0; i < this.SectionButtons.Length; i++)
		{
			switch (this.currentSectionType)
			{
			case UIStorePopup.StoreTypes.Helper:
			{
				// An owned helper has its buy button hidden, its check shown and its background
				// alpha set to 0.5.
				this.SectionButtons[i].btBuy.gameObject.SetActive(!this.CheckHelperActiveById(i));
				this.SectionButtons[i].activeCheck.SetActive(this.CheckHelperActiveById(i));
				SpriteRenderer buttonBG = this.SectionButtons[i].transform.FindChild("BG").GetComponent<SpriteRenderer>();
				float a = (!this.CheckHelperActiveById(i)) ? 1f : 0.5f;
				buttonBG.color = new Color(buttonBG.color.r, buttonBG.color.g, buttonBG.color.b, a);
				break;
			}
			}
		}
		base.transform.localScale = Vector3.one;
	}

	private void AddGemsById(int id)
	{
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		GameData.AddGems(UIStoreSection.gemsQuantity[id], false);
	}

	/// <summary>
	/// The gem balance must be at least the cost. With a cost of 4 and 4 gems the purchase goes
	/// through and leaves 0. With 3 gems nothing is spent and only the Gems tab gets highlighted.
	/// </summary>
	private void AddCoinsById(int id)
	{
		if (UIStoreSection.coinsCostsInGems[id] <= GameData.Gems)
		{
			GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
			GameData.AddGold(UIStoreSection.coinsQuantity[id], false, true);
			GameData.RemoveGems(UIStoreSection.coinsCostsInGems[id], true);
			if (BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackSoftPurchase("buyCoins", id, "gems", UIStoreSection.coinsCostsInGems[id]);
			}
		}
		else
		{
			this.storePopup.SetStoreType(UIStorePopup.StoreTypes.Gems);
		}
	}

	private void AddPackById(int id)
	{
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		GameData.AddGems(UIStoreSection.packsGemsPrize[id], false);
		GameData.AddGold(UIStoreSection.packsCoinsPrize[id], false, true);
		GameData.AddPotions(UIStoreSection.packsPotionsPrize[id]);
	}

	/// <summary>
	/// A gem-priced helper is checked and paid for here, with the cost truncated to int. A
	/// cash-priced helper reaches this method after the in-app purchase and goes straight to
	/// granting.
	/// </summary>
	private void AddHelperById(int id)
	{
		Debug.Log(string.Concat(new object[]
		{
			"AddHelperById - ",
			id,
			" - ",
			UIStoreSection.helperCurrencyType.Length
		}));
		if (UIStoreSection.helperCurrencyType[id] == BeastQuestDataLoader.CurrencyType.GEMS)
		{
			int num = (int)UIStoreSection.helperCosts[id];
			if (num > GameData.Gems)
			{
				this.storePopup.SetStoreType(UIStorePopup.StoreTypes.Gems);
				return;
			}
			GameData.RemoveGems((int)UIStoreSection.helperCosts[id], true);
			if (BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackSoftPurchase("buyHelper", id, "gems", (int)UIStoreSection.helperCosts[id]);
			}
		}
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		// Updates the button to match what SetupSectionButtons shows for an owned helper.
		this.SectionButtons[id].btBuy.gameObject.SetActive(false);
		this.SectionButtons[id].activeCheck.SetActive(true);
		SpriteRenderer buttonBG = this.SectionButtons[id].transform.FindChild("BG").GetComponent<SpriteRenderer>();
		buttonBG.color = new Color(buttonBG.color.r, buttonBG.color.g, buttonBG.color.b, 0.5f);
		UIStoreSection.UnlockCoinsHelper(id);
	}

	/// <summary>
	/// Maps a helper index to its GameData activation. Ids outside 0 to 3 do nothing.
	/// </summary>
	public static void UnlockCoinsHelper(int id)
	{
		if (id == 0)
		{
			GameData.ActivateCoinsDoubler();
			Debug.Log("COINS DOUBLER ACTIVE");
		}
		else if (id == 1)
		{
			GameData.ActivateCoinsProtection();
			Debug.Log("COINS PROTECTION ACTIVE");
		}
		else if (id == 2)
		{
			GameData.ActivateCartographer();
			Debug.Log("MASTER CARTOGRAPHER ACTIVE");
		}
		else if (id == 3)
		{
			GameData.ActivateCollector();
			Debug.Log("MASTER COLLECTOR ACTIVE");
		}
	}

	private bool CheckHelperActiveById(int id)
	{
		switch (id)
		{
		case 0:
			return GameData.HasCoinsDoubler;
		case 1:
			return GameData.HasCoinsProtection;
		case 2:
			return GameData.HasCartographer;
		case 3:
			return GameData.HasCollector;
		// Ids outside 0 to 3 report the coins doubler's state.
		default:
			return GameData.HasCoinsDoubler;
		}
	}

	private void ShowVideo()
	{
		BeastQuest_CoinsServiceManager.Instance.OnFreeCoinsSelected(BeastQuest_CoinsServiceManager.SourceType.GemsStore);
	}

	private void Signal_SectionButtonRelease(UIButton button)
	{
		// The index comes from the tapped button's parent UIStoreButton, and it is -1 when that
		// button is not in SectionButtons.
		int buttonIndex = Array.IndexOf<UIStoreButton>(this.SectionButtons, button.transform.parent.GetComponent<UIStoreButton>());
		// Index 4 starts the video in any section.
		if (buttonIndex == 4)
		{
			this.ShowVideo();
			return;
		}
		if (this.currentSectionType != UIStorePopup.StoreTypes.Coins)
		{
			// The delegate captures buttonIndex and reads currentSectionType at the moment the
			// callback runs.
			BeastQuest_InAppManager.Instance.PurchaseProduct(this.currentSectionType, buttonIndex, (Action)delegate
			{
				this.PurchaseSuccessCallback(this.currentSectionType, buttonIndex);
			});
		}
		else
		{
			this.AddCoinsById(buttonIndex);
		}
	}

	private void PurchaseSuccessCallback(UIStorePopup.StoreTypes sectionType, int buttonIndex)
	{
		// Routing uses the field, not the sectionType argument, so the section type at callback
		// time decides the reward.
		switch (this.currentSectionType)
		{
		case UIStorePopup.StoreTypes.Gems:
			this.AddGemsById(buttonIndex);
			break;
		case UIStorePopup.StoreTypes.Coins:
			this.AddCoinsById(buttonIndex);
			break;
		case UIStorePopup.StoreTypes.Packs:
			this.AddPackById(buttonIndex);
			break;
		case UIStorePopup.StoreTypes.Helper:
			this.AddHelperById(buttonIndex);
			break;
		}
	}
}
