/*
 * Handles Android focus and the back key every frame. When the app loses focus, UI input is
 * disabled and the in-game pause popup is pushed; input stays disabled while unfocused. A back
 * press, read as the Escape key, is routed by priority: first a forced pause during dialogs,
 * tutorials and some reward popups, then the artifact-collected menu, the front popup, the active
 * page, and finally the quit path on the start page. Targets receive an OnBackButtonAction message
 * and may ignore it.
 */
using UnityEngine;

public class BeastQuest_BackButtonManager : Manager<BeastQuest_BackButtonManager>
{
	/// <summary>
	/// Log checks this constant, but each message string is still built before the check.
	/// </summary>
	private const bool LOGS_ARE_ENABLED = false;
	
	public static BeastQuest_BackButtonManager Instance {
		get {
			return Manager<BeastQuest_BackButtonManager>.Get ();
		}
	}
	
	private bool hasFocus = true;
		
	// *----------------------------------------------------------------------* Unity
	
	private void Awake ()
	{
		base.Awake ();
		
		DontDestroyOnLoad (gameObject);
		
		Init ();
	}
	
	private void Init ()
	{
		bool backButtonAvailable = false;
		
		if (!backButtonAvailable)
			Destroy (this);

		Log ("Init - back button is used: " + backButtonAvailable);
	}
	
	// *----------------------------------------------------------------------* Update
	
	private void Update ()
	{
		// Both focus and back handling use UIManager, so nothing runs before it exists.
		if (UIManager.Instance == null)
			return;
		
		HandleFocus ();
			
		// A back press is ignored while inputs are disabled, which includes the whole time the app
		// is unfocused.
		if (ShouldManageBackKeyEvents () && !UIManager.Instance.disableInputs) {
			HandleBackKeyPressed ();
		}
	}
	
	private void HandleFocus ()
	{
		bool androidFocus = AndroidUtils.HasFocus ();
		
		// Acts only when focus changes, so the pause popup is pushed once per loss of focus rather
		// than every frame.
		if (hasFocus != androidFocus) {
			Log ("Handle Focus - focus changed - new hasFocus: " + androidFocus);
			hasFocus = androidFocus;
			UIManager.Instance.disableInputs = !hasFocus;
			ManageHasFocusPause ();
		}
	
		// to handle case in which the app resumes through the double key combination
		if (!hasFocus) {
			UIManager.Instance.disableInputs = true;
		}
	}

	private void ManageHasFocusPause ()
	{			
		if (!hasFocus)
			WorldGame.Instance.PushPausePopupIngame ();
	}
	
	private bool ShouldManageBackKeyEvents ()
	{
		bool result = false;
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			result = true;
			Log ("ShouldManageBackKeyEvents - Escape pressed - Should manage back key: " + result);
		}
		
		return result;
	}
	
	private void HandleBackKeyPressed ()
	{	
		Log ("HandleBackKeyPressed");
		
		// fetch front popup
		UIPopup frontPopup = UIManager.Instance.FrontPopup;
		// With no front popup the name is an empty string, so the Equals checks below never run on
		// null.
		string frontPopupName = frontPopup ? frontPopup.name : string.Empty;
		
		// active page name
		string activePageName = UIManager.Instance.ActivePageName;
		
		bool isArtifactCollectedMenuAvailable = false;
		UIArtifactCollectedMenu artifactCollectedMenu = GameObject.FindObjectOfType<UIArtifactCollectedMenu> ();
		if (artifactCollectedMenu != null && artifactCollectedMenu.gameObject.activeInHierarchy) {
			isArtifactCollectedMenuAvailable = true;
		}
		
		
		Log ("HandleBackKeyPressed - frontPopup: " + (string.IsNullOrEmpty (frontPopupName) ? "NO" : frontPopupName) + " - activePage: "
			+ (string.IsNullOrEmpty (activePageName) ? "NO" : activePageName) + " artifactCollectedMenuCheck "
			+ isArtifactCollectedMenuAvailable);
		// if we're in tutorial mode or dialogs or some popups
		// in such case if back button is pressed we just need
		// to display the pause menu
		if (!Manager<UIManager>.Get ().IsPopupInStack ("PausePopup") 
			&& (DialogsManager.Instance.IsInDialog 
				|| TutorialsManager.Instance.InTutorial && !string.IsNullOrEmpty (activePageName) && !activePageName.Equals ("TutorialComplete")
				|| frontPopupName.Equals ("RewardPage") || frontPopupName.Equals ("LevelUpPopup") || frontPopupName.Equals ("FightBoostPopup"))
			&& !isArtifactCollectedMenuAvailable) {

			// Reached only when the pause popup isn't stacked and no artifact menu is open, and
			// one more condition holds. That condition is a running dialog, a tutorial on a named
			// page other than TutorialComplete (&& binds tighter than ||), or RewardPage,
			// LevelUpPopup or FightBoostPopup in front.
			Log ("Forcing pause popup");
			WorldGame.Instance.PushPausePopupIngame ();
		}
		else if (isArtifactCollectedMenuAvailable) {
			// The artifact menu is found by type rather than through UIManager, and it gets the
			// message only while active in the hierarchy.
			Log ("Sending BackButtonAction to ArtifactCollectedMenu");
			artifactCollectedMenu.SendMessage ("OnBackButtonAction", SendMessageOptions.DontRequireReceiver);
		}
		else if (!string.IsNullOrEmpty (frontPopupName)) {
			Log ("Sending BackButtonAction to popup: " + frontPopupName);
			frontPopup.SendMessage ("OnBackButtonAction", SendMessageOptions.DontRequireReceiver);
		}
		else if (!string.IsNullOrEmpty (activePageName) && !activePageName.Equals ("StartPage")) {
			// An open Facebook share popup takes the back press before the page itself.
			if (WorldGame.Instance.GenericHUD != null && WorldGame.Instance.GenericHUD.IsFacebookSharePopupActive) {
				Log ("Hiding Facebook Share Popup");
				WorldGame.Instance.GenericHUD.HideFacebookSharePopup ();
			}
			else if (UIManager.Instance.ActivePage.gameObject.activeInHierarchy) {	
				Log ("Sending BackButtonAction to page: " + activePageName);
				UIManager.Instance.ActivePage.gameObject.SendMessage ("OnBackButtonAction", SendMessageOptions.DontRequireReceiver);
			}
			else {
				// An inactive page can't receive the message, so the pause popup is shown instead.
				WorldGame.Instance.PushPausePopupIngame ();	
			}
		}
		else if ("StartPage".Equals (activePageName)) {
			// Reached only on StartPage; an empty page name with no front popup does nothing.
			QuitGame ();
		}
	}
	
	/// <summary>
	/// Only logs; nothing here ends the application.
	/// </summary>
	public void QuitGame ()
	{	
		Log ("Should Quit the Game now...");
	}
	
	private void onExitPopupClicked (string clickedButton) {
		Log ("Exit Popup Button Clicked: " + clickedButton);
	}
	
	private void Log (string logStr)
	{
		if (LOGS_ARE_ENABLED)
			Debug.Log ("[#CBM]: " + logStr);
	}
}
