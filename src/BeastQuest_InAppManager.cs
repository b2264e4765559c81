/*
 * The game's side of in-app purchases. Products are found by shop key, "purchase_" plus gems,
 * coins, helper or pack, "_" and the button index, in the config's in-app table. Gem bundles, packs
 * and cash-priced helpers are paid through the platform store (StoreBilling): the purchase is in
 * progress until the store answers, and the reward is granted only when it reports the product
 * paid. A product priced in gems needs no store: the purchase goes through at once, and the store
 * section then checks and takes the gems. Restoring asks the store for earlier purchases and
 * unlocks the helpers among them.
 */
using System;
using UnityEngine;

public class BeastQuest_InAppManager : MonoBehaviour
{
	private const string helperKeyPrefix = "purchase_helper_";

	public static BeastQuest_InAppManager Instance = null;

	private bool m_bPurchaseInProgress = false;

	public bool PurchaseIsInProgress
	{
		get { return m_bPurchaseInProgress; }
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// The product's data, or an empty entry when the config has no such product.
	/// </summary>
	public static BeastQuestDataLoader.InappData GetInappDataForShopProductKey(string strKey)
	{
		BeastQuestDataLoader.InappData kData;
		BeastQuestDataLoader.Instance.InappDataDictionary.TryGetValue(strKey, out kData);
		return kData;
	}

	private static string GetShopProductKey(UIStorePopup.StoreTypes eType, int iIndex)
	{
		switch (eType)
		{
		case UIStorePopup.StoreTypes.Gems:
			return "purchase_gems_" + iIndex;
		case UIStorePopup.StoreTypes.Coins:
			return "purchase_coins_" + iIndex;
		case UIStorePopup.StoreTypes.Helper:
			return helperKeyPrefix + iIndex;
		default:
			return "purchase_pack_" + iIndex;
		}
	}

	// Gems and packs are always bought with money; other products say so in their currency.
	private static bool IsPaidInCash(UIStorePopup.StoreTypes eType, BeastQuestDataLoader.InappData kData)
	{
		return eType == UIStorePopup.StoreTypes.Gems || eType == UIStorePopup.StoreTypes.Packs
			|| kData.currencyType == BeastQuestDataLoader.CurrencyType.CASH;
	}

	/// <summary>
	/// "$" and the price for a product bought with money, "x" and the price for one paid in gems.
	/// </summary>
	public string GetPriceForPurchaseButton(UIStorePopup.StoreTypes eType, int iIndex)
	{
		BeastQuestDataLoader.InappData kData = GetInappDataForShopProductKey(GetShopProductKey(eType, iIndex));
		return (IsPaidInCash(eType, kData) ? "$" : "x") + kData.price.ToString();
	}

	public void PurchaseProduct(UIStorePopup.StoreTypes eType, int iIndex, Action onSuccess)
	{
		string strKey = GetShopProductKey(eType, iIndex);
		if (!IsPaidInCash(eType, GetInappDataForShopProductKey(strKey)))
		{
			onSuccess();
			return;
		}
		if (m_bPurchaseInProgress)
		{
			return;
		}
		m_bPurchaseInProgress = true;
		StoreBilling.Purchase(strKey, delegate(bool bPaid)
		{
			m_bPurchaseInProgress = false;
			if (!bPaid)
			{
				Debug.Log("InApp: " + strKey + " not paid, nothing granted");
				return;
			}
			// a paying player sees no more interstitials
			BeastQuest_ChartboostManager.Instance.OnInappDone();
			onSuccess();
		});
	}

	public void RestorePurchases()
	{
		string[] aRestored = StoreBilling.RestorePurchases();
		for (int i = 0; i < aRestored.Length; i++)
		{
			int iHelper;
			if (aRestored[i].StartsWith(helperKeyPrefix) && int.TryParse(aRestored[i].Substring(helperKeyPrefix.Length), out iHelper))
			{
				UIStoreSection.UnlockCoinsHelper(iHelper);
			}
		}
	}
}
