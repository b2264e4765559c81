/*
 * A treasure chest whose rewards come from a RewardData on its parent. Update, throttled to every
 * 0.2 s of master time, uses squared distance to the controlled character to show or hide the
 * model, auras and distance effect, and to set whether the chest can be tapped. A tap that
 * raycasts onto this chest plays the open animation and starts the Open coroutine. Open sprays
 * reward effects, pushes the reward popup, notifies the quest system and saves the opened flag
 * under the chest's name. On load, an opened chest goes straight to its open state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class TreasureChest : MonoBehaviour
{
	/// <summary>
	/// Compared with squared distance: 8000 is about 89.4 units. PARTICLES_DISTANCE is 1600, or 40
	/// units.
	/// </summary>
	public static float ACTIVATE_DISTANCE = 8000.0f;
	protected static float PARTICLES_DISTANCE = 40 * 40;

	public LayerMask Mask;
	private bool m_bOpened = false;

	public GameObject distanceFxPrefab;
	public GameObject innerAuraPrefab;
	public GameObject outherAuraPrefab;

	public GameObject gfxMdl;

	private Animation m_pAnim;

	private GameObject pDisFX;
	private GameObject pFXInnerAura;
	private GameObject pFXOutherAura;
	
	private ParticleSystem m_pDistanceEffectParticles;

	public GameObject MinimapIcon;

	public Vector3 distanceEffectPosition = Vector3.zero;
	public Vector3 distanceEffectRotation = Vector3.zero;
	public float distanceEffectStartSize = 7;
	
	public Vector3 innerAuraPosition = Vector3.zero;
	public Vector3 innerAuraRotation = Vector3.zero;

	public Vector3 outherAuraPosition = Vector3.zero;
	public Vector3 outherAuraRotation = Vector3.zero;
	
	/// <summary>
	/// True only while the character is within Collectable.COLLECT_DISTANCE, as of the last
	/// throttled update.
	/// </summary>
	protected bool isTappable;

	private RewardData m_kRewardData;
	private int m_iGoldValue;
	private int m_iGemValue;
	private int m_iPotionsValue;
	
	/// <summary>
	/// Time of the last distance check, in master-source time.
	/// </summary>
	private float m_fUpdateTimer = 0.0f;

	private void Awake()
	{
		m_kRewardData = transform.parent.gameObject.GetComponent<RewardData>();
		if (m_kRewardData == null)
		{
			// Without RewardData the gold, gem and potion counts stay at 0.
			Debug.LogWarning(name + " has invalid reward data ! please fix!");
		}
		else
		{
			// Reward counts are read by item ID from the RewardData indexer.
			m_iGoldValue = m_kRewardData[Item.ItemID.Gold];
			m_iGemValue = m_kRewardData[Item.ItemID.Gem];
			m_iPotionsValue = m_kRewardData[Item.ItemID.Potion];
		}

		m_pAnim = gfxMdl.gameObject.GetComponent<Animation>();
		
		isTappable	= false;
		
		// Range(0,5) on ints gives 0 to 4, so the first check is offset by 0 to 0.4 s, spreading
		// chests across frames.
		m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + UnityEngine.Random.Range(0,5)*0.1f;

		LoadChestStatus();
	}

	
	private IEnumerator Open()
	{
		// Set before the first yield, so Update returns early from the next frame on and a second
		// open cannot start.
		m_bOpened = true;
		
		int			coinsToShow			= 0;
		Artifact.ArtifactTypes artifactType	= Artifact.ArtifactTypes.None;
		
		// The chest's chance plus a config modifier is passed to the drop. If no artifact drops,
		// the chest's gem consolation is added to the gem count.
		if (m_kRewardData.artifactChance > 0)
		{
            float configModifier = BeastQuestDataLoader.Instance.GetConfigValue("Artifact_Drop_Chance_Chest_Modifier");
			artifactType = ArtifactsManager.Instance.DropArtifactChest(m_kRewardData.artifactChance + configModifier);
			if (artifactType == Artifact.ArtifactTypes.None)
			{
				m_iGemValue += m_kRewardData.gemConsolation;
			}
		}
        Debug.Log("TREASURE ARTIFACT " + artifactType);
		
		// Coin effects scale with gold: 30 gold shows 16, 80 shows 32, and 200 shows 50.
		if (m_iGoldValue > 0)
		{
			if (m_iGoldValue <= 50)
			{
				coinsToShow = 16;
			}
			else if (m_iGoldValue <= 100)
			{
				coinsToShow = 32;
			}
			else
			{
				coinsToShow = 50;
			}
		}
		
		// Half the coin count, rounded up: 16 gives 8, 25 gives 13, and 0 gives 0.
		int showRewardTo = (coinsToShow + 1) / 2;
		
		Vector3		offset = new Vector3(0, 0.75f, 0);
		
		if (artifactType != Artifact.ArtifactTypes.None)
		{
			// A single item coin stands in for a dropped artifact.
			EffectsManager.Instance.AddItemCoinCommon(transform.position + offset, 1, 0.5f);
		}
		
		// One gem effect every 0.1 s, then potions the same way.
		for (int i = 0; i < m_iGemValue; ++i)
		{
			EffectsManager.Instance.AddGemCoin(transform.position + offset, 1, 0.5f);
			yield return new WaitForSeconds(0.1f);
		}
		
		if (m_iPotionsValue > 0)
		{
			GameAudioManager.Instance.PlaySound("Interface/potion_collect",1.0f);
		}
		for (int i = 0; i < m_iPotionsValue; ++i)
		{
			EffectsManager.Instance.AddPotionCoin(transform.position + offset, 1, 0.5f);
			yield return new WaitForSeconds(0.1f);
		}
		
		// After gems or potions, a short pause and 4 extra ticks push the popup later.
		if (m_iGemValue > 0 || m_iPotionsValue > 0)
		{
			yield return new WaitForSeconds(0.17f);
			showRewardTo += 4;
		}
		
		offset = new Vector3(0, 0.5f, 0);
		// Runs showRewardTo*2 ticks of 0.028 s, and the popup opens at the midpoint. For example,
		// 80 gold and 2 gems give showRewardTo 16+4=20, so 40 ticks with the popup at tick 20,
		// about 0.56 s in.
		for (int i = 0; i < showRewardTo * 2; ++i)
		{
			if (i == showRewardTo)
			{
				int coinValue = m_iGoldValue;
				// The coin multiplier affects only the value shown and granted through the popup,
				// not the number of coin effects.
				coinValue = GameData.ApplyCoinsMultiplier(coinValue);
				
				WorldGame.Instance.RewardPopup.PushRewardDatas(artifactType, coinValue, m_iGemValue, m_iPotionsValue, 0, UIRewardPage.RewardTypes.Treasure);	
				UIRoot.Instance.OpenPopup("RewardPage");
				QuestManager.Instance.Notify("InteractWithObject", this.gameObject.name);
			}
			
			if (m_iGoldValue > 0)
			{
				// Range(1,3) on ints gives 1 or 2 coins per tick.
				EffectsManager.Instance.AddCoin(transform.position + offset, UnityEngine.Random.Range(1, 3), 1.5f);
			}
			
			yield return new WaitForSeconds(0.028f);
		}
		
		// The distance effect and inner aura are switched off only after the reward sequence
		// finishes.
		if (pDisFX != null)
		{
			pDisFX.SetActive(false);
		}
		if (pFXInnerAura != null)
		{
			pFXInnerAura.SetActive(false);
		}

		// Saved only once Open completes.
		SaveChestStatus();
	}

	private void LoadChestStatus()
	{
		// The key is the chest's name plus "m_bOpened", so each chest's object name identifies its
		// saved state. An unsaved chest defaults to false.
		m_bOpened = Boolean.Parse(DataManager.GetGenericData(name + "m_bOpened", false));
		if (m_bOpened)
		{
			// Playing the open animation shows an already looted chest as open.
			m_pAnim.Play();
			Destroy(MinimapIcon);
		}
	}
	
	private void SaveChestStatus()
	{
		DataManager.SetGenericData(name + "m_bOpened", m_bOpened);
	}
	
	private void Update()
	{
		if (m_bOpened)
		{
			return;
		}
		if(!WorldGame.CanInteractWithWorld())
		{
			return;
		}

		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		// Distance logic runs at most every 0.2 s; the tap check below runs every frame.
		if (currentTime - m_fUpdateTimer > 0.2f)
		{
			m_fUpdateTimer = currentTime;

			// Distance is measured from whichever character the player controls.
			Transform player = WorldGame.Instance.ElennaNPC.IsControlledByPlayer() ? WorldGame.Instance.ElennaNPC.transform : WorldGame.Instance.Player.transform;
			float distanceSqr = Vector3.SqrMagnitude(player.position - transform.position);
			
			// Beyond the activate range the model is hidden, and the return also skips the tap
			// check.
			if (distanceSqr > ACTIVATE_DISTANCE)
			{
				gfxMdl.SetActive(false);
				return;
			}

			gfxMdl.SetActive(true);
			
			// The outer aura exists only within 40 units. Its reference is dropped so it is
			// fetched again on return.
			if (distanceSqr > PARTICLES_DISTANCE)
			{
				if (pFXOutherAura != null)
				{
					pFXOutherAura.SetActive(false);
					pFXOutherAura = null;
				}
			}
			else
			{
				if (pFXOutherAura == null && outherAuraPrefab != null)
				{
					pFXOutherAura = Effects.AddCachedEffect(transform.position, outherAuraPrefab, 1000000.0f, true);
					pFXOutherAura.transform.parent = transform;
					pFXOutherAura.transform.localPosition = outherAuraPosition;
					pFXOutherAura.transform.localEulerAngles = outherAuraRotation;
				}
				if (pFXOutherAura != null)
				{
					pFXOutherAura.SetActive(true);
				}
			}
			
			// Outside the collect distance the chest cannot be tapped, and its distance effect and
			// inner aura are released.
			if (distanceSqr > Collectable.COLLECT_DISTANCE * Collectable.COLLECT_DISTANCE)
			{
				isTappable = false;
				if (pDisFX != null)
				{
					// Particles are cleared before deactivating so stale particles do not show
					// when the object is reused.
					pDisFX.GetComponentInChildren<ParticleSystem>().Clear();
					pDisFX.SetActive(false);
					pDisFX = null;
				}
				if (pFXInnerAura != null)
				{
					pFXInnerAura.SetActive(false);
					pFXInnerAura = null;
				}
				return;
			}

			isTappable = true;
			if (pDisFX == null && distanceFxPrefab != null)
			{
				pDisFX = Effects.AddCachedEffect(transform.position, distanceFxPrefab, 1000000.0f, true);
				// The particle start size comes from the per-chest setting.
				pDisFX.GetComponentInChildren<ParticleSystem>().startSize = distanceEffectStartSize;
				pDisFX.transform.parent = transform;				
				pDisFX.transform.localPosition = distanceEffectPosition;
				pDisFX.transform.localEulerAngles = distanceEffectRotation;
			}
			if (pDisFX != null)
			{
				pDisFX.SetActive(true);
			}
			
			if(pFXInnerAura == null && innerAuraPrefab != null)
			{
				pFXInnerAura = Effects.AddCachedEffect(transform.position, innerAuraPrefab, 1000000.0f, true);
				pFXInnerAura.transform.parent = transform;
				pFXInnerAura.transform.localPosition = innerAuraPosition;
				pFXInnerAura.transform.localEulerAngles = innerAuraRotation;
			}
			if (pFXInnerAura != null)
			{
				pFXInnerAura.SetActive(true);
			}
		}
		
		// The tap uses isTappable from the last throttled update, and the ray reaches twice the
		// collect distance.
		if(Input.GetMouseButtonDown(0) && isTappable && !TimeManager.Instance.MasterSource.IsPaused)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Collectable.COLLECT_DISTANCE * 2, Mask))
			{
				TreasureChest chest = hit.collider.gameObject.GetComponent<TreasureChest>();
				if(chest != null && chest == this)
				{
					// The outer aura goes away at once on opening. The others go away at the end
					// of Open.
					if (pFXOutherAura != null)
					{
						pFXOutherAura.SetActive(false);
						pFXOutherAura = null;
					}
					
					m_pAnim.Play();
					Destroy(MinimapIcon);

					GameAudioManager.Instance.PlaySound("World/open_chest",false);
					GameAudioManager.Instance.PlaySound("World/treasure_big",false);
					EffectsManager.Instance.AddLightPofEffect(transform.position + Vector3.up * 0.4f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreUp, 0.011f, 0.13f, 0.0f, 0.05f);

					StartCoroutine(Open());
					
					AchievementsManager.Instance.AddStep("FindTreasures", 1);
					// The per-level counter key uses the scene name up to its first underscore, so
					// "Forest_02" counts under "ForestTreasuresCollected".
					int foundChests = int.Parse(DataManager.GetGenericData(Application.loadedLevelName.Split('_')[0] + "TreasuresCollected", 0));
					DataManager.SetGenericData(Application.loadedLevelName.Split('_')[0] + "TreasuresCollected", ++foundChests);
				}
			}
		}
	}
}
