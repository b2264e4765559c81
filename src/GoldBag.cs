/*
 * Handles taps on a world treasure bag. Each tap rolls a chain of odds: artifact or gem first,
 * then potion, then gem, and gold otherwise. It plays effects and sounds and grants the reward
 * through game data. After Value taps the object deactivates, and when RespawnTime is positive a
 * coroutine on WorldGame brings it back after a random delay. Every 0.2 seconds Update compares
 * the player's squared distance against thresholds to show or hide the model, the sparkle
 * particles, and the glow effect with the collider. OnDisable releases both cached effects so they
 * are created again on the next approach.
 */
using UnityEngine;
using System.Collections;

public class GoldBag : MonoBehaviour
{
	public int RespawnTime;

	public int Value;

	public GameObject GoldBagModel;

	int m_iNumTaps = 0;

	float m_fUpdateTimer;

	bool m_bRespawning;

	public GameObject ParticleEffect;
	GameObject pFX;

	public GameObject distanceFxPrefab;
	GameObject pDisFX;

	Vector3 m_kStartScale = Vector3.one;

	protected float PARTICLE_DISTANCE = 1000f;
	protected float ACTIVATE_DISTANCE = 4800f;

	protected Vector3 particlesPosition = Vector3.zero;
	protected Vector3 particlesRotation = Vector3.zero;

	protected Vector3 distanceEffectPosition = Vector3.zero;
	protected Vector3 distanceEffectRotation = Vector3.zero;
	protected float distanceEffectStartSize = 3f;

	protected float reactivateBagTime = -1f;
	
	/// <summary>
	/// Shared by all bags and filled once, by the first Start that runs.
	/// </summary>
	private static GoldBag[] m_aGoldBags = null;

	void Start()
	{
		if( m_aGoldBags == null )
		{
			m_aGoldBags = FindObjectsOfType<GoldBag>();
		}

		m_kStartScale = GoldBagModel.transform.localScale;
		// The target method is found by its name, so renaming OnTapGoldBag means changing this
		// string too.
		GetComponent<OnTapSignal>().OnTap.AddTarget(gameObject, "OnTapGoldBag");

		particlesPosition = new Vector3(-0.025f, 0.16931f, 0.0f);
		particlesRotation = new Vector3(-90f, 0f, 0f);

		distanceEffectPosition = new Vector3(0f, 0f, 0f);
	}

