/*
 * Shows the new-equipment popup and sets its localized title, level and button texts on every
 * enable. Its close signal plays a click and closes the popup by name. The back action does the
 * same, but only while the ok button is active and in its normal state.
 */
using UnityEngine;

public class UIEquipmentNotificationPopup : MonoBehaviour 
{
	public UITextField popupTitle;
	public UITextField popupLevel;
	public UITextField okButtonText;
	
	void Signals_BtCloseRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("click");
		UIRoot.Instance.ClosePopup("NewEquipmentPopup");
	}
	
	void OnEnable()
	{
		popupTitle.text = LocalizationsManager.GetLocaleString("new_equipment");
		popupLevel.text = LocalizationsManager.GetLocaleString("sepron_equipment");
		okButtonText.text = LocalizationsManager.GetLocaleString("ok");
	}
	void OnBackButtonAction()
	{
		UIButton okButton = transform.FindChild("AnimatedObj/Menu/btOk").GetComponent<UIButton>();
		if(okButton != null && okButton.gameObject.activeInHierarchy)
		{
			if(okButton.State == UIButton.StateType.Normal)
			{
				Signals_BtCloseRelease(okButton);
			}
		}
	}
}
