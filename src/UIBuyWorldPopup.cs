/*
 * Popup for buying a locked world. It fills its sprites, localized texts and price from the world
 * data of the door last clicked on the world map. On Buy it either charges gems and asks the
 * active page to unlock the world, or opens the gems store when the player cannot afford it. The
 * beast name stored by SetWorldToBuy is the one later sent with UnlockWorld.
 */
using UnityEngine;

public class UIBuyWorldPopup : MonoBehaviour 
{

	public UITextField tfText1;
	public UITextField tfText2;
	public UITextField tfText3;
	public UITextField tfRequireConnection;
	public UIBitmapTextField tfCost;
	public UIButton btBuy;

	public SpriteRenderer worldMainSprite;
	public SpriteRenderer worldMainTitleSprite;

	public Sprite[] worldsSprites;
	public Sprite[] worldsTitlesSprites;

	protected BeastQuestDataLoader.WorldData worldData;

	protected string currentBeastName = string.Empty;

	void Start()
	{
		tfRequireConnection.text = LocalizationsManager.GetLocaleString("requires_connection");

	}

	void OnEnable()
	{
		// The popup fills itself only when opened from the world map page; otherwise it keeps
		// whatever SetWorldToBuy last set.
		if(Manager<UIManager>.Get().ActivePageName.Equals("WorldMapPage"))
		{
			// The world id defaults to nanook; only a door named exactly Sepron maps to another
			// id.
			string wordlIdStr = "nanook";

			string LastDoorClicked = Manager<UIManager>.Get().ActivePage.GetComponent<UIWorldMapPage>().GetLastClickedDoor().name;

			switch(LastDoorClicked)
			{
				case "Sepron": wordlIdStr = "sepron"; break;
			}

			SetWorldToBuy(LastDoorClicked, wordlIdStr);
		}
	}

	public void SetWorldToBuy(string beastName, string worldId)
	{
		// The lowercased name is the sprite search key, the localization key prefix and the
		// UnlockWorld argument.
		currentBeastName = beastName.ToLower();

		worldData = BeastQuestDataLoader.Instance.WorldsDataDictionary["world_"+worldId];

		// Set the sprites in the popup
		foreach(Sprite s in worldsSprites)
		{
			// The first sprite whose name contains the beast name wins; with no match the previous
			// sprite stays.
			if(s.name.Contains(currentBeastName))
			{
				worldMainSprite.sprite = s;
				break;
			}
		}
		
		foreach(Sprite s in worldsTitlesSprites)
		{
			if(s.name.Contains(currentBeastName))
			{
				worldMainTitleSprite.sprite = s;
				break;
			}
		}

		// Set the texts in the popup
		tfText1.text = LocalizationsManager.GetLocaleString(currentBeastName+"_unlockworld1");
		tfText2.text = LocalizationsManager.GetLocaleString(currentBeastName+"_unlockworld2");
		tfText3.text = LocalizationsManager.GetLocaleString(currentBeastName+"_unlockworld3");

		// Cash prices are centred with a $ prefix and no button icon. Other currencies are left
		// aligned, shifted 0.15 right, prefixed with x and shown with the icon. For example, a
		// price of 5 gives $5 or x5.
		if(worldData.currencyType == BeastQuestDataLoader.CurrencyType.CASH)
		{
			tfCost.alignment = TextAnchor.UpperCenter;		
			tfCost.transform.localPosition = new Vector3(0f, tfCost.transform.localPosition.y, tfCost.transform.localPosition.z);
			tfCost.text = "$"+worldData.price.ToString();
			
			btBuy.transform.FindChild("Icon").gameObject.SetActive(false);
		}
		else
		{
			tfCost.alignment = TextAnchor.UpperLeft;		
			tfCost.transform.localPosition = new Vector3(0.15f, tfCost.transform.localPosition.y, tfCost.transform.localPosition.z);
			tfCost.text = "x"+worldData.price.ToString();
			
			btBuy.transform.FindChild("Icon").gameObject.SetActive(true);
		}

	}


	void Signal_OnCloseButtonRelease(UIButton button) 
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		UIManager.Instance.PopPopup();
	}

	void Signal_OnBuyButtonRelease(UIButton button) 
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		
        if(worldData.currencyType == BeastQuestDataLoader.CurrencyType.GEMS)
		{
			int gemsCost = (int)worldData.price;
			
			// With too few gems this popup stays open and the store popup is pushed on top at its
			// gems page.
			if(gemsCost > GameData.Gems)
			{
				// Show the store popup on the gems page
				Manager<UIManager>.Get().PushPopup("StorePopup");
				Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
			}
			else
			{

				// Gems are removed before the unlock message is sent, and the tracking call
				// reports the same cost.
				GameData.RemoveGems(gemsCost);

				UIManager.Instance.ActivePage.SendMessage("UnlockWorld", currentBeastName);
				UIManager.Instance.PopPopup();

				if(BeastQuest_OmniataManager.Instance != null)
				{
					BeastQuest_OmniataManager.Instance.TrackSoftPurchase( "unlockWorld", 0, "gems", gemsCost );
				}

			}
		}
		else
		{

			UIManager.Instance.ActivePage.SendMessage("UnlockWorld", currentBeastName);
			UIManager.Instance.PopPopup();
		}
		
	}

	void OnBackButtonAction()
	{
		//	Search the close button for the popup
		UIButton closeBt = transform.FindChild("AnimatedObj/btClose").GetComponent<UIButton>();
		if(closeBt != null)
		{
			// The back key acts as a close tap only when the button is visible and in its Normal
			// state.
			if (closeBt.gameObject.activeInHierarchy && closeBt.State == UIButton.StateType.Normal)
			{
				Signal_OnCloseButtonRelease(closeBt);
			}
		}
	}
}
