/*
 * Shows a feedback message with an optional OK button; confirming removes the popup from the UI
 * stack by its "InAppFeedbackPopup" name. Setup sets the text and whether OK is visible.
 */
using UnityEngine;

public class UIInAppFeedbackPopup : MonoBehaviour
{
	public UITextField InfoText;

	public UITextField ConfirmText;

	public UIButton ConfirmButton;

	private GameObject Caller;

	private string ConfirmHandler;

	private string CancelHandler;

	private void Start()
	{
		// Wires the OK button to OnConfirmClick by method name and localizes its label.
		this.ConfirmButton.onPressedEvent.AddTarget(base.gameObject, "OnConfirmClick");
		this.ConfirmText.text = LocalizationsManager.GetLocaleString("ok");
	}

	public void Setup(string text, bool okButtonIsVisible)
	{
		this.InfoText.text = text;
		this.ConfirmButton.gameObject.SetActive(okButtonIsVisible);
	}

	private void OnConfirmClick(UIButton pButton)
	{
		// The stack check means a repeated confirm does nothing once the popup is gone.
		if (Manager<UIManager>.Get().IsPopupInStack("InAppFeedbackPopup"))
		{
			Manager<UIManager>.Get().RemovePopupFromStack("InAppFeedbackPopup");
		}
	}

	private void OnBackButtonAction()
	{
		UIButton pConfirmButton;
		pConfirmButton = base.transform.FindChild("AnimatedObj/ConfirmButton").GetComponent<UIButton>();
		// When Setup hid the OK button, the back action does nothing.
		if (pConfirmButton != null && pConfirmButton.gameObject.activeInHierarchy && pConfirmButton.State == UIButton.StateType.Normal)
		{
			this.OnConfirmClick(pConfirmButton);
		}
	}
}
