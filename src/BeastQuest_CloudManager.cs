/*
 * Opens the cloud-save popup once conditions line up, and saves the game database to the cloud
 * when the app goes to the background. The popup coroutine starts in Awake and polls once per
 * frame through a fixed sequence of waits. It waits for a PlayerPrefs flag, a loaded page other
 * than the splash page, no in-app purchase in progress, open-world or story gameplay, and an
 * unpaused master clock. The same flag gates saving: saves run only while it is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeastQuest_CloudManager : Manager<BeastQuest_CloudManager>
{
	private const bool LOGS_ARE_ENABLED = false;
	
	public static BeastQuest_CloudManager Instance {
		get {
			return Manager<BeastQuest_CloudManager>.Get ();
		}
	}
	
	/// <summary>
	/// NonSerialized keeps Unity from saving this public token with the scene or showing it in the
	/// inspector.
	/// </summary>
	[System.NonSerialized]public string ubiquityIdentityToken;
	
	private void Awake ()
	{
		base.Awake ();
		
		DontDestroyOnLoad (gameObject);
		
		Init ();
	}
	
	private void Init ()
	{		
		StartCoroutine (ShowCloudPopup ());
	}
	
	private void keyValueStoreDidChangeEvent (List<object> keys)
	{
	}
	
	private void Test_CloudEvent ()
	{
		// Sets the flag that the popup coroutine waits on and that turns SaveToCloud into a no-op.
		PlayerPrefs.SetInt ("cdb", 1);
	}
	
	private IEnumerator ShowCloudPopup ()
	{	
		// Computed before the loop and re-read each frame.
		bool cloudPopupAlreadyInFront = UIManager.Instance.FrontPopup != null && UIManager.Instance.FrontPopup.name.Equals ("CloudPopup"); 

		// wait for the cloud to be ready
		while (PlayerPrefs.GetInt ("cdb", 0) == 0 || cloudPopupAlreadyInFront) {
			yield return new WaitForEndOfFrame ();
			cloudPopupAlreadyInFront = UIManager.Instance.FrontPopup != null && UIManager.Instance.FrontPopup.name.Equals ("CloudPopup");
		}
		
		// fetch the current page
		string activePageName = UIManager.Instance.ActivePageName;
		// wait for a page to be ready... if the
		// first page is the splash page, go on
		while (string.IsNullOrEmpty (activePageName) || activePageName.Equals ("SplashPage")) {
			yield return new WaitForEndOfFrame();
			
			activePageName = UIManager.Instance.ActivePageName;
		}
		
		// wait for in-app to end
		if (BeastQuest_InAppManager.Instance != null) {
			// Purchases are waited for only when the in-app manager exists.
			while (BeastQuest_InAppManager.Instance.PurchaseIsInProgress)
				yield return new WaitForEndOfFrame ();
		}

		// wait for the character to perform landing if not in gameplay type 0
		// the gameplay type is reset directly with the lose situation so
		// avoid any check
		while (GameplaysManager.Instance.currentGameplayType != GameplaysManager.GameplayTypes.OpenWorld
			&& GameplaysManager.Instance.currentGameplayType != GameplaysManager.GameplayTypes.None) {
			// Any gameplay other than OpenWorld or None, such as a fight, holds the popup back.
			yield return new WaitForEndOfFrame ();
		}
		
		// wait for pause... if pause the battle is running
		while (TimeManager.Instance.MasterSource.IsPaused)
			yield return new WaitForEndOfFrame ();
		
		// Each wait above re-polls every frame, so the popup opens on the first frame when all
		// conditions hold after the flag is set.
		UIRoot.Instance.OpenPopup ("CloudPopup");
	}
	
	private void ubiquityIdentityDidChangeEvent ()
	{
		Log ("UbiquityIdentityDidChangeEvent: " + ubiquityIdentityToken);		
	}

	private void entitlementsMissingEvent ()	
	{
		Log ("EntitlementsMissingEvent");
	}
	
	public void setCloudString (string key, string value)
	{
		Log ("setCloudString - key: " + key + " - value: " + value);
		
		// Writes through Prime31's P31Prefs store rather than PlayerPrefs.
		P31Prefs.setString (key, value);
	}
	
	private void OnApplicationPause (bool paused)
	{
		Log ("OnApplicationPause - paused: " + paused);
		
		if (paused) {
			SaveToCloud ();
		}
	}
	public void SaveToCloud ()
	{
		Log ("SaveToCloud - enter - cdb: " + PlayerPrefs.GetInt ("cdb", 0));
		
		// Saves only when the flag is 0 and both WorldGame and its database exist; otherwise the
		// pause passes without a save.
		if (PlayerPrefs.GetInt ("cdb", 0) == 0 && WorldGame.Instance != null && WorldGame.Instance.BeastQuestDB != null) {
			Log ("SaveToCloud - saving db");
			WorldGame.Instance.BeastQuestDB.SaveToCloud ();
            Debug.LogWarning("OnApplicationPause save cloud ");
        }
	}

	private void Log (string logStr)
	{
		if (LOGS_ARE_ENABLED)
			Debug.Log ("[#CM]: " + logStr);
	}
}
