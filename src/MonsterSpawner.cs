/*
 * Controls one battle spot in the world. It starts the battle when triggered, schedules a respawn
 * after a win, and shows or hides the battle or lone beast by the player's distance. Awake chooses
 * one of two modes: a child BattleData set up at once, or a battlePrefab plus a child
 * BeastFightLogic beast that is linked into the prefab only when a battle starts. Update,
 * throttled to a few checks a second, applies a due respawn only while the player is out of range.
 * If neither BattleData nor battlePrefab exists, the object destroys itself.
 */
using System;
using UnityEngine;

public class MonsterSpawner : MonoBehaviour {
	public enum SpawnDifficulty{easy, medium, hard, nightmare, hell}
	
	public bool lookAtPlayer = true;
	public bool relativizePositions = true;
	public SpawnDifficulty difficulty = SpawnDifficulty.medium;
	/// <summary>
	/// 60*3 is 180 seconds, used only when useConfigRespawn is false, but a value of zero or less
	/// also turns respawning off entirely.
	/// </summary>
	public float respawnDelay = 60*3;
	public bool useConfigRespawn = true;
	public float visibleDistance = 75;
	
	public GameObject battleTrigger;
	public GameObject wanderArea;
	public Cutscene cutsceneAfterReward;
	public bool lockBeast;
	public int minMinions;
	public int maxMinions;	
	
	public bool forceLeftMinion;
	public bool forceRightMinion;
	
	public bool dontHideForDist = false;

	public GameObject[] objectsToHide;
	public GameObject[] objectsToReactivate;

	public GameObject battlePrefab;
	
	protected GameManager gameManager;
	protected int currentMinionsCount;
	protected BattleData battleData;
	
	protected GameObject mainBeastOnly;
	public GameObject MainBeastOnly {
		get { return mainBeastOnly; }
	}
	
	/// <summary>
	/// -1 means no respawn is pending; OnBattleSuccess sets it and Update clears it once it has
	/// passed.
	/// </summary>
	protected float respawnTime = -1;	
	protected float nextUpdateTime = -1;

