/*
 * Decides when to show full-screen Chartboost interstitials. Every show is gated by
 * ShouldSkipChartboost, which reads remote config, a persisted purchaser flag and the counters
 * kept by BeastQuest_DaysCounterForAdvertising. A session begins on Start or on resume, waits one
 * frame and triggers an interstitial. If the active page forbids one, it is held as pending and
 * shown by the next OnPageChanged onto a permitted page. OnPageChanged also locks or unlocks
 * Chartboost interstitials for each page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeastQuest_ChartboostManager : Manager<BeastQuest_ChartboostManager>
{

	private const bool LOGS_ARE_ENABLED = false;
	
	private const string chartboostPurchaser_key = "cbp";
	
	public static BeastQuest_ChartboostManager Instance {
		get {
			return Manager<BeastQuest_ChartboostManager>.Get ();
		}
	}
	
	/// <summary>
	/// Once set by OnInappDone, it is stored in PlayerPrefs and reloaded in Awake, so this class
	/// shows a purchaser no interstitials.
	/// </summary>
	private bool isPurchaser;
		
	private bool interstitialReadyButNotShownYet;
	/// <summary>
	/// Cleared only in Awake, so after the first interstitial is shown, later sessions in the same
	/// run trigger none.
	/// </summary>
	private bool interstitialHasBeenShown;
	
	private List<string> pagesNoInterstitialPermitted;
	
	/// <summary>
	/// True between OnSessionBegin and OnSessionEnd, so a resume that follows Start without a pause
	/// can't begin a second session.
	/// </summary>
	private bool sessionGuard;
		
	/// <summary>
	/// Any one condition is enough to skip; the config values are read again on every check.
	/// </summary>
	private bool ShouldSkipChartboost { get { return !IsEnabledInConfig || isPurchaser || ReachedTodaysLimit || !DaysToWaitHaveElapsed; } }
	
	private bool IsEnabledInConfig { get { return (int)BeastQuestDataLoader.Instance.GetConfigValue ("chartboost_is_enabled") == 1; } }
	
	private bool ReachedTodaysLimit { get { int counter = BeastQuest_DaysCounterForAdvertising.Instance.ChartboostInterstitialsShownToday;
												int max = (int)BeastQuestDataLoader.Instance.GetConfigValue ("chartboost_max_per_day");
												// Example: with a limit of 3, the third interstitial
												// of the day brings the counter to 3 and blocks
												// further ones.
												return counter >= max; } }
	
	private bool DaysToWaitHaveElapsed { get { int daysPassed = BeastQuest_DaysCounterForAdvertising.Instance.GetDaysPassedSinceFirstSession ();
												int daysToWait = (int)BeastQuestDataLoader.Instance.GetConfigValue ("chartboost_days_to_wait_for_first");
												// Example: with 2 days to wait, a player 1 day past
												// the first session sees none.
												return daysPassed >= daysToWait; } }
	
	private void Awake ()
	{
		base.Awake ();
		
		DontDestroyOnLoad (gameObject);
	
		// session guard
		sessionGuard = false;
		
		// chartboost purchaser key
		isPurchaser = PlayerPrefs.GetInt (chartboostPurchaser_key, 0) == 1;
		
		Log ("Awake - isPurchaser: " + isPurchaser);
			
		
		interstitialReadyButNotShownYet = false;
		interstitialHasBeenShown = false;
		
		SetupPagesNoInterstitialPermitted ();
	}
	
	private void Start () {
		// session check
		if (!sessionGuard)
			OnSessionBegin ();
	}
	
	private void OnApplicationPause (bool paused) {
		if (paused) {
			// session check
			if (sessionGuard)
				OnSessionEnd ();
		}
		else {
			// session check
			if (!sessionGuard)
				OnSessionBegin ();
		}
	}
	
	private void OnApplicationQuit () {
		// session check
		if (sessionGuard)
			OnSessionEnd ();
	}
	// called from chartboost in-app purchase
	// services
	public void OnInappDone ()
	{
		Log ("OnInappDone");
		
		isPurchaser = true;
		
		PlayerPrefs.SetInt (chartboostPurchaser_key, 1);
		PlayerPrefs.Save ();
	}
	
	
	private void SetupPagesNoInterstitialPermitted ()
	{
		Log ("SetupPagesNoInterstitialPermitted");
		
		pagesNoInterstitialPermitted = new List<string> () {};
	}
	
	// session events
	private void OnSessionBegin ()
	{
		// session guard
		sessionGuard = true;
		
		// wait a single frame for the UI Manager initialization
		StartCoroutine (DeferSessionBeginOneFrame ());
	}
	
	private IEnumerator DeferSessionBeginOneFrame ()
	{
		// Waits one frame so the UI manager can initialize and ActivePageName is ready when
		// TriggerInterstitial reads it.
		yield return new WaitForEndOfFrame ();
		DoChartboostSessionBegin ();
	}
	
	private void DoChartboostSessionBegin ()
	{
		// Gating is checked here and again in ShowInterstitial and OnPageChanged, since its inputs
		// can change between those calls.
		if (ShouldSkipChartboost) {
			return;
		}

		Log ("DoChartboostSessionBegin");
		
		if (!interstitialHasBeenShown)
			TriggerInterstitial ();
	}
	
	
	private void OnSessionEnd ()
	{
		Log ("OnSessionEnd");
		
		// session guard
		sessionGuard = false;
	}
	

	private void TriggerInterstitial ()
	{
		Log ("TriggerInterstitial");
		
		// here the case in which we have triggered the interstitial
		// on a wrong page, waiting a different one
		if (DoesPagePermitInterstitial (Manager<UIManager>.Get ().ActivePageName))
			ShowInterstitial ();
		else
			interstitialReadyButNotShownYet = true;
	}
	
	private void ShowInterstitial ()
	{
		if (ShouldSkipChartboost)
			return;
		
		Log ("ShowInterstitial");
		
		ChartboostBindings.ShowInterstitial ();
		
		// Marks the show so DoChartboostSessionBegin won't trigger again in this run; the daily
		// counter then grows by one per show.
		interstitialHasBeenShown = true;
		
		BeastQuest_DaysCounterForAdvertising.Instance.OnChartboostInterstitialShown ();
	}
	
	public void OnPageChanged ()
	{
		// While skipping, page changes neither lock nor unlock Chartboost, and a pending
		// interstitial stays pending.
		if (ShouldSkipChartboost)
			return;
		
		string activePage = Manager<UIManager>.Get ().ActivePageName;
		Log ("OnPageChanged - activePage: " + activePage);
		
		if (DoesPagePermitInterstitial (activePage))
			UnlockInterstitials ();
		else
			BlockInterstitials ();
		
		// here the case in which the interstitial previously
		// triggered on the wrong page, goes well now, showing
		// the interstitial
		if (DoesPagePermitInterstitial (activePage) && interstitialReadyButNotShownYet) {
			// Cleared before showing so a pending interstitial is shown at most once.
			interstitialReadyButNotShownYet = false;
			ShowInterstitial ();
		}
	}
	
	
	private void BlockInterstitials ()
	{
		Log ("BlockInterstitials");
		
		ChartboostBindings.LockInterstitials ();
	}
	
	private void UnlockInterstitials ()
	{
		Log ("UnlockInterstitials");
		
		ChartboostBindings.UnlockInterstitials ();
	}
	
	private bool DoesPagePermitInterstitial (string pageName)
	{
		if (pagesNoInterstitialPermitted == null)
			return true;
		
		bool ret = true;
		
		foreach (string noPermittedPage in pagesNoInterstitialPermitted) {
			// The comparison ignores case; a null list permits every page.
			if (noPermittedPage.ToLowerInvariant ().Equals (pageName.ToLowerInvariant ()))
				ret = false;
		}
		
		Log ("DoesPagePermitInterstitial - " + pageName + " - " + ret);
		
		return ret;
	}
	
	private void Log (string logStr)
	{
		if (LOGS_ARE_ENABLED)
			Debug.Log ("[#CBM]: " + logStr);
	}
}
