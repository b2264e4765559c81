using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Define the UI Root of the game. We use ONE scene and superimpose the contents instead of loading multiple scenes.
/// </summary>
[AddComponentMenu("Beast Quest/UI/UIRoot")]
public class UIRoot : Manager<UIRoot> {
	// how long until an equal location can display.
	private float sameLocationeFlyerTime = 18.0f;
	
	// popups priorities
	private static readonly int QUEST_POPUP_PRIORITY = 0;
	private static readonly int REWARD_POPUP_PRIORITY = 1;
	private static readonly int EQUIPMENT_POPUP_PRIORITY = 2;
	private static readonly int LEVEL_UP_POPUP_PRIORITY = 3;
	private static readonly int CONGRATULATIONS_POPUP_PRIORITY = 4;
	private static readonly int SHARE_ON_FACEBOOK_POPUP_PRIORITY = 5;
	
	public GameObject PumpButtonPrefab;
	 
	
	/// <summary>
	/// Global fader, move to the character screen.
	/// </summary>
	public UIFader fader;

	/// <summary>
	/// Available flyers.
	/// </summary>
	public UIFlyer[] flyers;
	public GameObject FlyingButtonPrefab;
	public Sprite[] EnemySprites;
	public Material MaskedMaterial;
	public Material FontMaskedMaterial;
	public GameObject BlinkFlyerPrefab;
	
	// list of flying buttons.
	protected List<GameObject> flyingButtons = new List<GameObject>();
	
	// just a reference for ease of use.
	protected UIManager uiManager;
	
	// last generic flyer time.
	protected float lastFlyerTime = -1f;
	
	// last location we launched a flyer from.
	private string lastLocation = string.Empty;
	
	// last time corresponding to a flyer generated at the specified location.
	private float lastLocationFlyerTime = -1f;
	
	private bool launch;
	 
	// list of all the UIAnimatedPopup prefabs registered in the scene
	private Dictionary<string, UIAnimatedPopup> m_kPopups = new Dictionary<string, UIAnimatedPopup>();
	
	// popup list to open
	private List<UIAnimatedPopup> m_kToOpen = new List<UIAnimatedPopup>();
		
	// stack of open popups
	private Stack<UIAnimatedPopup> m_kActivePopups = new Stack<UIAnimatedPopup>();
	
	// blink object
	protected GameObject blinkObject;
	
	/// <summary>
	/// Singleton instance of the class.
	/// </summary>
	public static UIRoot Instance { get { return Manager<UIRoot>.Get(); }}
		
	private void OnEnable()
	{
		 
		for(int i = 0 ; i < 6 ; i++)
		{
			GameObject newObj = Instantiate(FlyingButtonPrefab) as GameObject;
			newObj.name = "FlyingObject" + i;
			flyingButtons.Add( newObj );
			newObj.gameObject.SetActive( false );
		}
	}
	 
	private void OnDisable()
	{
		if( flyingButtons != null )
		if( flyingButtons.Count > 0 )
		{
			for(int i = 0 ; i < flyingButtons.Count ; i++)
			{
				DestroyImmediate(flyingButtons[i]);
			}
			flyingButtons.Clear();
		}

	}
	
	/// <summary>
	/// launch flyer that blink
	/// </summary>
	/// <param name='flyerPosition'>
	/// Flyer position.
	/// </param>
	/// <param name='visibleDuration'>
	/// visible flyer duration.
	/// </param>
	/// <param name='invisibleDuration'>
	/// invisible flyer duration.
	/// </param>
	/// <param name='totalDuration'>
	/// Total duration.
	/// </param>
	public void LaunchBlinkFlyer(Vector3 flyerPosition, float visibleDuration, float invisibleDuration, float totalDuration,float changeAtTime,float changeOf,int changesTimes)
	{
		if( null == BlinkFlyerPrefab)
		{
			Debug.Log ("BLINK PREFAB IS NULL... PLEASE PUT 'PUMP PREFAB' IN UIROOT");
			return;
		}	
		
		// skip if a blink is already running
		if(blinkObject != null)
			return;
		
		blinkObject = Instantiate(BlinkFlyerPrefab) as GameObject;
		 
		blinkObject.transform.parent = transform;
		
		blinkObject.transform.position = flyerPosition;
		
		UIPumpFlyer pumpObj = blinkObject.GetComponent<UIPumpFlyer>();
		
		pumpObj.BlinkSettings(changeOf,changeAtTime,changesTimes);
		Debug.Log ("START BLINK QUI OnDURATION = "+visibleDuration+" offDuration = "+invisibleDuration);
		pumpObj.StartBlink(visibleDuration,invisibleDuration,totalDuration);
	}
	