	void OnTapGoldBag()
	{
		if (m_bRespawning == true)
			return;

		GameObject goldbagMold = null;
		
		// If an animated mold is registered for this item ID, it plays in place of the static
		// model. The real model is hidden, and Update shows it again once reactivateBagTime
		// passes, 0.15 s later.
		WorldGame.Instance.AnimatedMolds.TryGetValue(GetComponent<Item>().ID, out goldbagMold);

		if (goldbagMold != null){
			// Deactivating and then activating runs its disable and enable handling again on every
			// tap.
			goldbagMold.SetActive(false); 
			goldbagMold.SetActive(true);
			goldbagMold.transform.position = GoldBagModel.transform.position;
			goldbagMold.transform.rotation = GoldBagModel.transform.rotation;
			goldbagMold.transform.localScale = GoldBagModel.transform.localScale;
			GoldBagModel.SetActive(false);
			reactivateBagTime = TimeManager.Instance.MasterSource.TotalTime + 0.15f;
		}
		
		// Integer Random.Range(0, n) returns 0 to n-1, so this roll hits about once in n taps, and
		// CheckCanWinBigMold can still veto it. Collector owners use itemFindingProb and others
		// use itemFindingProbMC.
		bool found = false;
		if (GameData.HasCollector) // Collector tap rate
			found = (Random.Range(0, GameplaysManager.Instance.itemFindingProb) == 1) && GameData.CheckCanWinBigMold();
		else
			found = (Random.Range(0, GameplaysManager.Instance.itemFindingProbMC) == 1) && GameData.CheckCanWinBigMold();

		if (found)
		{
            Artifact.ArtifactTypes type = ArtifactsManager.Instance.DropArtifactTapping(); // That way we'll not only give an artifact to people with stacked artifacts

            Vector3 goldbagGemParticle = new Vector3(0f, 0.33f, 0f);
			// When no artifact drops (None), the find is paid out as one gem instead of the artifact menu.
			if (type != Artifact.ArtifactTypes.None)
            {
                EffectsManager.Instance.AddItemCoinCommon(gameObject.transform.position + goldbagGemParticle, 1, 0.5f);
                EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.012f, 0.11f, 0, 0);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				// Started on GameManager rather than this bag, so the delayed HUD call still runs
				// if this tap deactivates the bag.
				GameManager.Instance.StartCoroutine(WillOpenArtifactMenu(type));
			} else {
				EffectsManager.Instance.AddGemCoin(gameObject.transform.position + goldbagGemParticle, 1, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.01f, 0.11f, 0, 0);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				AchievementsManager.Instance.AddStep("TapTapGem",1);
				GameData.AddGems(1, true);
			}
		}
		else
		{
			// The config value is cast to int; for example, 20 gives 1-in-20 potion odds through
			// the == 0 test.
			int _goldbagPotionTapProb = (int) BeastQuestDataLoader.Instance.GetConfigValue("Potion_Finding_Probability_Tapping");
			found = (Random.Range(0, _goldbagPotionTapProb) == 0) && GameData.CheckCanWinBigMold();
			if (found)
			{
				Vector3 goldbagPotionParticle = new Vector3(0f, 0.32f, 0f);
				EffectsManager.Instance.AddPotionCoin(gameObject.transform.position+goldbagPotionParticle, 1, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.01f, 0.11f, 0, 0);
				GameAudioManager.Instance.PlaySound("Interface/potion_collect", 0.75f);
				GameData.AddPotions(1);
			}
			else
			{
				int _goldbagGemTapProb = (int) BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
				found = (Random.Range(0, _goldbagGemTapProb) == 0) && GameData.CheckCanWinBigMold();
				if (found)
				{
					Vector3 goldbagGemParticle = new Vector3(0f, 0.32f, 0f);
					EffectsManager.Instance.AddGemCoin(gameObject.transform.position+goldbagGemParticle, 1, 0.5f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.01f, 0.11f, 0, 0);
					GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
					AchievementsManager.Instance.AddStep("TapTapGem",1);
					GameData.AddGems(1, true);
				}
				else
				{
					// Integer Random.Range excludes its maximum, so base gold is 1 or 2 before the
					// multiplier.
					int gold = Random.Range(1, 3);
					gold = GameData.ApplyCoinsMultiplier(gold);
					EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.001f, 0.1f, 0, 0);
					GameData.AddGold(gold, true, true);
					AchievementsManager.Instance.AddStep("GoldBag", gold);
					QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.GoldByTappingEnv, false); 	
				}
			}
		}

		// Pre-increment counts this tap, so with Value 3 the third tap empties the bag. A Value of
		// 0 or less empties it on the first tap.
		if (++m_iNumTaps >= Value)
		{
			// The mold is not a child of this bag, so deactivating the bag would not hide it.
			if (goldbagMold != null) goldbagMold.SetActive(false);
			

		   	if (RespawnTime > 0)
			{
				int min = GameplaysManager.Instance.RespawnTime_Min_Tapping_Items;
				int max = GameplaysManager.Instance.RespawnTime_Max_Tapping_Items;
				
				// Runs on WorldGame because the next line deactivates this object, which would
				// stop a coroutine started on it. The delay is a whole number of seconds from min
				// up to max-1.
				WorldGame.Instance.StartCoroutine(ReactivateAfter(Random.Range(min, max)));
			}
			gameObject.SetActive(false);
		}
		
 	   	// The puff and sound play on every tap, including the one that empties the bag.
 	   	EffectsManager.Instance.AddPuff(this.transform.position);
 	   	GameAudioManager.Instance.PlaySound("World/money_rocks", false);
	}

    private IEnumerator WillOpenArtifactMenu(Artifact.ArtifactTypes type)
    {
        yield return new WaitForSeconds(1.0f);
        WorldGame.Instance.GenericHUD.CollectedArtifact(type);
    }

	void OnDisable()
	{
		if( pFX != null)
		{
			pFX.SetActive(false);
			pFX = null;
		}

		if(pDisFX != null)
		{
			pDisFX.SetActive(false);
			pDisFX = null;
		}	

		// Cancels any model restore a tap has scheduled.
		reactivateBagTime = -1f;
	}

    private void Update()
    {
		// While respawning, the scale moves toward the start scale at 1.5 units per second.
		// Respawning ends once x reaches it, and distance checks are skipped until then.
		if (m_bRespawning == true && GoldBagModel.activeSelf == true)
		{
			GoldBagModel.transform.localScale = Vector3.MoveTowards(GoldBagModel.transform.localScale, m_kStartScale, 1.5f * Time.deltaTime);
			if (GoldBagModel.transform.localScale.x >= m_kStartScale.x)
			{
				m_bRespawning = false;
			}
		}
		else
		{
			
			float currentTime = TimeManager.time;
			
			// -1 marks that nothing is pending, and the > 0 test keeps that marker from firing.
			if ((currentTime > reactivateBagTime) && (reactivateBagTime > 0f)){
				reactivateBagTime = -1f;
				GoldBagModel.SetActive(true);
			}
			
			// Distance checks are limited to once every 0.2 s of TimeManager time.
			if (currentTime - m_fUpdateTimer > 0.2f)
			{
				m_fUpdateTimer = currentTime;
				// Squared distance skips a square root, so the thresholds are squared values;
				// PARTICLE_DISTANCE 1000 matches a distance of about 31.6.
				float distSqr = (WorldGame.Instance.Player.transform.position - transform.position).sqrMagnitude;
				
				// Close
				if( distSqr > ACTIVATE_DISTANCE)
				{
					// Beyond ACTIVATE_DISTANCE only the model hides, and the effects and collider
					// stay as they were.
					GoldBagModel.SetActive(false);
					return;
				}

				GoldBagModel.SetActive(true);
				
				
				// Particle FX
				if( distSqr > PARTICLE_DISTANCE)
				{
					if( pFX != null)
					{
						pFX.SetActive(false);
						pFX = null;
					}
				}
				else
				{
					
					if( pFX == null)
					{
						// Parented to the bag so it follows it, then placed with the local offsets
						// set in Start.
						pFX = Effects.AddCachedEffect(transform.position, ParticleEffect, 1000000f, true);
						pFX.transform.parent = transform;
						pFX.transform.localPosition = particlesPosition;
						pFX.transform.localEulerAngles = particlesRotation;
					}
					if( pFX != null)
					{
						pFX.SetActive(true);
					}	
				}
				
				// Distance FX
				if( distSqr > Collectable.COLLECT_DISTANCE*Collectable.COLLECT_DISTANCE)
				{
					if( pDisFX != null)
					{
						// Clears live particles before the effect is hidden and released.
						pDisFX.GetComponentInChildren<ParticleSystem>().Clear();
						pDisFX.SetActive(false);
						pDisFX = null;
						
					}	
					// The collider is on only within COLLECT_DISTANCE, so taps register only when
					// the player is that close.
					collider.enabled = false;
				}
				else
				{
					if( pDisFX == null )
					{
						pDisFX = Effects.AddCachedEffect(transform.position, distanceFxPrefab, 1000000f, true);
						pDisFX.GetComponentInChildren<ParticleSystem>().startSize = distanceEffectStartSize;
						pDisFX.transform.parent = transform;
						pDisFX.transform.localPosition = distanceEffectPosition;
						pDisFX.transform.localEulerAngles = distanceEffectRotation;
					}
					if( pDisFX != null )
					{
						pDisFX.SetActive(true);
						collider.enabled = true;
					}
				}
			}
		}
    }

	IEnumerator ReactivateAfter(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		m_iNumTaps = 0;

		m_bRespawning = true;

		// The collider stays off until Update finds the player within collect range again.
		collider.enabled = false;
		gameObject.SetActive(true);
		GoldBagModel.SetActive(true);
		GoldBagModel.transform.localScale = Vector3.zero;
	}
}
