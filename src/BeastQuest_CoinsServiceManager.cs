/*
 * Tracks how many rewarded videos the player watched today. The count and its UTC day live in
 * PlayerPrefs, and both reset when a new UTC day is seen at start or on resume. The reward
 * callback built in Initialize counts a successful video and pushes the reward menu. It reports
 * every outcome to BeastQuest_OmniataManager with the source that OnFreeCoinsSelected recorded.
 * The gem reward size and the daily limit are read from remote config each time they are asked
 * for.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class BeastQuest_CoinsServiceManager : Manager<BeastQuest_CoinsServiceManager>
{
	private const bool LOGS_ARE_ENABLED = false;

	private const string videoCounter_key = "ads_vc";
	private const string videoDay_key = "cbd";
	
	protected static BeastQuest_CoinsServiceManager instance = null;
	public static BeastQuest_CoinsServiceManager Instance {
		get {
			return Manager<BeastQuest_CoinsServiceManager>.Get ();
		}
	}
	
	public int NumGemsReward {
		get { return (int)BeastQuestDataLoader.Instance.GetConfigValue ("gems_reward_for_video"); }
	}
	
	private int VideoLimitForDay {
		get { return (int)BeastQuestDataLoader.Instance.GetConfigValue ("video_limit_per_day"); }
	}
	
	/// <summary>
	/// Example: with a limit of 5, a counter of 4 allows one more video and a counter of 5 allows
	/// none.
	/// </summary>
	public bool CheckDailyVideosCount { get { return videoCounter < VideoLimitForDay; } }
	
	private bool videoAdsAreEnabled;
	private int videoCounter;
	private DateTime videoDay;
	
	private Action<bool> coinsRewardCallback;
	/// <summary>
	/// The enum's default is 0, GemsStore, so until a source is recorded the callback reports
	/// "gems_store". None and PauseMenu both report "pause_menu".
	/// </summary>
	private SourceType callbackSource;
	public enum SourceType {
		None = -1,
		GemsStore,
		PauseMenu,
	}
		
	
	private void Awake ()
	{
		base.Awake ();
		
		DontDestroyOnLoad (gameObject);
		
		Initialize ();
		// Initialize runs first so the callback exists; RefreshCounters then loads the stored day
		// and count.
		RefreshCounters ();
	}
	
	private void RefreshCounters ()
	{	
		// fetch video day
		videoDay = PlayerPrefsGetUtcDate (videoDay_key);
		// fetch video counter
		videoCounter = PlayerPrefs.GetInt (videoCounter_key, 0);
	
		// validate day and counter
		DateTime now = DateTime.UtcNow;
		Log ("RefreshCounters - videoDay: " + videoDay + " - videoCounter: " + videoCounter + " - now: " + now);
		// A later day of the year or a later year counts as a new day. A stored 31 December
		// against 1 January has a smaller DayOfYear, but the year check still resets. A missing
		// stored date reads as year 1, so the first run always resets.
		if (now.DayOfYear > videoDay.DayOfYear || now.Year > videoDay.Year) {
			Log ("RefreshCounters - It is a new day. Saving now as new day. Resetting video counter.");
			videoDay = now;
			videoCounter = 0;
			
			// save
			PlayerPrefsSetUtcDate (videoDay_key, videoDay);
			PlayerPrefs.SetInt (videoCounter_key, videoCounter);
			// Saved at once so the reset is kept even if the app is killed.
			PlayerPrefs.Save ();
		}
	}
	// *----------------------------------------------------------------------* methods
	private void Initialize ()
	{
		Log ("Initialize");
		
		coinsRewardCallback = delegate (bool success) {
			if (success) {
				IncreaseVideoCounter ();

				// push the visit reward if
				// the advertisement is successful
				UIManager.Instance.PushPopup ("VideoRewardMenu");
			}
			
			// log video ad watched
			string source = callbackSource == SourceType.GemsStore ? "gems_store" : "pause_menu";
			// Reported for failures too, unlike the counter and the reward popup.
			BeastQuest_OmniataManager.Instance.TrackVideoAdWatched(success, source); 
		};	
		
		StartCoroutine (WaitForConfigParameters ());
	}
	
	private IEnumerator WaitForConfigParameters ()
	{
		Log ("WaitingForConfigParameters - start...");
		// wait for config params
		while (!BeastQuestDataLoader.DataLoaded)
			yield return new WaitForEndOfFrame ();
	
		Log ("WaitingForConfigParameters - DataLoaded.");
		
	
		// Read only after BeastQuestDataLoader reports its data loaded; until then the flag stays
		// false.
		videoAdsAreEnabled = (int)BeastQuestDataLoader.Instance.GetConfigValue ("video_ads_enabled") == 1;
		
		Log ("WaitingForConfigParameters - videoAdsAreEnabled: " + videoAdsAreEnabled);
	}

	private void IncreaseVideoCounter ()
	{
		videoCounter++;
		
		PlayerPrefs.SetInt (videoCounter_key, videoCounter);
		PlayerPrefs.Save ();
		
		Log ("IncreaseVideoCounter - videoCounter: " + videoCounter);
	}
	
	private void OnApplicationPause (bool isPaused)
	{
		if (!isPaused) {
			Log ("OnApplicationPause - Refreshing counters.");
			// Resuming on a later day resets the count without a restart.
			RefreshCounters ();
		}
	}

	// *----------------------------------------------------------------------* logics
	
	private bool AreVideoAdsAvailable ()
	{
		return false;
	}
	
	public bool IsFreeGemsVideoAvailable ()
	{
        return false;
	}
	// *----------------------------------------------------------------------* requests
	// if type doesn't fit None then a new source type
	// is considered in the callback to be used in the
	// succesful case
	public void OnFreeCoinsSelected (SourceType type = SourceType.None)
	{
		if (!IsFreeGemsVideoAvailable ())
			return;
		
		// A None argument keeps the previously recorded source.
		if (type != SourceType.None)
			callbackSource = type;

		int remainingVideos = VideoLimitForDay - videoCounter;
	}
	
	private void Log (string logStr)
	{
		if (LOGS_ARE_ENABLED)
			Debug.Log ("[#CSM]: " + logStr);	
	}
	
	// *----------------------------------------------------------------------* DateTime (UTC) management on PlayerPrefs
	private static DateTime PlayerPrefsGetUtcDate (string key) {
		string prefsValue = PlayerPrefs.GetString (key, string.Empty);
		long ticks;
		// NumberStyles.None accepts digits only, with no sign or spaces. Anything else, or no
		// stored value, falls back to tick 0 in UTC.
		if (!string.IsNullOrEmpty (prefsValue) && long.TryParse (prefsValue, NumberStyles.None, CultureInfo.InvariantCulture, out ticks))
			return new DateTime (ticks, DateTimeKind.Utc);
		return new DateTime (0, DateTimeKind.Utc);
	}
	
	private static void PlayerPrefsSetUtcDate (string key, DateTime dateTime) {
		// Stored as invariant-culture ticks so the value parses back the same under any device
		// locale.
		PlayerPrefs.SetString (key, dateTime.Ticks.ToString (CultureInfo.InvariantCulture));
	}

	
}
