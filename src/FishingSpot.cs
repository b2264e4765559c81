/*
 * Runs a clickable fishing spot in the world. Clicking it, after a gold confirm popup when
 * FishingSpotCost is positive, fades to black, moves the player, switches to the spot's own camera
 * and opens FishingHUD; DisableFishingSpot reverses all of this and reports session totals.
 * GetFish chooses junk, normal or rare pools with streak counters kept in DataManager under the
 * object's name. Each catch spends a chance through RemoveChance; at zero the spot hides and
 * reappears after FishingSpotRespawnTicks five-second ticks, with progress saved so a reload
 * resumes it. m_bBusy makes session transitions and camera moves wait for one another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FishingSpot : MonoBehaviour
{
 
	/// <summary>
	/// GetFish picks a random element of whichever array it selects, so each pool that can be
	/// chosen needs at least one entry.
	/// </summary>
	[SerializeField] private FishData[] Fishes_Junk;
	[SerializeField] private FishData[] Fishes_Normal;
	[SerializeField] private FishData[] Fishes_Rare;
	
	public enum FishingSpotDifficulties
    {
        EASY, HARD, IMPOSSIBLE
    }

	/// <summary>
	/// Catches allowed per respawn cycle; GetFish also compares the remaining count against it to
	/// spot the first catch.
	/// </summary>
	public int FishingSpotChances;
	/// <summary>
	/// Counted in SECONDS_PER_TICK steps, so a value of 12 keeps a depleted spot hidden for at
	/// least 60 seconds of TimeManager time.
	/// </summary>
	public int FishingSpotRespawnTicks;
	public int FishingSpotCost;
	public FishingSpotDifficulties FishingSpotDifficulty;
	public float FishHookTimeWindow;
	
	public LayerMask Mask;
	public Material foamMaterial;
	public Material riverMaterial;
	
	/// <summary>
	/// True from the start of EnableFishingSpot until the very end of DisableFishingSpot.
	/// </summary>
	[HideInInspector] public bool Enabled;
	[HideInInspector] public GameObject CurrentFishObject;
	
	private GameObject m_pCamera;
	/// <summary>
	/// While set, clicks are ignored, EnableSpot and DisableSpot return early, and the camera
	/// coroutines wait before moving.
	/// </summary>
	private bool m_bBusy;
	/// <summary>
	/// UpdateRespawn counts ticks only while this is true; RespawnSpot and TryDisable set it.
	/// </summary>
	private bool m_bRespawning;
	/// <summary>
	/// Set by TryDisable so that the following DisableFishingSpot shows the FishingSpotExpired
	/// dialog once.
	/// </summary>
	private bool m_bShowDialog;
	private FishingBobber m_pBobber;
	private Transform m_pBobberTip;
	private Transform m_kCamIdlePos;
	private Transform m_kCamActivePos;
	private Transform m_kRewardPos;
	private Transform m_kTomPos;
    public Transform m_kPlayerExitPos;

    private float m_fRespawnTimer;
    private int m_iRespawnTicks;

    //Fish Counters
    private int m_iJunkTimes;
    private int m_iNonRareTimes;

    private int m_iFishingSpotChances;
	
	static private readonly float FADE_SPEED = 0.8f;
	static private readonly float SECONDS_PER_TICK = 5.0f;
	
	private BoxCollider m_pCollider;
	private GameObject m_pFishIcon;

    //Statistics
    public float lastRareTime = -1;
	float fishingStartTime = -1;

	public int totalCoinsEarned = 0,
			   totalGemsEarned = 0,
			   totalPotionsEarned = 0,
		       totalXpEarned = 0;

    
	// Use this for initialization
	void Start() 
	{
		m_pCollider = this.GetComponent<BoxCollider>();
		m_pFishIcon = this.transform.FindChild("FishIcon").gameObject;
		m_kCamIdlePos = transform.FindChild("CameraPosIdle");
		m_kCamActivePos = transform.FindChild("CameraPosActive");
		m_kRewardPos = transform.FindChild("CameraPosReward");
		m_kTomPos = transform.FindChild("TomPos");
        m_kPlayerExitPos = transform.FindChild("PlayerExitPos");
		m_pBobber = this.GetComponentInChildren<FishingBobber>();
		m_pBobberTip = m_pBobber.transform.FindChild("BobberTip");
        m_pBobber.gameObject.SetActive(false);
		m_pCamera = this.GetComponentInChildren< Camera >().gameObject;
		m_pCamera.SetActive(false);
		

		
		// Keys use the GameObject name, so spots that share a name also share these counters.
		m_iJunkTimes = int.Parse(DataManager.GetGenericData(name + "m_iJunkTimes", 0));
		m_iNonRareTimes = int.Parse(DataManager.GetGenericData(name + "m_iNonRareTimes", 0));

		// Both are percent thresholds tested against a 0 to 100 roll in GetFish; being static,
		// every spot uses the same pair.
		RARE_POOL_CHANCE = BeastQuestDataLoader.Instance.GetConfigValue("Rare_Fishing_Prob");
		NORMAL_POOL_CHANCE = BeastQuestDataLoader.Instance.GetConfigValue("Normal_Fishing_Prob");

        // LoadRespawn must run first so that the saved tick count and chances decide whether the
        // spot starts hidden.
        LoadRespawn();
        RespawnSpot();
	}
	
	static float RARE_POOL_CHANCE = 0;
	static float NORMAL_POOL_CHANCE = 0;
	
	// Update is called once per frame
	void Update() 
	{
		UpdateRespawn();
		
		if ( m_bBusy )
			return;
		
		if(!WorldGame.CanInteractWithWorld())
			return;
			
		if (Input.GetMouseButtonDown(0)&&!TimeManager.Instance.MasterSource.IsPaused) 
		{
			Ray kRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            
			RaycastHit kHit;
			
			// Every spot runs this check, and the hit must be this very spot within 10 units on
			// Mask, so only the clicked spot reacts.
			if(Physics.Raycast( kRay, out kHit, 10.0f, Mask) )
			{
				FishingSpot pFishSpot = kHit.collider.gameObject.GetComponent<FishingSpot>();
                if (pFishSpot != null && pFishSpot == this && UIManager.Instance.ActivePageName != "FishingHUD" && WorldGame.Instance.Cam.InputEnabled)           
				{
                    //Check if there is a cost
                    if (FishingSpotCost > 0)
                    {
                        UIConfirmPopup popup = UIRoot.Instance.OpenPopup("ConfirmPopup").GetComponent<UIConfirmPopup>();
                        // EnableSpot and OnCloseConfirmPopup are handed over by name, with this
                        // gameObject as their target.
                        popup.Setup("Fish here ?", Item.ItemID.Gold, FishingSpotCost, "EnableSpot", "OnCloseConfirmPopup", this.gameObject);
                    }  
                    //Place that pending fish
                    else
                    {
						EnableSpot();
                    }
				}
			}
		}
		
	}
	
	void UpdateRespawn()
	{
		if ( m_bRespawning == false )
			return;
		
		// Ticks advance at most once per SECONDS_PER_TICK, and the timer restarts from the moment
		// each tick is taken.
		if ( ( TimeManager.time - m_fRespawnTimer ) < SECONDS_PER_TICK )
			return;
		
		m_fRespawnTimer = TimeManager.time;
		
		// With FishingSpotRespawnTicks at 3, the third tick refills the chances, resets the count
		// and shows the spot. Every tick is saved, so after a reload LoadRespawn resumes
		// mid-countdown.
		if ( ++m_iRespawnTicks >= FishingSpotRespawnTicks )
		{
            m_iRespawnTicks = 0;
			m_iFishingSpotChances = FishingSpotChances;
            SaveRespawn();

            RespawnSpot();
		}
		else
			SaveRespawn();
	}

    void SaveRespawn()
    {
        DataManager.SetGenericData(name + "m_iRespawnTicks", m_iRespawnTicks);
        DataManager.SetGenericData(name + "m_iFishingSpotChances", m_iFishingSpotChances);
    }
    void LoadRespawn()
    {
        m_iRespawnTicks = int.Parse(DataManager.GetGenericData(name + "m_iRespawnTicks", 0));
        // Defaults to FishingSpotChances, so a spot with no saved data starts full.
        m_iFishingSpotChances = int.Parse(DataManager.GetGenericData(name + "m_iFishingSpotChances", FishingSpotChances));
    }

	void RespawnSpot()
	{
		// Hidden while a countdown is under way or no chances remain; setting m_bRespawning lets
		// UpdateRespawn carry on counting.
		if ( m_iRespawnTicks > 0 || m_iFishingSpotChances <= 0 )
		{
			m_pFishIcon.SetActive(false);
			m_pCollider.enabled = false;
			m_bRespawning = true;
			return;
		}

        // Clears the rare cooldown, so a freshly respawned spot may yield a rare fish straight
        // away.
        lastRareTime = -1;

		m_pFishIcon.SetActive(true);
		m_pCollider.enabled = true;
		m_bRespawning = false;
    }
	
	void OnCloseConfirmPopup()
	{
	}
    
	public void RemoveChance()
	{
        m_iFishingSpotChances--;
        SaveRespawn();
        // The last chance starts TryDisable, which hides the spot and ends the session with the
        // expired dialog.
        if (m_iFishingSpotChances <= 0)
        {
            TryDisableSpot();
        }
	}
	
	public void QuitFishingSession()
	{
        GameManager.Instance.StartCoroutine(WaitForFishReward());
	}
	
	/// <summary>
	/// Waits two seconds and then for the reward popup to close before leaving the session and
	/// destroying the held fish.
	/// </summary>
	IEnumerator WaitForFishReward()
	{
        //Wait two seconds for the fish to stop twinkling
		yield return new WaitForSeconds(2);			
		
		while (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();

        // Started directly, so the m_bBusy check in DisableSpot is skipped here.
        WorldGame.Instance.StartCoroutine(DisableFishingSpot());
		
        RemoveFish();
	}
	
	void TryDisableSpot()
	{
		StartCoroutine(TryDisable());
	}

	IEnumerator TryDisable()
	{
        //Wait for the fish to stop twinkling
		yield return new WaitForSeconds(1.8f);			
		
		while (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();
		
		m_bRespawning = true;
		m_pFishIcon.SetActive(false);
		m_pCollider.enabled = false;
		m_bShowDialog = true;
		
		DisableSpot();
	}

    public FishingBobber GetFishingBobber()
    {
        return m_pBobber;
    }
	
	///////////////////////////////////////////////
	/// Called externally
	
	public void EnableSpot() 
	{
		if ( m_bBusy )
			return;

		//Deducts the price and closes the confirmPopup
		if(FishingSpotCost>0)
		{
			// Gold is taken only here, when the popup's EnableSpot path or a direct call begins
			// the session.
			GameData.RemoveGold(FishingSpotCost);
			UIRoot.Instance.ClosePopup( "ConfirmPopup" );
			
			// Platform analisys
			if( BeastQuest_OmniataManager.Instance != null )
				BeastQuest_OmniataManager.Instance.TrackSoftPurchase( "fishingSpot", 0, "coins", FishingSpotCost ); 
		}

		WorldGame.Instance.StartCoroutine(EnableFishingSpot());
	}
	
	public void DisableSpot()
	{
		if ( m_bBusy )
			return;
		
		WorldGame.Instance.StartCoroutine(DisableFishingSpot());
	}
	
	IEnumerator EnableFishingSpot()
	{
        // Set before the first yield, so repeated clicks or EnableSpot calls during the fade do
        // nothing.
        m_bBusy = true;
	    Enabled = true;
		
		fishingStartTime = TimeManager.time;
		totalCoinsEarned = 0;
		totalGemsEarned = 0;
		totalPotionsEarned = 0;
		totalXpEarned = 0;
		
		// Music fades out over half of FADE_SPEED, and the fishing track starts after that same
		// delay.
		GameAudioManager.Instance.FadeOutMusic(FADE_SPEED/2);
		GameAudioManager.Instance.PlayMusicDelayed("Musics/music_fishing", FADE_SPEED/2, 0.68f);
		
	   	WorldGame.Instance.Cam.InputEnabled = false;
		UIRoot.Instance.FadeToBlack(FADE_SPEED);
		// Everything up to FadeToTransparent happens while the screen is black, so the player
		// never sees the teleport or the camera swap.
		yield return new WaitForSeconds(FADE_SPEED);
		
		if (foamMaterial != null)
		{
            TexShiftManager.Instance.ChangeMaterial(foamMaterial, 1.0f, new Vector2(0, -0.08f), true);
        }

        if (riverMaterial != null)
            TexShiftManager.Instance.ChangeMaterial(riverMaterial, 0.55f, new Vector2(0, 0.1f), true);
				
		WorldGame.Instance.Player.transform.position = m_kTomPos.position;
		WorldGame.Instance.Player.transform.rotation = m_kTomPos.rotation;
		
		// Places the world camera 2 units behind the player along the spot's forward direction.
		WorldGame.Instance.Cam.transform.position = WorldGame.Instance.Player.transform.position - transform.forward * 2;
		
		WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
		
		m_pBobber.gameObject.SetActive(true);
		m_pCamera.SetActive(true);
		
		m_pCamera.transform.position = m_kCamIdlePos.position;
		m_pCamera.transform.rotation = m_kCamIdlePos.rotation;
		
		// Marks this spot as the current one on WorldGame for the rest of the session.
		WorldGame.Instance.CurrentFishingSpot = this;
		
		UIRoot.Instance.OpenPage("FishingHUD");
       
            
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);
        m_bBusy = false;
	}
	
	IEnumerator DisableFishingSpot()
	{
        m_bBusy = true;
		
		GameAudioManager.Instance.FadeOutMusic(FADE_SPEED);

		// Whole seconds, truncated and taken before the fade; a start at 100.0 and an end at 163.7
		// give 63.
		int duration = (int)(TimeManager.time-fishingStartTime);

        UIRoot.Instance.FadeToBlack(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);
		
        // Uses different scroll values from EnableFishingSpot, which set 1.0 and 0.55.
        if (foamMaterial != null)
            TexShiftManager.Instance.ChangeMaterial(foamMaterial, 0.39f, new Vector2(0, -0.08f), true);

        if (riverMaterial != null)
            TexShiftManager.Instance.ChangeMaterial(riverMaterial, 0.165f, new Vector2(0, 0.1f), true);
		UIManager.Instance.GoToPage("WorldHUD");
        m_pCamera.SetActive(false);
		
		WorldGame.Instance.Player.transform.position = m_kPlayerExitPos.position;
		WorldGame.Instance.Player.transform.rotation = m_kPlayerExitPos.rotation;
		
		WorldGame.Instance.Cam.InputEnabled = true;
		WorldGame.Instance.Player.State = WorldPlayer.States.IDLE;

        m_pBobber.gameObject.SetActive(false);
        WorldGame.Instance.Cam.Restore(0.0f, true);

		// A short pause after the camera restore, before the expired dialog and the fade back in.
		yield return new WaitForSeconds(0.2f);
		
		if ( m_bShowDialog )
        {
            DialogsManager.Instance.ShowDialog("FishingSpotExpired", this.gameObject);
            m_bShowDialog = false;
        } 


        UIRoot.Instance.FadeToTransparent(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);

        // Reports the totals that EnableFishingSpot reset, along with the duration worked out
        // before the fade.
        BeastQuest_OmniataManager.Instance.TrackMinigameCompleted("fishing", totalGemsEarned, totalCoinsEarned, totalPotionsEarned, totalXpEarned, duration);
		GameAudioManager.Instance.PlayOpenWorldMusic();
        // Both flags clear only after the fade back in ends, so no new session can start
        // mid-transition.
        m_bBusy = false;
	    Enabled = false;
	}
	
	public FishData GetFish()
	{
		FishData[] pPool = Fishes_Junk;
		
		// A roll under RARE_POOL_CHANCE picks rare, but only if no rare has come in the last 120
		// seconds of TotalTime or lastRareTime is negative. Otherwise a roll under
		// NORMAL_POOL_CHANCE picks normal, and anything else is junk. With thresholds 5 and 60, a
		// roll of 40 gives normal and 80 gives junk.
		float fSelector = Random.Range(0.0f, 100.0f);
		float fTime = TimeManager.Instance.MasterSource.TotalTime;

		if ( fSelector < RARE_POOL_CHANCE && (fTime - lastRareTime > 120 || lastRareTime < 0) )
            pPool = Fishes_Rare;
        else if ( fSelector < NORMAL_POOL_CHANCE )
            pPool = Fishes_Normal;
		
		// Force normal fish to avoid junk fish getting thrown twice in a row	
		if ( pPool == Fishes_Junk )
		{
			 ++m_iJunkTimes;
		}
		else
		{
			m_iJunkTimes = 0;
		}
		// The count is taken before this test, so the second junk pick in a row is swapped for
		// normal: junk then junk gives counts 1 then 2, and the forced normal resets to 0.
		if ( m_iJunkTimes >= 2 )
		{
			m_iJunkTimes = 0;
			pPool = Fishes_Normal;
		}
		
		// This force the first catch on the spot to be a normal fish
		if ( m_iFishingSpotChances == FishingSpotChances )
			pPool = Fishes_Normal;
		
		// Force rare fish so the player don't wait too long to get one	
		if ( pPool != Fishes_Rare )
		{
			// Tally the non rare fish.
			++m_iNonRareTimes;
		}
		
		// Fourteen non-rare picks in a row push the count to 14, which forces rare and resets it;
		// this runs after the first-catch rule and so can override it.
		if ( m_iNonRareTimes > 13 )
		{
			m_iNonRareTimes = 0;
			pPool = Fishes_Rare;		
		}
		
		// Saved after every pick, so streaks carry across sessions and reloads.
		DataManager.SetGenericData(name + "m_iNonRareTimes", m_iNonRareTimes);
		DataManager.SetGenericData(name + "m_iJunkTimes", m_iJunkTimes);
		
		FishData fish = pPool[ Random.Range( 0, pPool.Length ) ];
		// A weight from 1.5 to 26 rounded to one decimal, for example 13.47 becoming 13.5, is
		// written onto the chosen pool entry.
		fish.FishPounds = Random.Range(1.5f,26);
		fish.FishPounds = (float)System.Math.Round(fish.FishPounds, 1);

		Debug.Log("Fish is " + fish.FishType );
		Debug.Log("Pounds " + fish.FishPounds );
		
		return fish;
	}
	
	public void SetIdleCam()
	{
		// Resets the bobber first, then eases the camera back to the idle pose.
		m_pBobber.Reset();
        StartCoroutine(GoIdleCam());

	}
	
	public void SetActiveCam()
	{
        StartCoroutine(GoActiveCam());
	}

    public void SetRewardCam()
    {
        // Jumps at once, without waiting on m_bBusy.
        m_pCamera.transform.position = m_kRewardPos.transform.position;
        m_pCamera.transform.rotation = m_kRewardPos.transform.rotation;
    }

	
	IEnumerator GoIdleCam()
	{
		// Waiting on m_bBusy makes camera moves queue behind session transitions and behind each
		// other.
		while ( m_bBusy )
            yield return new WaitForEndOfFrame();
		
		m_bBusy = true;
		
		
		// The loop stops only on an exact match, so the snap below is needed when the camera gets
		// within 0.02 units; otherwise Lerp would only creep closer. At 60 fps, deltaTime times 6
		// covers about 10% of the remaining gap per frame.
		while (m_pCamera.transform.position != m_kCamIdlePos.transform.position || m_pCamera.transform.rotation != m_kCamIdlePos.transform.rotation)
		{
			if ( Vector3.Distance( m_pCamera.transform.position, m_kCamIdlePos.transform.position ) < 0.02f )
			{
				m_pCamera.transform.position = m_kCamIdlePos.transform.position;
				m_pCamera.transform.rotation = m_kCamIdlePos.transform.rotation;
			}
			
			m_pCamera.transform.position = Vector3.Lerp(m_pCamera.transform.position, m_kCamIdlePos.transform.position, TimeManager.deltaTime*6f);
			m_pCamera.transform.rotation = Quaternion.Lerp(m_pCamera.transform.rotation, m_kCamIdlePos.transform.rotation, TimeManager.deltaTime*6f);
			
			yield return new WaitForEndOfFrame();
		}
		
		m_bBusy = false;
	}
	
	
	IEnumerator GoActiveCam()
	{
		while ( m_bBusy )
            yield return new WaitForEndOfFrame();
		
		m_bBusy = true;
		
		
		while (m_pCamera.transform.position != m_kCamActivePos.transform.position || m_pCamera.transform.rotation != m_kCamActivePos.transform.rotation)
		{
			if ( Vector3.Distance( m_pCamera.transform.position, m_kCamActivePos.transform.position ) < 0.02f )
			{
				m_pCamera.transform.position = m_kCamActivePos.transform.position;
				m_pCamera.transform.rotation = m_kCamActivePos.transform.rotation;
			}
			
			// Faster than the idle move: at 60 fps about 13% of the remaining gap per frame.
			m_pCamera.transform.position = Vector3.Lerp(m_pCamera.transform.position, m_kCamActivePos.transform.position, TimeManager.deltaTime*8f);
			m_pCamera.transform.rotation = Quaternion.Lerp(m_pCamera.transform.rotation, m_kCamActivePos.transform.rotation, TimeManager.deltaTime*8f);

			yield return new WaitForEndOfFrame();
		}
		
		m_bBusy = false;
	}
	
	public void RetrieveBobber()
    {
		m_pBobber.Retrieve();
    }
	
	public void AddFish(GameObject pFish)
	{
        // The fish goes onto WorldGame's layer and sits at the bobber tip's origin; its scale
        // comes from the FishData on the source prefab, not on the copy.
        CurrentFishObject = Instantiate( pFish ) as GameObject;
        KGFUtility.SetLayerRecursively(CurrentFishObject, WorldGame.Instance.gameObject.layer);
		CurrentFishObject.transform.parent = m_pBobberTip;
        CurrentFishObject.transform.localPosition = Vector3.zero;
        CurrentFishObject.transform.localScale = pFish.GetComponent<FishData>().GetFishSize();
    }
	
	public void RemoveFish()
	{
        if (CurrentFishObject == null)
            return;
        Destroy(CurrentFishObject);
	}
}
