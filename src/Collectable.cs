/*
 * Base behaviour for tappable world objects. Update grows the model back after a respawn and
 * checks quest gating once per second. Every 0.2 s it shows or hides the model, ambient particles
 * and the in-range marker, going by squared distance to the player, or to Elenna when she is
 * controlled. The collider is enabled only within collect range. A click that hits this object
 * calls Collect, which gives per-tap rewards and sends OnCollect to subclasses. After NumTaps taps
 * it notifies quests, saves the object as inactive and schedules ReactivateAfter when RespawnTime
 * is positive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collectable : MonoBehaviour
{
	#region Globals

	/// <summary>
	/// Taps needed before the object is used up; Collect finishes on the first tap when this is 0
	/// or 1.
	/// </summary>
	public int NumTaps;
	/// <summary>
	/// Here only its sign decides respawning, and the delay comes from GameplaysManager ranges;
	/// AnimatedCollectablesManager keeps opened objects for 30% of it, in seconds.
	/// </summary>
	public int RespawnTime;
	public LayerMask Mask;
	public GameObject TapEffect;

	/// <summary>
	/// Shared by all collectables and holds the time of the last accepted click, so clicks collect
	/// at most one object per 0.1 s.
	/// </summary>
	public static float ms_GlobalUpdateTimer = 0;

	/// <summary>
	/// When set, distance checks and clicks run only while QuestManager reports this quest active.
	/// </summary>
	public Quest OnlyOnQuest;

	/// <summary>
	/// Compared with squared distance: 4800 is about 69.3 units, and PARTICLE_DISTANCE's 1200 about
	/// 34.6 units.
	/// </summary>
	public static float ACTIVATE_DISTANCE = 4800.0f;
	public static float PARTICLE_DISTANCE = 1200.0f;
	/// <summary>
	/// A plain distance: squared for the range test and doubled to 12.4 for the click raycast.
	/// </summary>
	public static float COLLECT_DISTANCE = 6.2f;
	/// <summary>
	/// Units of scale-vector length per second for the regrow in Update.
	/// </summary>
	public static float RESPAWN_ANIMATION_SPEED = 1.5f;

	protected int m_iCurrentTaps = 0;
	/// <summary>
	/// Last distance-check time; Awake staggers it, and some subclasses set it to -1 to force an
	/// immediate check.
	/// </summary>
	protected float m_fUpdateTimer;
	/// <summary>
	/// Time of the last accepted tap, for the 0.15 s debounce in Collect.
	/// </summary>
	protected float m_fCollectTimer;
	protected float m_fQuestTimer;

	/// <summary>
	/// False while OnlyOnQuest is inactive; it blocks distance checks and clicks but not the
	/// respawn regrow.
	/// </summary>
	protected bool m_bUpdate = true;
	/// <summary>
	/// True from ReactivateAfter until the model is back to full scale; meanwhile Update does
	/// nothing else and the collider stays off.
	/// </summary>
	protected bool m_bRespawning = false;

	public GameObject gfxMdl;
	protected Vector3 startScale;

	public GameObject ParticleEffect;
	/// <summary>
	/// Ambient particles, requested within PARTICLE_DISTANCE and dropped beyond it, on quest
	/// deactivation or on disable.
	/// </summary>
	protected GameObject pFX;

	public GameObject distanceFxPrefab;
	/// <summary>
	/// In-range marker; a click can only collect while it exists.
	/// </summary>
	private GameObject pDisFX;

	/// <summary>
	/// Local offsets applied when each effect is created; subclasses overwrite them in Start, which
	/// runs before the first Update can create one.
	/// </summary>
	public Vector3 particlesPosition			= Vector3.zero;
	public Vector3 particlesRotation			= Vector3.zero;
	public Vector3 distanceEffectPosition		= Vector3.zero;
	public Vector3 distanceEffectRotation		= Vector3.zero;
	public float   distanceEffectStartSize		= 2.2f;

    public string CollectSound;


	#endregion Globals


	#region Unity Functions

	protected void Awake()
	{
		if (gfxMdl == null)
		{
			// Falls back to a child named model; Awake throws if neither exists.
			gfxMdl = transform.FindChild("model").gameObject;
		}

		// The scale that the respawn regrow aims for.
		startScale = gfxMdl.transform.localScale;

		// Adds a random 0 to 0.15 s, so collectables loaded together do not all run their distance
		// check on the same frame.
		m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + 0.03f * UnityEngine.Random.Range(0.0f, 5.0f) ;
		GameUtils.LoadPersistentStatus(this.gameObject);
	}

	/// <summary>
	/// Left empty so subclasses can chain to it with base.OnEnable.
	/// </summary>
	protected void OnEnable()
	{
	}

	/// <summary>
	/// Subclasses hide this with their own Start and call it through base.Start.
	/// </summary>
	protected void Start()
	{

	}

    #region Coroutines

	/// <summary>
	/// Started on GameManager, so it keeps running after Collect disables this object, and it opens
	/// the artifact screen one second after the drop.
	/// </summary>
	private IEnumerator WillOpenArtifactMenu(Artifact.ArtifactTypes eType)
	{
		yield return new WaitForSeconds(1.0f);

		WorldGame.Instance.GenericHUD.CollectedArtifact(eType);
	}

	/// <summary>
	/// Rolls one reward per call, in order: a big drop (an artifact, or a gem when none is given),
	/// then a potion, then a gem, then 1 or 2 gold before the multiplier. Afterwards it refreshes
	/// the top bar and adds experience.
	/// </summary>
	private void PrepareMoldReward(bool isAnimated = false)
	{
		GameAudioManager.Instance.PlaySound("World/money_rocks", false);

        bool isGemMold = false;

        if (GameData.HasCollector)
        {
            // Random.Range(0, n) == 1 has a 1 in n chance for n of 2 or more and never succeeds
            // for smaller n. Example: n of 50 gives 2%. Collector owners use their own n, and
            // CheckCanWinBigMold can still block the drop.
            isGemMold = (UnityEngine.Random.Range(0, GameplaysManager.Instance.itemFindingProbMC) == 1 && GameData.CheckCanWinBigMold());
        }
        else
        {
            isGemMold = (UnityEngine.Random.Range(0, GameplaysManager.Instance.itemFindingProb) == 1 && GameData.CheckCanWinBigMold());
        }

		if (isGemMold)
		{
			Artifact.ArtifactTypes eType = ArtifactsManager.Instance.DropArtifactTapping();
			Vector3 eOffset = new Vector3(0.0f, 0.33f, 0.0f);
			// When DropArtifactTapping returns None, the big drop becomes a gem.
			if (eType != Artifact.ArtifactTypes.None)
			{
				EffectsManager.Instance.AddItemCoinCommon(gameObject.transform.position + eOffset, NumTaps);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.012f, 0.11f, 0.0f, 0.0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				GameManager.Instance.StartCoroutine(WillOpenArtifactMenu(eType));
			}
			else
			{
				EffectsManager.Instance.AddGemCoin(gameObject.transform.position + eOffset, NumTaps);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.010f, 0.11f, 0.0f, 0.0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				AchievementsManager.Instance.AddStep("TapTapGem", 1);
				GameData.AddGems(1);
			}
		}
		else
		{
			// The same 1-in-n test, with a configured n; despite its name the variable holds a
			// count.
			int isPotionMold = (int)BeastQuestDataLoader.Instance.GetConfigValue("Potion_Finding_Probability_Tapping");
			bool bPotion = (UnityEngine.Random.Range(0, isPotionMold) == 1 && GameData.CheckCanWinBigMold());

			if (bPotion)
			{
				Vector3 eOffset = new Vector3(0.0f, 0.32f, 0.0f);
				EffectsManager.Instance.AddPotionCoin(gameObject.transform.position + eOffset, NumTaps);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.010f, 0.11f, 0.0f, 0.0f);
				GameAudioManager.Instance.PlaySound("Interface/potion_collect", 0.75f);
				GameData.AddPotions(1);
			}
			else
			{
                int isGemMold2 = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
                int R1 = UnityEngine.Random.Range(0, isGemMold2);
                bool bGem = (R1 == 1 && GameData.CheckCanWinBigMold());


				if (bGem)
				{
					Vector3 eOffset = new Vector3(0.0f, 0.32f, 0.0f);
					EffectsManager.Instance.AddGemCoin(gameObject.transform.position + eOffset, NumTaps);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.010f, 0.11f, 0.0f, 0.0f);
					GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
					AchievementsManager.Instance.AddStep("TapTapGem", 1);
					GameData.AddGems(1);
				}
				else
				{
					// Integer Range excludes the max: 1 or 2 gold before the coin multiplier.
					int iGold = UnityEngine.Random.Range(1, 3);
                    iGold = GameData.ApplyCoinsMultiplier(iGold);

                    EffectsManager.Instance.AddCoin(gameObject.transform.position, NumTaps, 0.3f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.001f, 0.10f, 0.0f, 0.0f);
					GameData.AddGold(iGold);
                    AchievementsManager.Instance.AddStep("TapTap", iGold);
					QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.GoldByTappingEnv);
				}
			}
		}

		WorldGame.Instance.HUD.TopStatusBar.RefreshData();

		int iMoldXP = 0;

		// Animated collectables give 2 or 3 base exp per reward, molds 1 or 2.
		if (isAnimated)
		{
			iMoldXP = GameData.CalculateExp(UnityEngine.Random.Range(2, 4));
		}
		else
		{
			iMoldXP = GameData.CalculateExp(UnityEngine.Random.Range(1, 3));
		}

		GameData.AddExp(iMoldXP);
	}

	/// <summary>
	/// Runs on WorldGame, so the delayed reward still arrives after this object is disabled.
	/// </summary>
	private IEnumerator PrepareTapRewardDelayed(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		PrepareMoldReward(true);
	}

    #endregion

    /// <summary>
    /// Per-tap work (effect, OnCollect, mold or animated rewards) runs before the tap count, so it
    /// happens on every tap. The finishing steps run only when the count reaches NumTaps. Example:
    /// with NumTaps 3, taps one and two just give rewards, and the third also collects.
    /// </summary>
    public void Collect()
	{
		// Check interval - If less, don't tap tap, because sometimes the player skips parts
		if ((TimeManager.Instance.MasterSource.TotalTime - m_fCollectTimer) < 0.15f)
		{
			// Since m_fCollectTimer starts at 0, taps in the first 0.15 s of game time are ignored
			// too.
			return;
		}

		if (TapEffect != null)
		{
			Effects.AddCachedEffect(transform.position, TapEffect, 1.0f);
		}
		else
		{
			EffectsManager.Instance.AddCollectEffect(gameObject.transform.position);
		}

        TutorialsManager.Instance.NotifyTutorial("Collectables_Tutorial", "PickedTutorialCollectable");

		m_fCollectTimer = TimeManager.Instance.MasterSource.TotalTime;

		Item currentItem = GetComponent<Item>();
		// Subclasses heal or add experience here; objects without a receiver are accepted.
		gameObject.SendMessage("OnCollect", SendMessageOptions.DontRequireReceiver);

		if (currentItem.ID == Item.ItemID.Mold)
		{
			PrepareMoldReward();
		}
		else if (currentItem.ID == Item.ItemID.AnimatedCollectable)
		{
			// The animated instance opens on this spot. One reward always follows after 0.1 s, and
			// a second after 0.26 s with a 1 in 3 chance, since Range(0,3) yields 0, 1 or 2.
			AnimatedCollectablesManager.Instance.OnCollectableCollect(currentItem);
			WorldGame.Instance.StartCoroutine(PrepareTapRewardDelayed(0.1f));
			if (UnityEngine.Random.Range(0,3) == 0)
			{
				WorldGame.Instance.StartCoroutine(PrepareTapRewardDelayed(0.26f));
			}
		}

		if (++m_iCurrentTaps < NumTaps)
		{
			return;
		}

		// Molds and animated collectables already got their rewards per tap. So only other items
		// play the collect sounds, show their name and count toward CollectStuff.
		if ((currentItem.ID != Item.ItemID.Mold) && (currentItem.ID != Item.ItemID.AnimatedCollectable))
		{
			float fGoldDelay = -1.0f;
            // With a custom sound, the generic sound is delayed 0.15 s so the two do not start
            // together.
            if (!string.IsNullOrEmpty(CollectSound))
            {
                GameAudioManager.Instance.PlaySound(CollectSound, false);
                fGoldDelay = 0.15f;
            }

			if (fGoldDelay > 0.0f)
			{
				GameAudioManager.Instance.PlaySoundDelayed("generic_collect", 0.7f, fGoldDelay);
			}
			else
			{
				GameAudioManager.Instance.PlaySound("generic_collect", 0.7f);
			}

			EffectsManager.Instance.AddCollectText(gameObject.transform.position, currentItem.ItemName);
			AchievementsManager.Instance.AddStep("CollectStuff", 1);
		}

		//If mold, skip it because it is handled differently in the QuestStep
		if (currentItem.ID != Item.ItemID.Mold)
		{
			QuestManager.Instance.Notify("CollectItem", currentItem.ID);
		}

		// Deactivating first means the saved status records the object as collected; OnDisable
		// runs now as well, removing map icons and effects.
		gameObject.SetActive(false);
		GameUtils.SavePersistentStatus(this.gameObject);

		MasterCartographerIcon.RefreshMasterCartographerIcons();

		if (this.RespawnTime > 0)
		{
			int iMin, iMax;

			// HERBS
			if ((currentItem.ID == Item.ItemID.ArcticHerb) ||
				(currentItem.ID == Item.ItemID.BlueMushroom) ||
				(currentItem.ID == Item.ItemID.Coconut) ||
                currentItem.ID == Item.ItemID.TropicalPlant)
				{
					iMin = GameplaysManager.Instance.RespawnTime_Min_Healing_Items;
					iMax = GameplaysManager.Instance.RespawnTime_Max_Healing_Items;
				}
			else
				{
					iMin = GameplaysManager.Instance.RespawnTime_Min_Tapping_Items;
					iMax = GameplaysManager.Instance.RespawnTime_Max_Tapping_Items;
				}

			// Integer Range excludes iMax, so the delay is iMin to iMax-1 seconds. It runs on
			// WorldGame because this object is now inactive and cannot run coroutines.
			WorldGame.Instance.StartCoroutine(ReactivateAfter(UnityEngine.Random.Range(iMin, iMax)));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the parent's map icon and cartographer icon only when both exist. It also releases
	/// both effects, so Update requests new ones once the object is back in range.
	/// </summary>
	private void OnDisable()
	{
		KGFMapIcon icon = GetComponentInParent<KGFMapIcon>();
		MasterCartographerIcon mCartographerIcon = GetComponentInParent<MasterCartographerIcon>();
		if (icon != null && mCartographerIcon != null)
		{
			DestroyImmediate(icon);
			DestroyImmediate(mCartographerIcon);
		}

		if (pFX != null)
		{
			pFX.SetActive(false);
			pFX = null;
		}

		if (pDisFX != null)
		{
			pDisFX.SetActive(false);
			pDisFX = null;
		}
	}

	void Update()
	{
		// Animation & return - do nothing
		if (m_bRespawning)
		{
			// MoveTowards stops exactly at startScale, so the x test below ends the regrow.
			gfxMdl.transform.localScale = Vector3.MoveTowards(gfxMdl.transform.localScale, startScale, RESPAWN_ANIMATION_SPEED * Time.deltaTime);

			// Only x is tested; the collider comes back once the model reaches full size.
			if (!(gfxMdl.transform.localScale.x < startScale.x))
			{
				m_bRespawning = false;
				this.collider.enabled = true;
			}

			return;
		}

		// If can't interact - do nothing
		if (WorldGame.CanInteractWithWorld() == false)
		{
			return;
		}

		float fTime = TimeManager.Instance.MasterSource.TotalTime;

		// Update
		if (((fTime - m_fQuestTimer) > 1.0f) && (OnlyOnQuest != null))
		{
			m_fQuestTimer = fTime;
			// When this is false, only the ambient particles are dropped; the model and marker
			// keep their last state.
			m_bUpdate = QuestManager.Instance.IsActive(OnlyOnQuest);

			if ((m_bUpdate == false) && pFX != null)
			{
				pFX.SetActive(false);
				pFX = null;
			}
		}

		// Disable by distance
		if (m_bUpdate && (fTime - m_fUpdateTimer) > 0.2f)
		{
			m_fUpdateTimer = fTime;

			Transform currentPlayer = WorldGame.Instance.Player.transform;

			// While the player controls Elenna, distances are measured from her.
			if ((WorldGame.Instance.ElennaNPC != null) && WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
			{
				currentPlayer = WorldGame.Instance.ElennaNPC.transform;
			}

			// Squared distance, to match the squared thresholds.
			float fDistance = Vector3.SqrMagnitude(currentPlayer.position - transform.position);
			if (fDistance > ACTIVATE_DISTANCE)
			{
				// Returning here also skips the click check below.
				gfxMdl.SetActive(false);
				return;
			}
			else
			{
				gfxMdl.SetActive(true);
			}

			// Particles
			if (fDistance > PARTICLE_DISTANCE)
			{
				if (pFX != null)
				{
					pFX.SetActive(false);
					pFX = null;
				}
			}
			else
			{
				if (pFX == null)
				{
					pFX = Effects.AddCachedEffect(transform.position, ParticleEffect, 1000 * 1000, true);
					// Parenting makes the local offsets apply and keeps the effect on this object.
					pFX.transform.parent			= transform;
					pFX.transform.localPosition		= particlesPosition;
					pFX.transform.localEulerAngles	= particlesRotation;
				}

				pFX.SetActive(true);
			}

			// Particles2
			if (fDistance > (COLLECT_DISTANCE * COLLECT_DISTANCE))
			{
				if (pDisFX != null)
				{
					pDisFX.GetComponentInChildren<ParticleSystem>().Clear();
					pDisFX.SetActive(false);
					pDisFX = null;
				}
				
				// Click activation disabled by distance
				if (this.collider.enabled != false)
				{
					this.collider.enabled = false;
				}

				return;
			}
			else
			{
				if (pDisFX == null)
				{
					pDisFX = Effects.AddCachedEffect(transform.position, distanceFxPrefab, 1000 * 1000, true);
					pDisFX.GetComponentInChildren<ParticleSystem>().startSize		= distanceEffectStartSize;
					pDisFX.transform.parent			= transform;
					pDisFX.transform.localPosition	= distanceEffectPosition;
					pDisFX.transform.localEulerAngles = distanceEffectRotation;
				}
			}

			// Click activation - reactivate
			if (pDisFX != null)
			{
				pDisFX.SetActive(true);
				// In range: the marker is shown and the collider enabled, which the raycast below
				// needs.
				this.collider.enabled = true;
			}
		}

		// Update touch for clickable
		if ((fTime - ms_GlobalUpdateTimer) > 0.1f ||
			ms_GlobalUpdateTimer > fTime)
		{
			if ((m_bUpdate == true) && (m_bRespawning == false) && (Input.GetMouseButtonDown(0)) && (pDisFX != null) && (TimeManager.Instance.MasterSource.IsPaused == false))
			{
				Ray TouchRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit Info;

				// Every collectable in range casts this ray for the same click. The identity test
				// lets only the hit object collect, and it then stamps the shared timer so the
				// others skip this click.
				if (Physics.Raycast(TouchRay, out Info, ((COLLECT_DISTANCE * 2)), Mask))
				{
					Collectable currentCollectable = Info.collider.gameObject.GetComponent<Collectable>();

					if ((currentCollectable != null) && (currentCollectable == this))
					{
						currentCollectable.Collect();
						ms_GlobalUpdateTimer = fTime;
					}
				}
			}
		}
	}

	#endregion

	#region Coroutines

	/// <summary>
	/// Prepares the respawn before reactivating: taps are cleared, the collider is off and the
	/// model sits at zero scale, so Update's regrow branch runs first.
	/// </summary>
	private IEnumerator ReactivateAfter(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		m_iCurrentTaps = 0;
		m_bRespawning = true;
		collider.enabled = false;
		gfxMdl.transform.localScale = Vector3.zero;
		if (this.gameObject != null)
		{
			this.gameObject.SetActive(true);
		}
		else
		{
			Debug.Log("Collectable reactivate empty go" + this.transform.name);
		}
	}

	#endregion

    #region Public Functions

    /// <summary>
    /// Restores full size and a fresh tap count of 2 or 3 at once, with no regrow animation.
    /// </summary>
    public void Reset()
    {
        collider.enabled = false;
        gfxMdl.transform.localScale = startScale;
        collider.enabled = true;
        m_iCurrentTaps = 0;
        NumTaps = UnityEngine.Random.Range(2, 4);
    }

    #endregion
}
