/*
 * Asks the player to confirm quitting with a localized yes/no question. Each show fills the texts,
 * sets the block button's input layer and hides the HUD buttons. Confirming plays a click, takes
 * the options and pause popups out of the UI stack, pops the stack and quits the game. Cancelling
 * only plays a click and pops the stack.
 */
using UnityEngine;

public class UIConfirmQuitWebPopup : MonoBehaviour {
	
	public UITextField tfText;
	public UITextField tfYes;
	public UITextField tfNo;
	public UIButton btYes;
	public UIButton btNo;
	
	protected UIButton blockButton;
	
	void OnShow(UIPopup popup) {
		tfText.text = LocalizationsManager.GetLocaleString("web_are_you_sure");
		tfYes.text = LocalizationsManager.GetLocaleString("yes");
		tfNo.text = LocalizationsManager.GetLocaleString("no");
		
		// The block button is looked up only on the first show and cached in blockButton after
		// that.
		if(null == blockButton) {
			blockButton = transform.FindChild("BlockButton").GetComponent<UIButton>();	
		}
		
		// The layer is set again on every show, not only when the button is first found.
		blockButton.inputLayer = 10;
		
		//We need this since that is how Options popup closes it
		if(WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf) {
	        WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
	    }

	}
	
	private void Signal_OnConfirm(UIButton button) {
		GameAudioManager.Instance.PlaySound("Interface/click");
		
		UIManager uiManager = Manager<UIManager>.Get();
		
		//Close options popup too!
		if(uiManager.IsPopupInStack("OptionsPopup")) {
			uiManager.RemovePopupFromStack("OptionsPopup");
		}
		
		if(uiManager.IsPopupInStack("PausePopup")) {
			uiManager.RemovePopupFromStack("PausePopup");
		}
		
		uiManager.PopPopup();
		
		// QuitGame comes last, after the popup stack has been cleared.
		GameManager.Instance.QuitGame();
	}
	
	private void Signal_OnCancel(UIButton button) {
		GameAudioManager.Instance.PlaySound("Interface/click");
		UIManager.Instance.PopPopup();
	}
}
