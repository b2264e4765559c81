/*
 * Shows the main-quest-completed popup. Each enable plays the completion sound, shows the creature
 * icon that matches the loaded scene's name and fills the localized title, text and button label.
 * OnClose or the back action closes it by name, but the back action does so only while its confirm
 * button is active and in its normal state.
 */
using UnityEngine;
using System;


public class UICongratulationsPopup : MonoBehaviour 
{
	public GameObject      NanookIcon;
	public GameObject      SepronIcon;
	public UITextField 	   titleTextField;
	public UITextField     textTextField;
	public UITextField     buttonTextField;
	
	void OnEnable()
	{
		GameAudioManager.Instance.PlaySound("Interface/quest_completed");
		
		// Both icons are hidden when the scene name contains neither word, and both are shown if
		// it contains both.
		NanookIcon.SetActive(Application.loadedLevelName.Contains("Nanook"));
		SepronIcon.SetActive(Application.loadedLevelName.Contains("Sepron"));
		
		titleTextField.text 	= LocalizationsManager.GetLocaleString("main_quest_completed_title");
		textTextField.text 		= LocalizationsManager.GetLocaleString("main_quest_completed_text");
		buttonTextField.text	= LocalizationsManager.GetLocaleString("continue");
	}
	
	
	void OnClose(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		UIRoot.Instance.ClosePopup("CongratulationsPopup");
	}
	
	void OnBackButtonAction()
	{
		UIButton gotItButton = transform.FindChild("AnimatedObj/Menu/ConfirmButton").GetComponent<UIButton>();
		if(gotItButton != null && gotItButton.gameObject.activeInHierarchy)
		{
			if(gotItButton.State == UIButton.StateType.Normal)
			{
				OnClose(gotItButton);
			}
		}
	}
}
