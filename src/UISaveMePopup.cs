/*
 * Each time it is enabled, this fills the defeat popup's labels from localized strings and shows
 * ReviveGemCost as the price. Its two button handlers end it. Retreat pops the popup and sends
 * OnSurrenderPlayerButton to the gameplays manager. Continue either spends the gems and sends
 * OnRevivePlayer, or opens the gem store when the player can't afford it. Awake caches
 * gameplaysManager before OnEnable first runs, so the price text can read from it.
 */
using UnityEngine;

public class UISaveMePopup : MonoBehaviour {
	public GameObject lostIcon;
	public UIButton saveMeButton;
	public UIButton skipButton;
	public UITextField tfTitle;
	public UITextField tfContinue;
	public UITextField tfSkip;
	public UIBitmapTextField tfPrice;
	public UITextField tfDescription;
	
	public UITextField tfYouLost;
	public UITextField tfLostValue;
	
	
	public GameObject coinsIcon;
	
	protected UIRoot uiRoot;
	protected int price;
	protected int seconds;
	protected GameplaysManager gameplaysManager;
	
	protected UIIngamePage ingamePage;
	
	protected float timer = 1;
	protected float duration = 5.0f;
	
	void Awake()
	{
		gameplaysManager = GameplaysManager.Instance;
	}
	
	void OnEnable()
	{
		uiRoot = Manager<UIRoot>.Get();
		tfTitle.text = LocalizationsManager.GetLocaleString("defeated");
		tfDescription.text = LocalizationsManager.GetLocaleString("keep_fighting");
		tfSkip.text = LocalizationsManager.GetLocaleString("retreat");
		tfContinue.text = LocalizationsManager.GetLocaleString("yes");
		tfPrice.text = "x" + gameplaysManager.ReviveGemCost;
		
		tfYouLost.text = LocalizationsManager.GetLocaleString("you_lost");
		tfLostValue.text = "-10%";
		
		// The ingame page is found under the UIRoot child named "IngamePage". It is used only to
		// refresh the gem display before the cost check.
		ingamePage = ((UIIngamePage)(Manager<UIRoot>.Get().transform.FindChild("IngamePage").GetComponent<UIIngamePage>()));
	}
	
	#region InputManager
	protected void Signal_OnSkipSaveMePopupRelease(UIButton button)
	{
		// retreat
		
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		
		Manager<UIManager>.Get().PopPopup();
		
		gameplaysManager.SendMessage("OnSurrenderPlayerButton");
	}
	
	protected void Signal_OnContinueGameRelease(UIButton button)
	{
		// Gems are refreshed only when the page exists, is active in the hierarchy and is not
		// swapping; otherwise the check uses GameData.Gems as it stands.
		if(ingamePage != null)
			if(ingamePage.gameObject.activeInHierarchy)
				if(!ingamePage.swapping)
					ingamePage.UpdateGems();
		
		
		// An exact balance is enough, because the comparison is >=.
		if(GameData.Gems >= gameplaysManager.ReviveGemCost) // have enough money
		{
			GameAudioManager.Instance.PlaySound("Interface/revive", false);
			
			// remove gems from player
			GameData.RemoveGems(gameplaysManager.ReviveGemCost, true);
			
			if(BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackSoftPurchase("saveMe", 0, "gems", gameplaysManager.ReviveGemCost);
			}
			
			// The popup is popped before the revive message is sent.
			Manager<UIManager>.Get().PopPopup();
			gameplaysManager.SendMessage("OnRevivePlayer");
			AchievementsManager.Instance.AddStep("Revive", 1);

		}
		else
		{
			// The store is pushed on top, so FrontPopup is the store when SetStoreType runs. This
			// popup stays in the stack underneath it.
			Manager<UIManager>.Get().PushPopup("StorePopup");
			((UIStorePopup)(Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>())).SetStoreType(UIStorePopup.StoreTypes.Gems);
		}		
	}
	
	#endregion
}
