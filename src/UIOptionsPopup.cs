/*
 * Drives the options popup. OnEnable refreshes the localized labels, the sound and music icons and
 * the alternate-controls check, hides the version label and several buttons, moves the rest to
 * fixed heights and hides the HUD buttons. OnDisable reports the pause popup closed and shows the
 * HUD buttons again. Each button handler plays a click, then toggles audio, swaps controls, opens
 * help, restores purchases, opens an external page or asks to confirm clearing data. The back
 * button behaves like Continue and pops the popup.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;
public class UIOptionsPopup : MonoBehaviour
{
	/// <summary>
	/// One-shot static flag: if it is set before the popup is enabled, the pause click plays once
	/// and the flag is cleared.
	/// </summary>
	public static bool PlaySound = false;

	public UIButton switchInputButton;

	public UITextField tfTitle;

	public UITextField tfControls;

	public UITextField tfClearData;

	public UITextField tfVersionNumber;

	public UITextField tfRestorePurch;

	public GameObject ControlCheckIcon;

	public GameObject IconSoundOn;

	public GameObject IconSoundOff;

	public GameObject IconMusicOn;

	public GameObject IconMusicOff;

	protected bool pressedTempButton;

	public bool isFirstTime = true;

	private void OnEnable()
	{
		this.tfTitle.text = LocalizationsManager.GetLocaleString("options");
		this.tfClearData.text = LocalizationsManager.GetLocaleString("clear_data");
		this.tfControls.text = LocalizationsManager.GetLocaleString("invert_fight_buttons");
		this.tfRestorePurch.text = LocalizationsManager.GetLocaleString("restore_purchase");
		string versionLabel = LocalizationsManager.GetLocaleString("version");
		this.tfVersionNumber.text = versionLabel + " " + PluginsUtils.GetVersionString();
		this.tfVersionNumber.gameObject.SetActive(false);
		// The icons are read from the audio manager each time the popup opens, so they match
		// changes made elsewhere.
		this.IconSoundOff.SetActive(!GameAudioManager.Instance.SoundsEnabled);
		this.IconSoundOn.SetActive(GameAudioManager.Instance.SoundsEnabled);
		this.IconMusicOn.SetActive(GameAudioManager.Instance.MusicsEnabled);
		this.IconMusicOff.SetActive(!GameAudioManager.Instance.MusicsEnabled);
		this.UpdateControlsCheck();
		this.isFirstTime = false;
		if (UIOptionsPopup.PlaySound)
		{
			GameAudioManager.Instance.PlaySound("Interface/click_pause", true);
			UIOptionsPopup.PlaySound = false;
		}
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
		// The restore-purchase, switch-input and info buttons are hidden. Music, sounds, info and
		// help are lined up at height 0.8, with switch-input at -0.5 and clear-data at -1.6 below
		// them.
		base.transform.FindChild("animation/Stuff/RestorePurchaseButton").gameObject.SetActive(false);
		Transform musicButton = base.transform.FindChild("animation/Stuff/MusicButton");
		Transform soundsButton = base.transform.FindChild("animation/Stuff/SoundsButton");
		Transform infoButton = base.transform.FindChild("animation/Stuff/InfoButton");
		musicButton.localPosition = new Vector3(musicButton.localPosition.x, 0.8f, musicButton.localPosition.z);
		soundsButton.localPosition = new Vector3(soundsButton.localPosition.x, 0.8f, soundsButton.localPosition.z);
		infoButton.localPosition = new Vector3(infoButton.localPosition.x, 0.8f, infoButton.localPosition.z);
		Transform switchInputTransform = base.transform.FindChild("animation/Stuff/SwitchInputButton");
		Transform clearDataButton = base.transform.FindChild("animation/Stuff/ClearDataButton");
		switchInputTransform.localPosition = new Vector3(switchInputTransform.localPosition.x, -0.5f, switchInputTransform.localPosition.z);
		clearDataButton.localPosition = new Vector3(clearDataButton.localPosition.x, -1.6f, clearDataButton.localPosition.z);
		this.switchInputButton.gameObject.SetActive(false);
		base.transform.FindChild("animation/Stuff/InfoButton").gameObject.SetActive(false);
		GameObject helpButton = base.transform.FindChild("animation/Stuff/HelpButton").gameObject;
		helpButton.SetActive(true);
		helpButton.transform.localPosition = new Vector3(helpButton.transform.localPosition.x, 0.8f, helpButton.transform.localPosition.z);
	}

	private void OnDisable()
	{
		// Runs on every disable, including when Continue or the back button pops the popup.
		UIRoot.Instance.PausePopupClosed();
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
		}
	}

	private void Signal_OnHelpButtonRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIManager.Get().PushPopup("HelpWebPopup");
	}

	private void Signal_OnRestorePurchases(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		BeastQuest_InAppManager.Instance.RestorePurchases();
	}

	private void Signal_OnClearRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIManager.Instance.PushPopup("WarningPopup");
		// The pushed popup is found as the first UIWarningPopup under the root, inactive ones
		// included. Its yes and no buttons are then pointed at its own confirm and cancel
		// handlers.
		UIWarningPopup warningPopup = UIRoot.Instance.GetComponentsInChildren<UIWarningPopup>(true)[0];
		warningPopup.tfText.text = LocalizationsManager.GetLocaleString("delete_data_confirm");
		warningPopup.transform.FindChild("animation/Stuff/btYes").GetComponent<UIButton>().onReleaseEvent.AddTarget(warningPopup.gameObject, "Signal_OnConfirmClearData");
		warningPopup.transform.FindChild("animation/Stuff/btNo").GetComponent<UIButton>().onReleaseEvent.AddTarget(warningPopup.gameObject, "Signal_OnCancel");
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
	}

	private void Signal_OnContinueRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIManager.Get().PopPopup();
	}

	private void Signal_OnSoundsOnRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// Flips the audio manager's current state rather than a cached one, then sets both icons
		// to match the new value.
		bool soundsOn = GameAudioManager.Instance.SoundsEnabled;
		soundsOn = !soundsOn;
		if (soundsOn)
		{
			GameAudioManager.Instance.EnableSounds();
		}
		else
		{
			GameAudioManager.Instance.DisableSounds();
		}
		this.IconSoundOff.SetActive(!soundsOn);
		this.IconSoundOn.SetActive(soundsOn);
	}

	private void Signal_OnMusicOnRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		bool musicOn = GameAudioManager.Instance.MusicsEnabled;
		musicOn = !musicOn;
		if (musicOn)
		{
			GameAudioManager.Instance.EnableMusics();
		}
		else
		{
			GameAudioManager.Instance.DisableMusics();
		}
		this.IconMusicOn.SetActive(musicOn);
		this.IconMusicOff.SetActive(!musicOn);
	}

	private void Signal_OnNorronorRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// Asks the hosting web page, through browser script, to open an external site in a new
		// window.
		Application.ExternalEval("window.open('http://www.publisher.example','_blank')");
	}

	private void UpdateControlsCheck()
	{
		// Alternate controls count as on for any stored value above 0; a missing key reads as 0,
		// meaning off.
		bool active = PlayerPrefs.GetInt("alternateControls", 0) > 0;
		this.ControlCheckIcon.SetActive(active);
	}

	private void Signal_OnChangeInputRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// ToggleControls changes the stored setting, so the check mark is re-read afterwards;
		// NeedToSwap is then set for the in-game page to act on.
		UIIngamePage.ToggleControls();
		this.UpdateControlsCheck();
		UIIngamePage.NeedToSwap = true;
	}

	private void Signal_OnInfoRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		PluginsUtils.ShowCorporateInfo();
	}

	private void OnBackButtonAction()
	{
		// Passes null because the continue handler never reads its button.
		this.Signal_OnContinueRelease(null);
	}
}