	public void BlinkFinished()
	{
		if(blinkObject != null)
		{
			
			blinkObject.SetActive (false);
			
			DestroyImmediate(blinkObject);
			
			blinkObject = null;
		}
		
	}
    
	public Sprite GetEnemyIco(Character.ID id)
	{
		if (EnemySprites != null && EnemySprites.Length > 0)
		{
			switch (id)
			{
				case Character.ID.Nanook:
					return EnemySprites[0];
				case Character.ID.IceMarauderRanger:
				case Character.ID.DailyMarauderRanger:
				case Character.ID.IceMarauder:
					return EnemySprites[2];
				case Character.ID.GoblinChief:  
					return EnemySprites[3];
				case Character.ID.Crab:  
					return EnemySprites[5];
				case Character.ID.CrabBoss:
					return EnemySprites[6];
				case Character.ID.FishCorsair:
				case Character.ID.DailyCorsair:
				case Character.ID.DailyFishPirate:
				case Character.ID.FishPirate:
					return EnemySprites[7];
				case Character.ID.FishPirateCaptain:
					return EnemySprites[8];
				case Character.ID.Sepron:
					return EnemySprites[4];
				default:
					return EnemySprites[1];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Fade the screen to black in the specified amount of seconds.
	/// </summary>
	public void FadeToBlack(float duration) {
		fader.StartFadeOut(duration, 0.0f);
	}
	
	/// <summary>
	/// Fade the screen to fully transparent in the specified amount of seconds.
	/// </summary>
	public void FadeToTransparent(float duration) {
		fader.StartFadeIn(duration, 1.0f);
	}
  	
	/// <summary>
	/// Hide all the flying buttons active.
	/// </summary>
	public void HideAllFlyingButtons(){
		for(int i = 0; i < flyingButtons.Count; i++){
			flyingButtons[i].SetActive( false );
		}
	}

	/// <summary>
	/// Get the next free flying object in the specified list.
	/// </summary>
	public GameObject GetFreeFlyingObject(List<GameObject> objs) {
		for(int i = 0; i < objs.Count; i++){
			GameObject flyObj = objs[i];
			if(!flyObj.activeInHierarchy)
				return flyObj;
		}
		return null;
	}
		
		
	/// <summary>
	/// Spawns a flying button at the specified world position with the given callback on release.
	/// </summary>
	public void SpawnFlyingButton(Vector3 worldPosition, GameObject callbackGO, string callback, float lifeTime = -1.0f) {
		
		// get free flying button
		GameObject freeFlyingObj = GetFreeFlyingObject( flyingButtons );
		
		// if not null, animate the button to the specified screen space position.
		if (freeFlyingObj != null) {
			freeFlyingObj.SetActive( true );
			freeFlyingObj.GetComponent<Animation>().Play("UiObjectFastEnter");
			freeFlyingObj.GetComponent<UIFlyingButton>().SetLifeTime(lifeTime);
			
			// convert to viewport coords
			Vector3 worldViewport = Camera.main.WorldToViewportPoint( worldPosition );
			// set z back to zero to avoid a weird offset.
			worldViewport.z = 0.0f;
			// convert to the world coords of the UI camera
			worldViewport = uiManager.UICamera.ViewportToWorldPoint( worldViewport );
			
			// check x resolution limit
			float maxX = uiManager.UICamera.aspect*uiManager.UICamera.orthographicSize;
			worldViewport.x = Mathf.Clamp(worldViewport.x, -maxX*0.85f, maxX*0.85f);
			
			// assign it
			freeFlyingObj.transform.position = worldViewport;
			
			// subscribe the callback
			freeFlyingObj.GetComponent<UIButton>().onReleaseEvent.AddTarget(callbackGO, callback);
		}
	}

	/// <summary>
	/// Show the swipe arrow with the direction specified.
	/// </summary>
	public void ShowSwipeArrow(PlayerFightLogic.PlayerAttackTypes direction) {
		if(UIManager.Instance.ActivePageName.Equals("IngamePage"))
			UIManager.Instance.ActivePage.gameObject.GetComponent<UIIngamePage>().ShowSwipeArrow(direction);
	}
	
	/// <summary>
	/// Hide the swipe arrow.
	/// </summary>
	public void HideSwipeArrow() {
		if(UIManager.Instance.ActivePageName.Equals("IngamePage"))
			UIManager.Instance.ActivePage.gameObject.GetComponent<UIIngamePage>().HideSwipeArrow();
	}
		
	/// <summary>
	/// Launch a flyer that indicates the player is navigating into a location.
	/// </summary>
	public void LaunchLocationFlyer(string locationName, Vector3 position) {
		float time = uiManager.UITimeSource.TotalTime;
		if(locationName == lastLocation && lastLocationFlyerTime >= 0f && time - lastLocationFlyerTime < sameLocationeFlyerTime)
			return;
		lastLocation = locationName;
		lastLocationFlyerTime = time;
		
		// play the correct flyer and set its text to locationName
		UIFlyer flyer = uiManager.PlayFlyer("LocationFlyer", position, Quaternion.identity);
		UITextField tf = flyer.transform.FindChild("AnimatedObj/TfFlyerLabel").GetComponentInChildren<UITextField>();
		tf.text = locationName;
		UIGenericHUD.FlyerActive = true;
		flyer.onEnd.AddTarget(gameObject, "OnFlyerEnded");
	}
	
	/// <summary>
	/// Launch a generic flyer that is anchored at a predetermined position relative to the current camera's view.
	/// </summary>
	/// <param name="text"> Text to display along with the icon. </param>
	/// <param name="bad"> true if the icon should be red (attack), false if it should be teal (defend). </param>
	public void LaunchFightFeedbackFlyer(string text, bool bad) {
		float time = TimeManager.Instance.MasterSource.TotalTime;
		if(time - lastFlyerTime < 0.9f) // check for time between flyers so we don't spam.
			return;
		lastFlyerTime = time;
		
		// choose red or teal
		string flyerSound = (bad) ? "SvolazRed" : "SvolazCyan";
		
		// play the correct flyer and set its text
		UIFlyer flyer = uiManager.PlayFlyer(flyerSound, new Vector3(0.0f,2.4f), Quaternion.identity);
		UITextField tf = flyer.transform.FindChild("AnimatedObj/TfFlyerLabel").GetComponentInChildren<UITextField>();
		tf.text = text;
		 
		flyer.onEnd.AddTarget(gameObject, "OnFlyerEnded");
	}
	
	/// <summary>
	/// Launch a block flyer at the specified position.
	/// </summary>
	/// <param name="text"> Text to display along with the icon. </param>
	/// <param name="pos"> Position of the flyer. </param>
	public void LaunchBlockFlyer(string text, Vector3 pos) {
		
		// play the correct flyer and set its text
		UIFlyer flyer = uiManager.PlayFlyer("SvolazGreen", pos, Quaternion.identity);
		UITextField tf = flyer.transform.FindChild("AnimatedObj/TfFlyerLabel").GetComponentInChildren<UITextField>();
		tf.text = text;
		 
		flyer.onEnd.AddTarget(gameObject, "OnFlyerEnded");
	}
	
	/// <summary>
	/// Callback for ending of a flyer animation.
	/// Sets the flyerActive static to false, and removes flyer callbacks.
	/// </summary>
	public void OnFlyerEnded(UIFlyer flyer) {
		// reset
		UIGenericHUD.FlyerActive = false; 
 
		// remove callbacks
		flyer.onPlay.RemoveTarget(gameObject);
		flyer.onEnd.RemoveTarget(gameObject);
	}
	
	/// <summary>
	/// Register all the popups in the game.
	/// </summary>
	public void RegisterPopups()
	{
		UIAnimatedPopup[] popups = transform.GetComponentsInChildren<UIAnimatedPopup>(true);
		
		for(int i = 0; i < popups.Length; i++)
		{
			if(!m_kPopups.ContainsKey(popups[i].name))
				m_kPopups.Add(popups[i].name, popups[i]);
		}
		
		// not nice.
		m_kPopups["QuestMenu"].Priority = QUEST_POPUP_PRIORITY;
		m_kPopups["RewardPage"].Priority = REWARD_POPUP_PRIORITY;
		m_kPopups["EquipmentPopup"].Priority = EQUIPMENT_POPUP_PRIORITY;
		m_kPopups["LevelUpPopup"].Priority = LEVEL_UP_POPUP_PRIORITY;
		m_kPopups["CongratulationsPopup"].Priority = CONGRATULATIONS_POPUP_PRIORITY;
		if (m_kPopups.ContainsKey("ShareOnFacebookMenu")) m_kPopups["ShareOnFacebookMenu"].Priority = SHARE_ON_FACEBOOK_POPUP_PRIORITY;
	}
	
	// open the next queued popup when none is active.
	private void UpdatePopups()
	{
		if(m_kActivePopups.Count > 0)
			return;
		if(m_kToOpen.Count > 0)
		{
			UIAnimatedPopup pPopup = GetPopupByPriority();
			OpenPopup(pPopup.name);
			m_kToOpen.Remove(pPopup);
		}
	}
	
	private UIAnimatedPopup GetPopupByPriority()
	{
		int iCount = m_kToOpen.Count;
		if(iCount == 1)
		{
			return m_kToOpen[0];
		}
		else
		{
			UIAnimatedPopup pPopup = m_kToOpen[0];
			for(int i = 0; i < iCount; i++)
			{
				if(m_kToOpen[i].Priority > pPopup.Priority)
				{
					pPopup = m_kToOpen[i];
				}
			}
			return pPopup;
		}
	}
	
	/// <summary>
	/// Opens the popup with the specified name.
	/// </summary>
	public GameObject OpenPopup(string strName)
	{
		float fDelay = m_kPopups[strName].Delay;
		if(m_kActivePopups.Count > 0)
		{
			bool bAdd = false;
			UIRewardPage pPage = m_kPopups[strName].gameObject.GetComponent<UIRewardPage>();
			if(pPage != null)
			{
				bAdd = true;
				m_iRewardPopupsCount++;
			}
			else
			{
				bAdd = !m_kToOpen.Contains(m_kPopups[strName]) && !IsActive(strName);
			}
			
			if(bAdd)
			{
				print("Will open " + strName + " fDelay " + fDelay);
				m_kToOpen.Add(m_kPopups[strName]);
			}
			return m_kPopups[strName].gameObject;
		}
		
		m_kActivePopups.Push(m_kPopups[strName]);
		
		StartCoroutine(OpenPopupSafe(strName, fDelay));
		
		return m_kPopups[strName].gameObject;
	}
	
	private int m_iRewardPopupsCount = 0;
	
	/// <summary>
	/// pops the topmost popup off the stack.
	/// </summary>
	public void PopupClosed(UIAnimatedPopup pPopup)
	{
		uiManager.PopPopup();
		m_kActivePopups.Clear();
		
		// if we have rewards active, and we are closing one, just count it down
		if(m_iRewardPopupsCount > 0 && pPopup.name == "RewardPage")
		{
			m_iRewardPopupsCount--;
		}
		else
		{
			m_kToOpen.Remove(pPopup);
		}
		
		if( ! TutorialsManager.Instance.InTutorial )
			WorldGame.Instance.Cam.InputEnabled = true;
		
	}
	
	/// <summary>
	/// pops the topmost popup off the stack.
	/// </summary>
	public void PopupClosedForced(UIAnimatedPopup pPopup)
	{
		if(uiManager.IsPopupInStack(pPopup.name))
			uiManager.RemovePopupFromStack(pPopup.name);
		
		pPopup.gameObject.SetActive(false);
		m_kActivePopups.Clear();
		m_iRewardPopupsCount = 0;
		
		if( ! TutorialsManager.Instance.InTutorial )
			WorldGame.Instance.Cam.InputEnabled = true;
	}
	
	/// <summary>
	/// Close the popup with the specified gameobject reference.
	/// </summary>
	public void ClosePopup(GameObject pPopupObj)
	{
		ClosePopup(pPopupObj.name);
	}
	
	/// <summary>
	/// Close the popup with the specified name.
	/// </summary>
	public void ClosePopup(string strName)
	{
		m_kPopups[strName].Close();
	}
	
	public void PausePopupClosed()
	{
		if(WorldGame.Instance == null)
			return;
		
		if(m_kToOpen.Count <= 0)
		{
			if(TutorialsManager.Instance != null)
			if( ! TutorialsManager.Instance.InTutorial )
				WorldGame.Instance.Cam.InputEnabled = true;
		}
	}
	
	public void CloseActivePopupOnPause()
	{
		foreach(string key in m_kPopups.Keys)
		{
			if(IsActive(key))
			{
				m_kPopups[key].ForceClose();
			}
		}
	}
	
	public bool IsOpen(string strName)
	{
		UIAnimatedPopup pPopup = null;
		m_kPopups.TryGetValue(strName, out pPopup);
		
		if(pPopup == null) 
			return false;
		
		return (m_kActivePopups.Contains(m_kPopups[strName]) || m_kToOpen.Contains(m_kPopups[strName]));
	}
	
	public bool IsActive(string strName)
	{
		UIAnimatedPopup pPopup = null;
		m_kPopups.TryGetValue(strName, out pPopup);
		
		if(pPopup == null)
			return false;
		
		return pPopup.gameObject.activeSelf;
	}
	
	private IEnumerator OpenPopupSafe(string strName, float fDelay)
	{
		if(
			strName != "StorePopup" &&
			strName != "Combat_TutorialWebPopup"
		){
			while(WorldGame.Instance.BattleHUD.gameObject.activeSelf)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		 
		while(DialogsManager.Instance.IsInDialog)
		{
			yield return new WaitForEndOfFrame();
		}
		
		while(Panorama.IsInPanorama)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Have to wait for any victory reward fb shares
        // or explorer reward fb shares to complete
        while (WorldGame.Instance.GenericHUD.ShareOnFBObj.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }
		
		while(GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.Cutscene)
			yield return new WaitForEndOfFrame();
		
		
		if(strName == "QuestMenu")
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		while(TutorialsManager.Instance.InTutorial && TutorialsManager.Instance.ActiveTutorialName != "Collectables_Tutorial")
		{
			yield return new WaitForEndOfFrame();
		}
		
		
		if(fDelay > 0)
		{
			yield return new WaitForSeconds(fDelay);
		}
		
		// see QuestPopup->OnClose();
		if(strName == "QuestMenu" && QuestManager.DontOpenQuestMenu)
		{
			QuestManager.DontOpenQuestMenu = false;
			m_kActivePopups.Clear();
			WorldGame.Instance.Cam.InputEnabled = true;
			yield break;
		}
		
		m_kPopups[strName].Open();
		
		uiManager.PushPopup(strName);
        m_kPopups[strName].Delay = 0f;
	}
	
	/// <summary>
	/// Check whether there are any currently queued or active popups.
	/// </summary>
	public bool IsAnyPopupOpen()
	{
		return (m_kToOpen.Count > 0) || (m_kActivePopups.Count > 0);
	}
	
	/// <summary>
	/// open a page if no popups are open
	/// </summary>
	public void OpenPage(string strPageName)
	{
		if(IsAnyPopupOpen())	return;
		
		uiManager.GoToPage(strPageName);
	}
 

	/// <summary>
	/// doesnt work as the game is asynch..
	/// </summary>
	public bool ThereAreActivePopups2()
	{
		foreach(string key in m_kPopups.Keys)
		{
			if(IsActive(key))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Establish if there should be popups enqued or not at this point
	/// </summary>
	public bool ThereAreActivePopups()
	{
		return (m_kActivePopups.Count > 0);
	}
	
	void Awake()
	{
		base.Awake();
		
		uiManager = UIManager.Instance;
		
		
		transform.parent = uiManager.transform;
		transform.localPosition = Vector3.forward * 3;
		transform.localRotation = Quaternion.identity;

		foreach (UIFlyer flyer in flyers) {
			uiManager.RegisterFlyerPrefab(flyer, 3);
		}
		
		// prewarm achievements menu, otherwise it will play all the animations in stead of instantiating it.
		GameUtils.FindComponentInChildren<UIAchievementsMenu>(gameObject).Initialize();
		// same but with ingame hud.
		GameUtils.Prewarm( (GameUtils.FindComponentInChildren<UIIngamePage>(gameObject) as MonoBehaviour).gameObject);
		
		//Change the prefab reference
		if( Application.platform == RuntimePlatform.Android )
		{
			transform.FindChild("PausePopup").name = "PausePopupIOs";
			transform.FindChild("PausePopupAndroid").name = "PausePopup";
		}
		
		RegisterPopups();
	}
	
	// NOTE : placed here for it to be called after the andorid closes the popup on pause.
	void OnApplicationPause(bool paused)
	{
		
		// going to be opened from paused state, we want the active popups to reset the WordlGame.Instance.Cam.InputEnabled state.
		if(!paused)
			if(m_kActivePopups.Count > 0)
				if(WorldGame.Instance != null)
					if(WorldGame.Instance.Cam != null)
						if(WorldGame.Instance.Cam.InputEnabled)
				{
			WorldGame.Instance.Cam.InputEnabled = false;
			
		}
	}
	
	private void Update()
	{
		// work popups
		UpdatePopups();
	}
}