	void OnEnable() {
		// Resetting to now makes the first Update after enabling run the distance check straight
		// away.
		nextUpdateTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	void OnBattleTriggered() {
		
		if(battlePrefab != null) {
			Debug.Log("linking battle");
			

			
			battlePrefab.SetActive(true);
			// Parenting at zero local offset and identity rotation places the shared prefab
			// exactly at this spawner.
			battlePrefab.transform.parent = transform;
			battlePrefab.transform.localPosition = Vector3.zero;
			battlePrefab.transform.localRotation = Quaternion.identity;
			
			battleData = battlePrefab.GetComponent<BattleData>();
			// The lone beast found in Awake becomes the battle's main beast for this fight.
			battleData.mainBeastGO = mainBeastOnly;
			
			battleData.BroadcastMessage("OnRespawnBattle");
			battleData.InitBasedOnMonsterSpawner(maxMinions, forceLeftMinion, forceRightMinion, relativizePositions, false);
		}
		
		// Without a prefab the BattleData found in Awake is used; if there is none, nothing
		// starts.
		if(battleData == null) {
			return;
		}
		
		battleData.gameObject.SetActive(true);

		battleTrigger.SetActive(false);
		
		// Integer Random.Range excludes its maximum, so the +1 makes maxMinions reachable: min 1,
		// max 3 gives 1, 2 or 3.
		currentMinionsCount = UnityEngine.Random.Range(minMinions, maxMinions+1);
		battleData.gameObject.SendMessage("SetMinionsCount", currentMinionsCount);
		battleData.gameObject.SendMessage("SetDifficulty", difficulty);			
		gameManager.SendMessage("OnSetupNewBattle", battleData.gameObject);
		
		
		// These objects stay hidden during the fight and are shown again in OnBattleSuccess.
		for(int a=0; a<objectsToHide.Length; a++) {
			objectsToHide[a].SetActive(false);	
		}
	}
	
	void OnRespawnBattle() {
		battleTrigger.SetActive(true);
		Debug.Log("RESPAWN BATTLE");
		if(battleData != null) {
			battleData.gameObject.SetActive(true);
			if(battleData.gameObject.activeSelf) {
				battleData.gameObject.BroadcastMessage("OnRespawnBattle");
			}
		}
		else {
			// In prefab mode battleData is null after a win, so the lone beast is revived and set
			// idle instead.
			mainBeastOnly.SetActive(true);
			mainBeastOnly.SendMessage("OnRevive", true);
			mainBeastOnly.SendMessage("OnIdle");
		}
		
		KGFMapIcon mapIcon = GetComponentInChildren<KGFMapIcon>();
		if(mapIcon != null) {
			mapIcon.SetVisibility(true);
		}
	}
	
	void OnBattleSuccess() {
		KGFMapIcon mapIcon = GetComponentInChildren<KGFMapIcon>();

		// With respawnDelay at zero or below, respawnTime stays -1 and the spawner never respawns.
		if(respawnDelay > 0) {
			if(useConfigRespawn) {
				// The config value is cast to int, so fractional seconds are dropped.
				respawnTime = TimeManager.Instance.MasterSource.TotalTime + (int)BeastQuestDataLoader.Instance.GetConfigValue("Monster_Respawn_Time");
			}
			else {
				respawnTime = TimeManager.Instance.MasterSource.TotalTime + respawnDelay;	
			}
		}
		
		if(mapIcon != null) {
			mapIcon.SetVisibility(false);
		}
		
		battleData.SaveUniqueData();		
		for(int a=0; a<objectsToHide.Length; a++) {
			objectsToHide[a].SetActive(true);	
		}
		
		// In prefab mode the beast is detached and battleData dropped, so Update and
		// OnRespawnBattle fall back to lone-beast handling until the next trigger links it again.
		if(mainBeastOnly != null) {
			battleData.mainBeastGO = null;
			battleData = null;
		}
	}
	
	void Awake() {
		gameManager = GameManager.Instance;
		battleData = transform.GetComponentInChildren<BattleData>();
		if(battleData == null && battlePrefab == null) {
			Destroy(gameObject);
			return;
		}
		
		if(battlePrefab == null) {
			battleData.InitBasedOnMonsterSpawner(maxMinions, forceLeftMinion, forceRightMinion, relativizePositions, true);
		}
		else {
			// Prefab mode needs a BeastFightLogic somewhere under the spawner, or this throws.
			mainBeastOnly = transform.GetComponentInChildren<BeastFightLogic>().gameObject;
		}
	}
	
	void Update() {
		
		if(battleData == null && battlePrefab == null) {
			Destroy(gameObject);
			return;
		}
		
		if(WorldGame.Instance.Player.enabled == false) {
			return;
		}
		
		if(dontHideForDist) {
			return;
		}
		
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		if(currentTime < nextUpdateTime) {
			return;
		}
				
		// Range(0, 7) yields 0 to 6, so the next check comes 0.12 to 0.24 s later, spreading
		// spawners over different frames.
		nextUpdateTime = currentTime + 0.12f + 0.02f*UnityEngine.Random.Range(0, 7);
		
		// Comparing squared lengths avoids a square root: visibleDistance 75 compares against
		// 5625.
		float distSqr = (WorldGame.Instance.Player.transform.position - transform.position).sqrMagnitude;
		if(distSqr > visibleDistance*visibleDistance) {
			// Respawning only out of range keeps the player from seeing the battle reappear.
			if(respawnTime > 0 && currentTime > respawnTime) {
				respawnTime = -1;

				if(battleData != null) {
					battleData.gameObject.SetActive(true);
				}
				if(mainBeastOnly != null) {
					mainBeastOnly.SetActive(true);
				}
				
				OnRespawnBattle();				
			}
			// Out of range the battle or beast is always switched off, even right after a respawn
			// activated it.
			if(battleData != null) {
				battleData.gameObject.SetActive(false);
			}
			else {
				mainBeastOnly.SetActive(false);
			}
		}
		else {

			if(battleData != null) {
				battleData.gameObject.SetActive(true);
			}
			else {

				bool isWaitingRespawn = respawnDelay > 0 && respawnTime > 0;
				bool isDead = false;
				// A positive DeadTime keeps the beast shown even while a respawn is pending;
				// otherwise IsDead or a pending respawn hides it.
				if(mainBeastOnly.GetComponent<Character>().DeadTime > 0) {
					isDead = true;
				}
				
				
				bool visible = true;
				
				if(isDead) {
					visible = true;
				}
				else {
					if(mainBeastOnly.GetComponent<Character>().IsDead) {
						visible = false;
					}
					if(isWaitingRespawn) {
						visible = false;
					}
					
				}

				mainBeastOnly.SetActive(visible);
			}			
		}
	}
}
