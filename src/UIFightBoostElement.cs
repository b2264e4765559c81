/*
 * Drives one row of the fight boost popup. SetState picks which widgets show: the check mark and
 * equipped background, the quantity and equip button, or the buy button. SetBoost fills in the
 * description, icon, quantity and cost for a boost type. SetCurrency swaps the currency sprite
 * according to the popup's shared static currency. SetBoost only writes the quantity and cost into
 * widgets that are already visible, so callers set the state first.
 */
using UnityEngine;

public class UIFightBoostElement : MonoBehaviour {

	public enum BoostElementStates{
		Equip = 0,
		Equipped,
		Buy
	}

	public UIFightBoostPopup BoostPopup;
	public GameObject check;
	public UIButton btBuy;
	public UIButton btEquip;
	public UITextField tfEquip;
	public UITextField tfCost;
	public UITextField tfDescription;
	public UIBitmapTextField tfQuantity;
	public GameObject swordIco;
	public GameObject armorIco;
	public GameObject shieldIco;
	public GameObject equippedBG;
	public GameObject normalBG;
	protected UIFightBoostPopup.BoostTypes currentType;
	protected BoostElementStates currentState;
	public SpriteRenderer currencyIcoRndr;
	public AudioClip upgradeSound;

	/// <summary>
	/// Set only through SetBoost; the popup reads it to price a row and to pick the booster to
	/// activate.
	/// </summary>
	public UIFightBoostPopup.BoostTypes Type
	{
		get { return currentType; }
	}

	public BoostElementStates State
	{
		get { return currentState; }
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="wantedState">Wanted state.</param>
	public void SetState(BoostElementStates wantedState)
	{
		currentState = wantedState;
		check.SetActive(wantedState == BoostElementStates.Equipped);
		tfQuantity.gameObject.SetActive(wantedState == BoostElementStates.Equip);
		btBuy.gameObject.SetActive(wantedState == BoostElementStates.Buy);
		btEquip.gameObject.SetActive(wantedState == BoostElementStates.Equip);
		equippedBG.SetActive(wantedState == BoostElementStates.Equipped);
		normalBG.SetActive(!(wantedState == BoostElementStates.Equipped));
	}

	/// <summary>
	/// Sets the boost.
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="quantity">Quantity.</param>
	/// <param name="cost">Cost.</param>
	public void SetBoost(UIFightBoostPopup.BoostTypes t, int quantity, int cost)
	{
		currentType = t;

		switch(t)
		{
		case UIFightBoostPopup.BoostTypes.Armor:
			tfDescription.text = LocalizationsManager.GetLocaleString("boost_armor");
			break;
		case UIFightBoostPopup.BoostTypes.Shield:
			tfDescription.text = LocalizationsManager.GetLocaleString("boost_shield");
			break;
		case UIFightBoostPopup.BoostTypes.Sword:
			tfDescription.text = LocalizationsManager.GetLocaleString("boost_sword");
			break;
		}

		swordIco.SetActive(t == UIFightBoostPopup.BoostTypes.Sword);
		armorIco.SetActive(t == UIFightBoostPopup.BoostTypes.Armor);
		shieldIco.SetActive(t == UIFightBoostPopup.BoostTypes.Shield);
		// The quantity is written only in Equip state, since only then is tfQuantity active; a
		// negative quantity leaves the old text in place.
		if(quantity >= 0 && tfQuantity.gameObject.activeSelf)
		{
			tfQuantity.text = quantity.ToString();
		}
		// activeInHierarchy also needs this row and its parents to be active, so the cost is
		// written only for a visible row in Buy state; for example, a cost of 5 gives the text x5.
		if(btBuy.gameObject.activeInHierarchy)
		{
			tfCost.text = "x" + cost.ToString();
		}
	}

	public void SetCurrency()
	{
		currencyIcoRndr.sprite = (UIFightBoostPopup.currentCurrency == UIFightBoostPopup.CurrencyTypes.Gems) ? BoostPopup.gemsIco : BoostPopup.goldIco;
	}
}
