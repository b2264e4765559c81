/*
 * Registry of every artifact keyed by type, plus the logic that decides which artifact piece a
 * fight, chest or tap awards. Initialize must run first: it publishes Instance, builds each
 * artifact with its behaviour, and in the Epos scene uses a coroutine to wait for the world and
 * its database before switching artifacts on. LoadArtifacts fills each artifact from XML and saved
 * player data. EnableArtifact, DisableArtifact and RefreshArtifacts set the equipped flags,
 * keeping one equipped artifact per category. Drop chances are percentages rolled against 0 to
 * 100, and the drop counter and the enabled flag persist through DataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtifactsManager : MonoBehaviour {
	
	public static ArtifactsManager Instance;
	public float RestorationTime;
	
	/// <summary>
	/// Holds only artifacts not marked Disabled in the loader's data; every lookup below goes
	/// through it.
	/// </summary>
	private Dictionary<Artifact.ArtifactTypes, Artifact> m_kArtifacts = new Dictionary<Artifact.ArtifactTypes, Artifact> ();
	/// <summary>
	/// Per-category caches, built on first request by GetArtifactsByCategory and handed to callers
	/// directly, so callers share them.
	/// </summary>
	private List<Artifact> m_kAmulets = new List<Artifact> ();
	private List<Artifact> m_kRunes = new List<Artifact> ();
	private List<Artifact> m_kEmblems = new List<Artifact> ();

	/// <summary>
	/// Game time of the last combat drop; -1 means no drop yet, which skips the burst protection.
	/// </summary>
	private float lastDropTime = -1f;

	/// <summary>
	/// Master collector bonus fraction, read from config the first time it is needed and then kept
	/// while it is positive.
	/// </summary>
	private float masterCollectorPerc = 0f;
	
	public static bool ForceEnable = true;
	
	public void Initialize(){

		bool x = bool.Parse(DataManager.GetGenericData ("ArtifactsEnabled", false));
		
		Instance = this;
		
		CreateArtifacts ();
		
		// Enabling waits on a coroutine until both the world and its database exist.
		if(Application.loadedLevelName == "Epos") { TryEnableArtifacts(); }
	}
	
	private void TryEnableArtifacts() {
		// Runs on GameManager's instance, so the coroutine's lifetime follows that object rather
		// than this one.
		GameManager.Instance.StartCoroutine (TryEnableArtifactsTask ());
	}
	
	private IEnumerator TryEnableArtifactsTask() {
		// Polls once per frame; if either object never appears, the coroutine keeps waiting and
		// artifacts are never enabled.
		while(WorldGame.Instance == null) {
			yield return new WaitForEndOfFrame();
		}
		
		while( WorldGame.Instance.BeastQuestDB == null ) {
			yield return new WaitForEndOfFrame();
		}
		
		EnableArtifacts ();
	}
	
	/// <summary>
	/// Registration order sets each artifact's ArtifactIndex, which is the sort order of the
	/// category lists.
	/// </summary>
	private void CreateArtifacts ()
	{
		AddArtifact (Artifact.ArtifactTypes.AmuletOfWisdom, Artifact.ArtifactCategories.Amulet, new AmuletOfWisdom ());
		AddArtifact (Artifact.ArtifactTypes.AmuletOfLife, Artifact.ArtifactCategories.Amulet, new AmuletOfLife ());
		AddArtifact (Artifact.ArtifactTypes.AmuletOfGold, Artifact.ArtifactCategories.Amulet, new AmuletOfGold ());
		AddArtifact (Artifact.ArtifactTypes.AmuletOfRestoration, Artifact.ArtifactCategories.Amulet, new AmuletOfRestoration ());
		AddArtifact (Artifact.ArtifactTypes.AmuletOfTheHealer, Artifact.ArtifactCategories.Amulet, new AmuletOfTheHealer ());
		AddArtifact (Artifact.ArtifactTypes.AmuletOfTheExplorer, Artifact.ArtifactCategories.Amulet, new AmuletOfTheExplorer ());
		AddArtifact (Artifact.ArtifactTypes.AmuletOfIron, Artifact.ArtifactCategories.Amulet, new AmuletOfIron ());
		
		AddArtifact (Artifact.ArtifactTypes.RuneOfFire, Artifact.ArtifactCategories.Rune, new RuneOfFire ());
		AddArtifact (Artifact.ArtifactTypes.RuneOfIce, Artifact.ArtifactCategories.Rune, new RuneOfIce ());
		AddArtifact (Artifact.ArtifactTypes.RuneOfLeech, Artifact.ArtifactCategories.Rune, new RuneOfLeech ());
		AddArtifact (Artifact.ArtifactTypes.RuneOfTheFighter, Artifact.ArtifactCategories.Rune, new RuneOfTheFighter ());
		AddArtifact (Artifact.ArtifactTypes.RuneOfTheFencer, Artifact.ArtifactCategories.Rune, new RuneOfTheFencer ());
		
		AddArtifact (Artifact.ArtifactTypes.EmblemOfTheWall, Artifact.ArtifactCategories.Emblem, new EmblemOfTheWall ());
		AddArtifact (Artifact.ArtifactTypes.EmblemOfTheWolf, Artifact.ArtifactCategories.Emblem, new EmblemOfTheWolf ());
		AddArtifact (Artifact.ArtifactTypes.EmblemOfHealing, Artifact.ArtifactCategories.Emblem, new EmblemOfHealing ());
		AddArtifact (Artifact.ArtifactTypes.EmblemOfSepron, Artifact.ArtifactCategories.Emblem, new EmblemOfSepron ());
		AddArtifact (Artifact.ArtifactTypes.EmblemOfNanook, Artifact.ArtifactCategories.Emblem, new EmblemOfNanook ());
		AddArtifact (Artifact.ArtifactTypes.EmblemOfTheOak, Artifact.ArtifactCategories.Emblem, new EmblemOfTheOak ());
		AddArtifact (Artifact.ArtifactTypes.EmblemOfTheCastle, Artifact.ArtifactCategories.Emblem, new EmblemOfTheCastle ());
	}
	
	private void AddArtifact (Artifact.ArtifactTypes eType, Artifact.ArtifactCategories eCategory, ArtifactBehaviour kBehaviour)
	{
		Artifact kArtifact = new Artifact (eType, eCategory);
		// The index is 1-based and taken from the stored count, so a skipped Disabled artifact
		// uses up no index: if the second entry is disabled, the third gets index 2.
		kArtifact.ArtifactIndex = (m_kArtifacts.Count + 1);
		kArtifact.ArtifactBehave = kBehaviour;
		kArtifact.ArtifactBehave.SetArtifact (kArtifact);
		
		// The artifact and its behaviour are linked before this check, but disabled ones are never
		// stored, so GetArtifact returns null for them.
		if(BeastQuestDataLoader.Instance.ArtifactsDictionary[eType].Disabled) return;
		
		// Keyed by the type in the artifact's Data; Dictionary.Add throws on a duplicate type.
		m_kArtifacts.Add (kArtifact.Data.ArtifactType, kArtifact);
	}
	
	/// <summary>
	/// Read from saved generic data with false as the default, so artifacts stay off until
	/// EnableArtifacts stores true.
	/// </summary>
	public bool ArtifactsEnabled() {
		return bool.Parse(DataManager.GetGenericData ("ArtifactsEnabled", false));
	}
	
	public void DisableArtifacts() {
		DataManager.SetGenericData ("ArtifactsEnabled", false);
	}
	public void EnableArtifacts() {
		DataManager.SetGenericData ("ArtifactsEnabled", true);
	}
	
	public Artifact GetArtifact (Artifact.ArtifactTypes eType)
	{
		Artifact kArtifact = null;
		this.m_kArtifacts.TryGetValue (eType, out kArtifact);
		
		if (kArtifact == null) {
			Debug.LogWarning ("Artifact " + eType + " not found!");
		}
		
		return kArtifact;
	}
	
	/// <summary>
	/// Sorts by ArtifactIndex in ascending order through an array copy, then refills the same list
	/// so cached references to it stay valid.
	/// </summary>
	private void OrderArtifacts (ref List<Artifact> aList)
	{
		Artifact[] kArray = aList.ToArray ();
		
		//sort artifacts
		Array.Sort<Artifact> (kArray, delegate(Artifact kFirst, Artifact kSecond) {
			return kFirst.ArtifactIndex.CompareTo (kSecond.ArtifactIndex);
		});
		
		aList.Clear ();
		for (int i = 0; i < kArray.Length; ++i) {
			aList.Add (kArray[i]);
		}
	}
	
	public List<Artifact> GetArtifactsByCategory (Artifact.ArtifactCategories eCategory)
	{
		// Each branch returns the cached list if it is non-empty; otherwise it collects the
		// matching artifacts and sorts them. A category with no stored artifacts stays empty and
		// is rescanned on each call. Other categories return null.
		switch (eCategory) {
		
		case (Artifact.ArtifactCategories.Amulet):
				if (this.m_kAmulets.Count > 0) {
					return this.m_kAmulets;
				}
		
				foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts) {
					Artifact kArtifact = kPair.Value;
					if (kArtifact.ArtifactCategory != eCategory) {
						continue;
					}
			
					this.m_kAmulets.Add (kArtifact);
				}
		
				OrderArtifacts (ref this.m_kAmulets);
				return this.m_kAmulets;
		
			case (Artifact.ArtifactCategories.Rune):
				if (this.m_kRunes.Count > 0) {
					return this.m_kRunes;
				}
		
				foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts) {
					Artifact kArtifact = kPair.Value;
					if (kArtifact.ArtifactCategory != eCategory) {
						continue;
					}
			
					this.m_kRunes.Add (kArtifact);
				}
		
				OrderArtifacts (ref this.m_kRunes);
				return this.m_kRunes;
		
			case (Artifact.ArtifactCategories.Emblem):
				if (this.m_kEmblems.Count > 0) {
					return this.m_kEmblems;
				}
		
				foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts) {
					Artifact kArtifact = kPair.Value;
					if (kArtifact.ArtifactCategory != eCategory) {
						continue;
					}
			
					this.m_kEmblems.Add (kArtifact);
				}
		
				OrderArtifacts (ref this.m_kEmblems);
				return this.m_kEmblems;
		
			default:
				return null;		
		}	
	}
	
	/// <summary>
	/// Applies each artifact's saved ArtifactWasEnabled flag; artifacts whose Data is still null
	/// are skipped with an error.
	/// </summary>
	public void RefreshArtifacts() {
		foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts)
		{
			if(kPair.Value.Data == null) {
				Debug.LogError("artifact not yet loaded !");
				continue;
			}
			
			if (kPair.Value.Data.ArtifactWasEnabled) {
				EnableArtifact (kPair.Value.Data.ArtifactType);
			} else {
				DisableArtifact (kPair.Value.Data.ArtifactType);
			}
		}
	}
	
	/// <summary>
	/// Needs WorldGame.Instance.BeastQuestDB. Each artifact's Data is replaced by what the
	/// player-prefs load returns when given the XML-filled Data.
	/// </summary>
	public void LoadArtifacts ()
	{
		BeastQuestDBManager bqDB  = WorldGame.Instance.BeastQuestDB;
		
		foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts) {
			Artifact kartifact = kPair.Value;
			
			//fill from xml
			Artifact.FillFromXML(ref kartifact);
			
			ArtifactData kData = bqDB.LoadArtifactsPlayerPrefs(kPair.Value.Data);
			
			kPair.Value.Data = kData;
		}
	}

	public void SaveAllArtifacts() {
		foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts) {
			kPair.Value.Save ();
		}
	}

	/// <summary>
	/// Switches off any other enabled artifact of the same category before enabling this one. It
	/// then refreshes that category in the equipment menu if the menu is open.
	/// </summary>
	public void EnableArtifact (Artifact.ArtifactTypes eType)
	{
		Artifact kArtifact = null;
		this.m_kArtifacts.TryGetValue (eType, out kArtifact);
		
			//fill from xml
			Artifact.FillFromXML(ref kArtifact);
		
		// Only one artifact of each category can be enabled, so if another artifact of same category was enabled, disable it
		List<Artifact> artifactsInCategory = this.GetArtifactsByCategory (kArtifact.ArtifactCategory);
		for (int i = 0, length = artifactsInCategory.Count; i < length; ++i) {
			if (artifactsInCategory[i].Data.ArtifactType != eType && artifactsInCategory[i].ArtifactEnabled) {
				artifactsInCategory[i].ArtifactEnabled = false;
			}
		}
		
		if (kArtifact == null) {
			Debug.LogWarning ("Artifact not found !");
		} else {
			kArtifact.ArtifactEnabled = true;
		}
		
		if (WorldGame.Instance != null) {
			if (WorldGame.Instance.EquipmentMenu.gameObject.activeSelf) {
				WorldGame.Instance.EquipmentMenu.RefreshCategory (kArtifact.ArtifactCategory);
			}
		}
	}	
	
	public void DisableArtifact (Artifact.ArtifactTypes eType) {
		Artifact kArtifact = null;
		this.m_kArtifacts.TryGetValue (eType, out kArtifact);
		
		//fill from xml
		Artifact.FillFromXML(ref kArtifact);
		
		if (kArtifact == null) {
			Debug.LogWarning ("Artifact not found !");
		} else {
			kArtifact.ArtifactEnabled = false;
		}
	}
	
	/// <summary>
	/// Each piece adds one experience point; pieces for an artifact already at max level are
	/// ignored.
	/// </summary>
	public void CollectPiece (Artifact.ArtifactTypes eType)
	{
		Artifact kArtifact = this.m_kArtifacts[eType];
		if ((kArtifact.ArtifactLevel) >= (kArtifact.ArtifactMaxLevel)) {
			return;
		}
		
		int iLastLevel = kArtifact.ArtifactLevel;
		kArtifact.Data.AddExp (1);
	}
	
	public void LevelUpArtifact (Artifact.ArtifactTypes eType)
	{
		Artifact kArtifact = this.m_kArtifacts[eType];
		if ((kArtifact.ArtifactLevel) >= (kArtifact.ArtifactMaxLevel)) {
			return;
		}
		
		// Adds exactly the experience still needed for the next level: with Exp 3 and ExpNext 10,
		// it adds 7.
		int iAdd = kArtifact.Data.ArtifactExpNext - kArtifact.Data.ArtifactExp;
		kArtifact.Data.AddExp (iAdd);
	}
	
	/// <summary>
	/// Chance is the config base, plus a difficulty term (easy -1, medium 0, hard +2, nightmare +3,
	/// any other +4), plus a special-beast term (-1 or +2), minus a burst penalty (4 within 2
	/// minutes of the last drop, 2 within 3 minutes). Example: base 5, a hard Nanook and 150 s
	/// since the last drop give 5+2+2-2 = 7, before DropArtifact adds its own bonuses.
	/// </summary>
	public Artifact.ArtifactTypes DropArtifactCombat(Character.ID monsterId, MonsterSpawner.SpawnDifficulty monsterDifficulty)
	{
		
		if(!ArtifactsEnabled()) return Artifact.ArtifactTypes.None;
		
		float chance = BeastQuestDataLoader.Instance.GetConfigValue("Artifact_Drop_Chance_Combat");
		
		//difficulty based chance
		float diffChanceAdjust;
		float currTime = TimeManager.Instance.MasterSource.TotalTime;
		switch(monsterDifficulty) {
		
		case MonsterSpawner.SpawnDifficulty.easy:
			diffChanceAdjust = -1;
			break;
		case MonsterSpawner.SpawnDifficulty.medium:
			diffChanceAdjust = 0;
			break;
		case MonsterSpawner.SpawnDifficulty.hard:
			diffChanceAdjust = 2;
			break;
		case MonsterSpawner.SpawnDifficulty.nightmare:
			diffChanceAdjust = 3;
			break;
		default:
			diffChanceAdjust = 4;
			break;
		}
		chance += diffChanceAdjust;
		
		//special beast based chance
		float bonusSpecial = 0f;
		if(monsterId == Character.ID.FishPirate ||
		   monsterId == Character.ID.HungryWolf) {
			bonusSpecial = -1f;
		}
		else if(monsterId == Character.ID.Nanook ||
				monsterId == Character.ID.Sepron ||
				monsterId == Character.ID.BlackWolf ||
				monsterId == Character.ID.GoblinChief ||
				monsterId == Character.ID.CrabBoss || 
				monsterId == Character.ID.FishPirateCaptain) {
			bonusSpecial = +2f;
		}
		
		chance += bonusSpecial;
		
		//burst drop protect
		if(lastDropTime > 0) {
		
			float timeSinceLast = currTime - lastDropTime;
			
			if(timeSinceLast < 2 * 60f) {
				chance -= 4f;
			}
			else if(timeSinceLast < 3 * 60f) {
				chance -= 2f;
			}
		}
		
		Artifact.ArtifactTypes ret = DropArtifact(chance);
		
		// Only a returned artifact restarts the burst window; a None result leaves it unchanged.
		if(ret != Artifact.ArtifactTypes.None) {
			lastDropTime = currTime;
		}
		
		return ret;
	}
	
	public Artifact.ArtifactTypes DropArtifactChest(float chestDropProbability)
	{
		return DropArtifact(chestDropProbability);
	}
	
	/// <summary>
	/// A chance of 100 always passes the roll, because the float roll is at most 100. None is still
	/// returned when artifacts are off or the chosen rarity has no candidate.
	/// </summary>
	public Artifact.ArtifactTypes DropArtifactTapping() {
		return DropArtifact(100.0f);
	}
	
	private Artifact.ArtifactTypes DropArtifact(float chance)
	{
		if(!ArtifactsEnabled()) return Artifact.ArtifactTypes.None;
		
		float randomRoll = UnityEngine.Random.Range (0f, 100f);
		float currTime = TimeManager.Instance.MasterSource.TotalTime;
		
		bool hasCollectr = GameData.HasCollector;
		
		// Total drops so far, read from the persisted counter; it drives the early-game bonuses
		// and the forced amulet below.
		int tot = GetTotalPiecesDropped();

		
		//total piece addjust
		
		if(tot <= 5) { //1,2,3,4,5 //addjust bonus!
			// The bonuses stack: with 0 to 2 drops so far the chance gains 14, and with 3 to 5
			// drops it gains 5. Example: 7 becomes 21 at tot 1.
			chance += 5f;
		}
		
		if(tot < 3) { //1,2
			chance += 9f;
		}
		
		if(hasCollectr) {
		
			if(masterCollectorPerc <= 0f) {
				masterCollectorPerc = BeastQuestDataLoader.Instance.GetConfigValue("Master_Collector_Perc_Real");
			}
			
			// Scales the chance by (1 + perc): 21 with perc 0.5 becomes 31.5.
			chance += chance*masterCollectorPerc;
		}

		if(randomRoll <= chance) {

			// While tot is at most 5, the local count advances to this drop's number. AmuletOfLife
			// is then forced as drop 1, 2, 4 or 6 while its level is 0 or less.
			if(tot <= 5) {
				tot++;
				
				//lets force amulet of life to drop
				Artifact kAmulet = ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.AmuletOfLife);
				if(kAmulet.ArtifactLevel <= 0) {
					if(tot == 1 || tot == 2 || tot == 4 || tot == 6) {
						//tutorial
						ArtifactDropCount();
						return Artifact.ArtifactTypes.AmuletOfLife;
					}
				}
			}
			
			float epicRatio = BeastQuestDataLoader.Instance.GetConfigValue("Artifact_Epic_Ratio");
			float rareRatio = BeastQuestDataLoader.Instance.GetConfigValue("Artifact_Rare_Ratio");
			
			float randomNext = UnityEngine.Random.Range(0f, 100f);
			
			// rareRatio is a cumulative threshold. With epic 5 and rare 20, rolls up to 5 give
			// epic, rolls above 5 and up to 20 give rare, and the rest give common.
			if(randomNext <= epicRatio ) {
				ArtifactDropCount();
				return GetRandomEpic();
			}
			else if(randomNext <= rareRatio) {
				ArtifactDropCount();
				return GetRandomRare();
			}
			
			// The counter advances before the pick, so a drop whose pick returns None is still
			// counted.
			ArtifactDropCount();
			
			Artifact.ArtifactTypes ret = GetRandomCommon();
			// There is only one reroll, so AmuletOfLife can still be returned.
			if(tot <= 6 && ret == Artifact.ArtifactTypes.AmuletOfLife) {
				ret = GetRandomCommon(); //try again
			}
			
			return ret;
		}
		
		return Artifact.ArtifactTypes.None;
	}
	
	/// <summary>
	/// Sums the total experience of every stored artifact, which is the number of pieces collected.
	/// </summary>
	private int GetTotalPiecesCollected()
	{
		int iPiecesCollected = 0;
		foreach (KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts) {
			Artifact kArtifact = kPair.Value;
			iPiecesCollected += kArtifact.Data.ArtifactTotalExp;
		}
		
		return iPiecesCollected;
	}
	
	/// <summary>
	/// Reads, increments and writes back the persisted counter; each success path in DropArtifact
	/// calls it once.
	/// </summary>
	private void ArtifactDropCount() {
		int tot = GetTotalPiecesDropped();
		tot++;
		DataManager.SetGenericData ("TotalArtifactsDropped", tot);
	}
	
	private int GetTotalPiecesDropped() {
		int tot = int.Parse(DataManager.GetGenericData ("TotalArtifactsDropped", 0));
		return tot;
	}

	/// <summary>
	/// Returns true for every type, so this filter in GetRandomByRarity passes every artifact.
	/// </summary>
	private bool isArtifactTypeAvailableInWorld(Artifact.ArtifactTypes type) {
		return true;
	}
	
	/// <summary>
	/// Candidates exclude artifacts unlocked by code or in the open world and those at max level.
	/// One of the remaining artifacts of the requested rarity is picked uniformly, or None is
	/// returned if none remain.
	/// </summary>
	private Artifact.ArtifactTypes GetRandomByRarity(Artifact.ArtifactRarities eRarity)
	{
		
		List<Artifact> kCommonArtifacts = new List<Artifact> ();
		
		int iPlayerLevel = m_kArtifacts.Count;

		
		foreach(KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts)
		{
			if(kPair.Value.UnlockedByCode) continue;
			if(kPair.Value.UnlockedInOpenWorld) continue;		
			if(kPair.Value.ArtifactLevel >= kPair.Value.ArtifactMaxLevel) continue;
			
			if(!isArtifactTypeAvailableInWorld(kPair.Key)) continue;
			
			if(kPair.Value.ArtifactRarity == eRarity) {
				kCommonArtifacts.Add(kPair.Value);
			}
		}
		
		
		if (kCommonArtifacts.Count > 0) {
			Artifact.ArtifactTypes ret =  kCommonArtifacts[UnityEngine.Random.Range (0, kCommonArtifacts.Count)].Data.ArtifactType;
			return ret;
		}
		
		return Artifact.ArtifactTypes.None;
	}
	
	private Artifact.ArtifactTypes GetRandomCommon ()
	{	
		return GetRandomByRarity(Artifact.ArtifactRarities.Common);
	}
	
	private Artifact.ArtifactTypes GetRandomRare ()
	{	
		return GetRandomByRarity(Artifact.ArtifactRarities.Rare);
	}
	
	private Artifact.ArtifactTypes GetRandomEpic ()
	{	
		return GetRandomByRarity(Artifact.ArtifactRarities.Epic);
	}
	
	/// <summary>
	/// True if any artifact in the cached category list is enabled.
	/// </summary>
	public bool HasArtifactEquipped( Artifact.ArtifactCategories eCategory )
	{
		List<Artifact> kList = GetArtifactsByCategory(eCategory);
		
		for (int nv = 0, count = kList.Count; nv < count; nv++) {
			if (kList[nv].ArtifactEnabled)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Percentage of all upgrade pieces collected. v1 sums UpgradePieces over LevelValues keys 1 to
	/// Count for each artifact, and v2 sums their total experience. Example: 50 of 200 gives 25. If
	/// v1 is 0, the float division gives Infinity or NaN instead of throwing.
	/// </summary>
	public float GetArtifactsPercent()
	{
		
		int v1 = 0;
		int v2 = 0;
		
		foreach(KeyValuePair<Artifact.ArtifactTypes, Artifact> kPair in this.m_kArtifacts)
		{
			Artifact kArtifact = kPair.Value;
			
			for(int i = 1; i < kArtifact.LevelValues.Count+1; i++)
			{
				v1 += kArtifact.LevelValues[i].UpgradePieces;
			}
			
			v2 += kArtifact.Data.ArtifactTotalExp;
		}
		
		float f = (float)v2*100f/(float)v1;
		return f;
		
	}

}
