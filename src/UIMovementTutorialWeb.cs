/*
 * Shows the movement help popup. OnShow fills the localized labels, restarts the open animation
 * from its first frame and hides the HUD buttons. Closing, by the button or the Space key, closes
 * the popup, records that it was watched, saves player data, then restores the HUD buttons and
 * refreshes input.
 */
using UnityEngine;
public class UIMovementTutorialWeb : MonoBehaviour
{
	public UITextField tfTitle;

	public UITextField tfMovementsTitle;

	public UITextField tfRun;

	public UITextField tfCamera;

	private Animation anim;

	public float duration = 4f;

	private float showStartTime = -1f;

	private void OnShow(UIPopup popup)
	{
		this.tfTitle.text = LocalizationsManager.GetLocaleString("web_tutorial_title");
		this.tfMovementsTitle.text = LocalizationsManager.GetLocaleString("web_help_movements");
		this.tfRun.text = LocalizationsManager.GetLocaleString("web_help_run");
		this.tfCamera.text = LocalizationsManager.GetLocaleString("web_help_camera");
		// Rewinding and sampling before Play shows the opening frame at once, instead of whatever
		// pose the animation was last left in.
		this.anim["QuestMenuOpen@"].time = 0f;
		this.anim.Sample();
		this.anim.Play("QuestMenuOpen@");
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		this.showStartTime = Time.realtimeSinceStartup;
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
	}

	private void OnCloseClick(UIButton pButton)
	{
		UIRoot.Instance.ClosePopup("Movement_TutorialWebPopup");
		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);
		// The watched flag is saved immediately, so it persists even if the game ends before the
		// next save.
		DataManager.SetGenericData("Movement_TutorialWebPopupWatched", true);
		DataManager.SavePlayerData();
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
			WorldGame.Instance.HUD.RefreshInput();
		}
	}

	private void Awake()
	{
		this.anim = base.transform.FindChild("AnimatedObj").GetComponent<Animation>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			GameObject closeObject = base.transform.FindChild("AnimatedObj/btClose").gameObject;
			if (closeObject != null)
			{
				UIButton closeButton = closeObject.GetComponent<UIButton>();
				// Space closes the popup only when the close button is active and in its normal
				// state, matching what a tap could do.
				if (closeButton.State == UIButton.StateType.Normal && closeObject.activeInHierarchy)
				{
					this.OnCloseClick(closeButton);
				}
			}
		}
	}
}
