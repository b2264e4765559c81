using UnityEngine;

public class UIFeedbackPopup : MonoBehaviour 
{
	public UITextField InfoText;
	public UITextField ConfirmText;
	public UIButton ConfirmButton;

	protected GameObject Caller;
	protected string ConfirmHandler;
	protected string CancelHandler;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		ConfirmButton.onPressedEvent.AddTarget(gameObject, "OnConfirmClick");
		ConfirmText.text = LocalizationsManager.GetLocaleString("ok");

	}
	
	public void Setup(string text, bool okButtonIsVisible)
	{
		InfoText.text = text;
		ConfirmButton.gameObject.SetActive(okButtonIsVisible);
	}

	/// <summary>
	/// Raises the confirm click event.
	/// </summary>
	/// <param name="pButton">P button.</param>
	private void OnConfirmClick(UIButton pButton)
	{

		UIRoot.Instance.ClosePopup(gameObject.name);
	}
	

	
	/// <summary>
	/// raise when an UI has focus and the user press the "Back" button on an android device
	/// </summary>
	private void OnBackButtonAction()
	{
		UIButton button = transform.FindChild("AnimatedObj/ConfirmButton").GetComponent<UIButton>();
		if( button != null )
		{
			if( button.gameObject.activeInHierarchy && button.State == UIButton.StateType.Normal )
			{
				OnConfirmClick( button ) ;
			}
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			UIButton button = transform.FindChild("AnimatedObj/ConfirmButton").GetComponent<UIButton>();
			if(button.State != UIButton.StateType.Hidden && button.gameObject.activeInHierarchy)
			{
				OnConfirmClick( button ) ;
			}
		}
	}
}
