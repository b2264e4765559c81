/*
 * Runs the web end-game page. OnShow localizes its texts, restarts the page's own animation from
 * time 0 and starts the slide show held at speed 0. Update then lets the slide show run at
 * slideShowAnimSpeed. Once the page animation has finished, Space triggers the play-again handler,
 * which plays a click and clears DataManager. The store handlers pass a store version to
 * GameManager.
 */
using UnityEngine;

public class UIFinalRewardWeb : MonoBehaviour {

	
	public UIButton 		btPlayAgain;
	public UITextField 		tfJurney;
	public UITextField 		tfPlayMobile;
	public UITextField 		tfAreYouReady;
	public UITextField 		tfPrize;


	protected bool 			slideShowStarted;
	protected Animation		slideShowAnim;
	public float			slideShowAnimSpeed = 1;

	/// <summary>
	/// Raises the show event.
	/// </summary>
	private void OnShow(UIPage page)
	{
		//Apply localizations.
		tfJurney.text		= LocalizationsManager.GetLocaleString("web_end_game_journey");
		tfPlayMobile.text	= LocalizationsManager.GetLocaleString("web_end_game_play_mobile");
		tfAreYouReady.text	= LocalizationsManager.GetLocaleString("web_end_game_are_you_ready");
		tfPrize.text		= LocalizationsManager.GetLocaleString("web_end_game_prize");

		UITextField ctf = transform.FindChild("BottomCenter/Badges/windowsPhone/disabled/comingsoon").GetComponent<UITextField>();
		ctf.text = LocalizationsManager.GetLocaleString("coming_soon");
		
		//Loop to the idle animation and start the slide show.
		animation[animation.clip.name].time = 0f;
		// Sample applies time 0 right away, so the page shows its first frame before Play.
		animation.Sample();
		animation.Play();

		slideShowStarted = false;
		slideShowAnim = transform.FindChild("TopCenterScale/Images").GetComponent<Animation>();
		// Speed 0 holds the slide show on its first frame until Update starts it.
		slideShowAnim[slideShowAnim.clip.name].speed = 0;
		slideShowAnim.Play();
	}

	void Signal_OnAppleRelease(UIButton button)
	{
		GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.APPLE_STORE);
	}

	void Signal_OnGoogleRelease(UIButton button)
	{
		GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.GOOGLE_STORE);
	}

	void Signal_OnWindowsPhoneRelease(UIButton button)
	{
		GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.WINDOWS_STORE);
	}

	void Signal_OnPlayAgainRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		DataManager.Clear();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// normalizedTime is already 0 or more after OnShow, so the slide show starts on the first
		// Update; slideShowStarted stops it from being started again each frame.
		if(animation[animation.clip.name].normalizedTime >= 0f && !slideShowStarted)
		{
			slideShowStarted = true;
			slideShowAnim[slideShowAnim.clip.name].speed = slideShowAnimSpeed;
			slideShowAnim.Play();
		}

		if(animation[animation.clip.name].normalizedTime >= 1
		   && Input.GetKeyDown(KeyCode.Space) 
		   && btPlayAgain.State != UIButton.StateType.Hidden && btPlayAgain.gameObject.activeInHierarchy)
		{
			Signal_OnPlayAgainRelease(btPlayAgain);
		}
	}

}
