/*
 * Fills a controls help popup with localized labels each time it is shown, replays its opening
 * animation from the first frame and hides the HUD buttons. The close button, the Space key and
 * the back action all close it through OnCloseClick, which pops the top popup. On disable it
 * brings the HUD buttons back, refreshes HUD input and tells UIRoot that a pause popup closed.
 */
using UnityEngine;

public class UIHelpWebPopup : MonoBehaviour
{
	public UITextField tfTitle;

	public UITextField tfMovementsTitle;

	public UITextField tfRun;

	public UITextField tfCamera;

	public UITextField tfCombatTitle;

	public UITextField tfEvade;

	public UITextField tfBlock;

	public UITextField tfAttack;

	public UITextField tfHoldToCharge;

	private Animation anim;

	private void OnShow(UIPopup popup)
	{
		this.tfTitle.text = LocalizationsManager.GetLocaleString("web_help_title");
		this.tfMovementsTitle.text = LocalizationsManager.GetLocaleString("web_help_movements");
		this.tfRun.text = LocalizationsManager.GetLocaleString("web_help_run");
		this.tfCamera.text = LocalizationsManager.GetLocaleString("web_help_camera");
		this.tfCombatTitle.text = LocalizationsManager.GetLocaleString("web_help_combat");
		this.tfEvade.text = LocalizationsManager.GetLocaleString("web_help_evade");
		this.tfBlock.text = LocalizationsManager.GetLocaleString("web_help_block");
		this.tfAttack.text = LocalizationsManager.GetLocaleString("web_help_attack");
		this.tfHoldToCharge.text = LocalizationsManager.GetLocaleString("web_help_charged_attack");
		// Rewinding and sampling puts the popup at the animation's first frame before Play, so the
		// open animation always starts from the beginning.
		this.anim["QuestMenuOpen@"].time = 0f;
		this.anim.Sample();
		this.anim.Play("QuestMenuOpen@");
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// HUD buttons are hidden only when a world game exists and its HUD is active.
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
	}

	private void OnCloseClick(UIButton pButton)
	{
		// PopPopup removes the front popup, which is this one while it is shown.
		Manager<UIManager>.Get().PopPopup();
		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);
	}

	private void Awake()
	{
		this.anim = this.transform.FindChild("AnimatedObj").GetComponent<Animation>();
	}

	private void OnDisable()
	{
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
			WorldGame.Instance.HUD.RefreshInput();
		}
		UIRoot.Instance.PausePopupClosed();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			GameObject closeButtonObj;
			// Space closes the popup only while the close button is in the Normal state and active
			// in the hierarchy.
			closeButtonObj = base.transform.FindChild("AnimatedObj/btClose").gameObject;
			if (closeButtonObj != null)
			{
				UIButton closeButton;
				closeButton = closeButtonObj.GetComponent<UIButton>();
				if (closeButton.State == UIButton.StateType.Normal && closeButtonObj.activeInHierarchy)
				{
					this.OnCloseClick(closeButton);
				}
			}
		}
	}

	private void OnBackButtonAction()
	{
		UIButton closeButton;
		closeButton = base.transform.FindChild("AnimatedObj/Menu/btClose").GetComponent<UIButton>();
		// The back action uses the button found under AnimatedObj/Menu and closes only while it is
		// active and Normal.
		if (closeButton != null && closeButton.gameObject.activeInHierarchy && closeButton.State == UIButton.StateType.Normal)
		{
			this.OnCloseClick(closeButton);
		}
	}
}
