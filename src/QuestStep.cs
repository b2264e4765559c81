/*
 * Tracks one step of a quest on the same GameObject as its Quest, with a goal chosen by Type: a
 * dialogue, an interaction count, an item or gold count, kills, reaching an object, fish,
 * exploration zones, a generic task counter or a named message event. Private handlers advance
 * counters or flags only while this is the quest's current step and the quest is available, then
 * show progress on the HUD and save. Update polls those values each frame and calls Complete,
 * which saves, notifies QuestManager, hides the step's objects and queues any follow-up dialog or
 * cutscene. Progress is mirrored into QuestStepSavedData, which LoadStepData creates and
 * SaveStepData writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Quest))]
public class QuestStep : MonoBehaviour
{
	/// <summary>
	/// Generic tasks use ItemsCollected and ItemToCollectCount as their counter and target.
	/// </summary>
	public enum GenericTaskTypes
	{
		None,
		PerfectBlocks,
		Evades,
		PowerAttacksAnyLevel,
		PowerAttackMaxLevel,
		PowerFinishAnyLevel,
		PowerFinishMaxLevel,
		ScareRabbit,
		ScareCrow,
		RepairShield,
		DrinkPotion,
		GoldByTappingEnv,
		ComboMin,
		ComboMiddle,
		ComboMax,
		AduroChest,
		CleanBattle,
		NoShieldBattle,
		NoEvadesBattle,
		ThirtySecondsBattle,
		OpenShell,
		OpenFlowers,
		ScareCrabs,
		Blocks,
		Fishing,
		FishingBig
	}

	public enum StepType
	{
		DIALOGUE,
		INTERACT,
		COLLECT_ITEM,
		KILL,
		REACH,
		FISH,
		EXPLORE,
		GENERIC_TASK,
		FILLER,
		WAIT_MSG_EVENT
	}

	/// <summary>
	/// Set by LoadStepData and used as the save key for this step's record.
	/// </summary>
	public string StepID;

	public string StepName;

	public string StepDescription;

	public StepType Type;

	public GenericTaskTypes GenericStepType;

	/// <summary>
	/// Set by Complete; once true, Update and every handler stop changing progress.
	/// </summary>
	public bool IsCompleted;

	public bool HasRewards;

	public bool HasChecked;

	public Dialog DialogAfterQuest;

	public Cutscene CutsceneAfterQuest;

	/// <summary>
	/// Last value drawn by RandomizeCounts; it is saved with the step.
	/// </summary>
	public int RandomValue;

	public string WaitMsgEventString;

	/// <summary>
	/// When set, Activate may re-enable inactive Item children of FixItemsTransform so that enough
	/// items exist to finish the step.
	/// </summary>
	public bool FixQuestItems;

	public Transform FixItemsTransform;

	/// <summary>
	/// Limits that repair to the first qualifying Activate on this instance.
	/// </summary>
	private bool m_bFixed;

	public bool RandomCount;

	public int RandomCountMin;

	public int RandomCountMax;

	public bool IsNew = true;

	public Character.ID CharID;

	public int KillCount;

	public Dialog QuestDialog;

	public Item.ItemID ItemToCollect;

	public int ItemToCollectCount;

	public GameObject ObjectToReach;

	public GameObject ObjectToInteractObj;

	public string ObjectToInteract;

	public int InteractTimes;

	/// <summary>
	/// When set, interactions with objects whose name contains AccumulateWhenDisabledName are
	/// counted in generic data even while this step isn't current, and CheckIfCompleted reads that
	/// count back.
	/// </summary>
	public bool AccumulateWhenDisabled;

	public string AccumulateWhenDisabledName;

	public bool ShowStepNotification = true;

	public FishData.FishTypes FishTypeToCatch;

	public int FishToCatchCount;

	public int FishesCatched;

	/// <summary>
	/// Explore removes zones from this list as they are reached, so an empty list marks the step as
	/// explored.
	/// </summary>
	public List<GameObject> ZonesToExplore = new List<GameObject>();

	public int ExpReward;

	public int GoldReward;

	public int GemsReward;

	public int PotionsReward;

	/// <summary>
	/// Shared counter: collected items for COLLECT_ITEM and completed repetitions for GENERIC_TASK.
	/// </summary>
	public int ItemsCollected;

	public int CurrentKills;

	public int InteractedCount;

	/// <summary>
	/// Cached by GetQuest; GiveReward reads it directly, so GetQuest must have run first.
	/// </summary>
	private Quest m_pQuest;

	/// <summary>
	/// Completion flags like this one are set by the handlers and read by Update.
	/// </summary>
	private bool m_bDialogComplete;

	private bool m_bReceivedEvent;

	private bool m_bInteracted;

	private bool m_bReached;

	private bool m_bExplored;

	private float m_fUpdateTimer;

	public QuestStepData QuestStepSavedData;

	/// <summary>
	/// Shows the step's scene objects, repairs missing collectables if configured, and finishes
	/// FILLER steps at once. It first calls ForceElennaPlayer when the quest is ElennaOnlyQuest and
	/// that NPC exists but isn't controlled by the player.
	/// </summary>
	public void Activate()
	{
		if ((bool)WorldGame.Instance.ElennaNPC && !WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && GetQuest().ElennaOnlyQuest)
		{
			WorldGame.Instance.ElennaNPC.ForceElennaPlayer();
		}
		if ((bool)ObjectToInteractObj)
		{
			ObjectToInteractObj.SetActive(true);
		}
		if ((bool)ObjectToReach)
		{
			if (ObjectToReach.name.Contains("ReachSatchelStep1"))
			{
				Debug.Log("OBDATRO QUI");
			}
			ObjectToReach.SetActive(true);
		}
		if (Type == StepType.EXPLORE)
		{
			// Each zone is re-enabled through its ReachTrigger component's GameObject, which is
			// the zone object itself.
			foreach (GameObject item in ZonesToExplore)
			{
				ReachTrigger reachTrigger = item.GetComponent<ReachTrigger>();
				reachTrigger.gameObject.SetActive(true);
			}
		}
		// Runs only for quests saved step by step, and once per instance because m_bFixed is set
		// before the work.
		if (FixQuestItems && GetQuest().SaveSingleSteps && !m_bFixed)
		{
			m_bFixed = true;
			if (FixItemsTransform == null)
			{
				Debug.LogError("Missing fix items transform in " + base.name);
			}
			else
			{
				Item[] fixItems = FixItemsTransform.GetComponentsInChildren<Item>(true);
				// Counts only active items; the array above also holds inactive ones.
				int activeFixItemCount = FixItemsTransform.GetComponentsInChildren<Item>(false).Length;
				// Example: target 5, collected 2, active items 1; since 1 < 3, every inactive item
				// child is enabled and its status persisted.
				if (activeFixItemCount < ItemToCollectCount - ItemsCollected)
				{
					int fixItemCount = fixItems.Length;
					Debug.Log("FIXING QUEST ITEMS");
					for (int i = 0; i < fixItemCount; i++)
					{
						if (!fixItems[i].gameObject.activeInHierarchy)
						{
							fixItems[i].gameObject.SetActive(true);
							GameUtils.SavePersistentStatus(fixItems[i].gameObject);
						}
					}
				}
			}
		}
		// A filler step has no goal: it completes and rewards, then the active quest list is
		// cleared and rebuilt from available quests.
		if (Type == StepType.FILLER)
		{
			Complete();
			GiveReward();
			QuestManager.Instance.ActiveQuests.Clear();
			QuestManager.Instance.StartAvailableQuests();
		}
	}

	/// <summary>
	/// Hides what Activate showed; LoadStepData and Complete both end by calling it.
	/// </summary>
	public void Deactivate()
	{
		if ((bool)ObjectToInteractObj)
		{
			ObjectToInteractObj.SetActive(false);
		}
		if ((bool)ObjectToReach)
		{
			ObjectToReach.SetActive(false);
		}
		if (Type == StepType.EXPLORE)
		{
			foreach (GameObject item in ZonesToExplore)
			{
				ReachTrigger reachTrigger = item.GetComponent<ReachTrigger>();
				reachTrigger.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Destroys the reach object and every zone still in ZonesToExplore; the interaction object is
	/// left alone.
	/// </summary>
	public void DestroyItems()
	{
		if ((bool)ObjectToReach)
		{
			UnityEngine.Object.Destroy(ObjectToReach);
		}
		if (Type == StepType.EXPLORE)
		{
			print(ZonesToExplore.Count);
			for (int i = 0; i < ZonesToExplore.Count; i++)
			{
				UnityEngine.Object.Destroy(ZonesToExplore[i]);
			}
		}
	}

	/// <summary>
	/// Restores progress from storage. Returns at once when QuestManager.SaveAndLoad is off,
	/// leaving QuestStepSavedData unset.
	/// </summary>
	public void LoadStepData()
	{
		if (!QuestManager.SaveAndLoad)
		{
			return;
		}
		// Re-resolves the interaction object from its name string, replacing any object already
		// assigned.
		ObjectToInteractObj = GameObject.Find(ObjectToInteract);
		// Example: quest object "Q1", third entry in Steps, type KILL gives
		// "q=Q1_step=2_type=KILL"; reordering Steps changes the key.
		StepID = "q=" + base.gameObject.name + "_step=" + GetQuest().Steps.IndexOf(this).ToString() + "_type=" + Type;
		QuestStepSavedData = new QuestStepData();
		QuestStepSavedData.Load(StepID, this);
		IsCompleted = QuestStepSavedData.IsCompleted;
		CurrentKills = QuestStepSavedData.CurrentKills;
		ItemsCollected = QuestStepSavedData.ItemsCollected;
		InteractedCount = QuestStepSavedData.InteractedCount;
		FishesCatched = QuestStepSavedData.FishesCatched;
		IsNew = QuestStepSavedData.IsNew;
		// Loaded steps start hidden until Activate is called.
		Deactivate();
	}

	/// <summary>
	/// Writes only when both the global save switch and the quest's SaveSingleSteps are on, into
	/// the record LoadStepData created.
	/// </summary>
	public void SaveStepData()
	{
		if (QuestManager.SaveAndLoad && GetQuest().SaveSingleSteps)
		{
			QuestStepSavedData.IsCompleted = IsCompleted;
			QuestStepSavedData.ItemsCollected = ItemsCollected;
			QuestStepSavedData.CurrentKills = CurrentKills;
			QuestStepSavedData.InteractedCount = InteractedCount;
			QuestStepSavedData.FishesCatched = FishesCatched;
			QuestStepSavedData.RandomValue = RandomValue;
			QuestStepSavedData.IsNew = IsNew;
			QuestStepSavedData.Save();
		}
	}

	/// <summary>
	/// Clears runtime and saved progress, re-activates the step, then saves the record without
	/// checking SaveSingleSteps.
	/// </summary>
	public void ResetStepData()
	{
		if (QuestStepSavedData == null)
		{
			LoadStepData();
		}
		IsCompleted = false;
		m_bDialogComplete = false;
		m_bReceivedEvent = false;
		m_bInteracted = false;
		m_bReached = false;
		ItemsCollected = 0;
		CurrentKills = 0;
		InteractedCount = 0;
		FishesCatched = 0;
		IsNew = true;
		QuestStepSavedData.IsCompleted = false;
		QuestStepSavedData.ItemsCollected = 0;
		QuestStepSavedData.CurrentKills = 0;
		QuestStepSavedData.InteractedCount = 0;
		QuestStepSavedData.FishesCatched = 0;
		QuestStepSavedData.IsNew = true;
		// Activate runs after the counters are zeroed, so an item repair that hasn't run yet sees
		// the whole target as missing.
		Activate();
		QuestStepSavedData.Save();
	}

	/// <summary>
	/// Polls the goal each frame; Complete sets IsCompleted, so it fires at most once. FILLER has
	/// no case because Activate completes it.
	/// </summary>
	private void Update()
	{
		if (IsCompleted || IsSpecialCase())
		{
			return;
		}
		switch (Type)
		{
		case StepType.DIALOGUE:
			if (m_bDialogComplete)
			{
				Complete();
			}
			break;
		case StepType.COLLECT_ITEM:
			// With a target of 0, count-based steps complete on their first Update.
			if (ItemsCollected >= ItemToCollectCount)
			{
				Complete();
			}
			break;
		case StepType.KILL:
			if (CurrentKills >= KillCount)
			{
				Complete();
			}
			break;
		case StepType.INTERACT:
			if (m_bInteracted)
			{
				Complete();
			}
			break;
		case StepType.REACH:
			if (m_bReached)
			{
				Complete();
			}
			break;
		case StepType.FISH:
			if (FishesCatched >= FishToCatchCount)
			{
				Complete();
			}
			break;
		case StepType.EXPLORE:
			if (m_bExplored)
			{
				Complete();
			}
			break;
		case StepType.GENERIC_TASK:
			// Generic tasks share the item counter; see GenericTaskDone.
			if (ItemsCollected >= ItemToCollectCount)
			{
				Complete();
			}
			break;
		case StepType.WAIT_MSG_EVENT:
			if (m_bReceivedEvent)
			{
				Complete();
			}
			break;
		}
	}

	/// <summary>
	/// Holds a single-kill step open while the battle HUD is visible, so its completion waits until
	/// the battle UI closes.
	/// </summary>
	private bool IsSpecialCase()
	{
		if (Type == StepType.KILL && KillCount == 1 && WorldGame.Instance.BattleHUD.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs once per instance because of HasChecked. For accumulating INTERACT steps it copies the
	/// stored interaction count into InteractedCount, saves it and shows progress when it is
	/// nonzero.
	/// </summary>
	public void CheckIfCompleted()
	{
		if (!HasChecked)
		{
			HasChecked = true;
			if (AccumulateWhenDisabled && Type == StepType.INTERACT && ObjectToInteract == AccumulateWhenDisabledName)
			{
				InteractedCount = int.Parse(DataManager.GetGenericData(base.name + "TempCollectedTreasures", 0));
				SaveStepData();
				Debug.LogWarning("has collected befoore ----------------- " + InteractedCount + " " + InteractTimes);
				string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
				if (InteractedCount < InteractTimes)
				{
					text = string.Empty;
				}
				// Example: InteractTimes 3 and a stored count of 3 append the completed line, and
				// after 0.6 s m_bInteracted lets Update complete the step. The coroutine runs on
				// WorldGame.Instance.
				if (InteractedCount >= InteractTimes)
				{
					WorldGame.Instance.StartCoroutine(CompleteAfterInteraction());
				}
				if (InteractedCount != 0)
				{
					WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
				}
			}
		}
	}

	/// <summary>
	/// Only sets the flag after the delay; Update does the actual completion.
	/// </summary>
	private IEnumerator CompleteAfterInteraction()
	{
		yield return new WaitForSeconds(0.6f);
		m_bInteracted = true;
	}

	/// <summary>
	/// Waits for the battle HUD, the equipment menu and the level-up popup to close before showing
	/// the follow-up dialog.
	/// </summary>
	private IEnumerator TryToShowDialog()
	{
		while (WorldGame.Instance.BattleHUD.gameObject.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
		UIArtifactCollectedMenu pCollectedArtifactMenu = UIRoot.Instance.GetComponentInChildren<UIArtifactCollectedMenu>();
		while (pCollectedArtifactMenu != null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (WorldGame.Instance.EquipmentMenu.gameObject.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
		while (WorldGame.Instance.LevelUpPopup.gameObject.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
		DialogsManager.Instance.ShowDialog(DialogAfterQuest, null);
	}

	/// <summary>
	/// Marks the step done and saves before notifying QuestManager and hiding the step's objects.
	/// Its coroutines run on GameManager and QuestManager, so they keep going after this object is
	/// deactivated. GiveReward is a separate call.
	/// </summary>
	public void Complete()
	{
		if (DialogAfterQuest != null)
		{
			GameManager.Instance.StartCoroutine(TryToShowDialog());
		}
		if ((bool)CutsceneAfterQuest)
		{
			QuestManager.Instance.StartCoroutine(StartCutscene());
		}
		// The GetQuest call here also caches m_pQuest, which GiveReward relies on.
		print("[ ! ] completed step " + StepName + " of Quest " + GetQuest().name + " type " + Type);
		IsCompleted = true;
		SaveStepData();
		QuestManager.Instance.SwitchToCompleted();
		Deactivate();
		// A finished fishing step also ends the current fishing session.
		if (Type == StepType.FISH && (bool)WorldGame.Instance.CurrentFishingSpot)
		{
			WorldGame.Instance.CurrentFishingSpot.QuitFishingSession();
		}
	}

	/// <summary>
	/// While a dialog is open, it flags the current dialog to fade after and not fade out. It then
	/// waits for the battle HUD and the reward page before sending OnPlayCutscene to
	/// CutscenesManager.
	/// </summary>
	private IEnumerator StartCutscene()
	{
		while (DialogsManager.Instance.IsInDialog)
		{
			DialogsManager.Instance.CurrentDialog.FadeAfterDialog = true;
			DialogsManager.Instance.CurrentDialog.DontFadeOut = true;
			yield return new WaitForEndOfFrame();
		}
		while (WorldGame.Instance.BattleHUD.gameObject.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
		while (UIRoot.Instance.IsOpen("RewardPage"))
		{
			yield return new WaitForEndOfFrame();
		}
		CutscenesManager.Instance.SendMessage("OnPlayCutscene", CutsceneAfterQuest);
	}

	/// <summary>
	/// Counts the step on the quest, completes the quest if CanComplete allows, then removes this
	/// step. Reads m_pQuest directly, so GetQuest must have run before; Complete does that.
	/// </summary>
	public void GiveReward()
	{
		m_pQuest.StepsCompleted++;
		if (!m_pQuest.IsCompleted && m_pQuest.CanComplete())
		{
			m_pQuest.Complete();
		}
		m_pQuest.RemoveStep(this);
	}

	/// <summary>
	/// Lazily caches the Quest on this GameObject; RequireComponent ensures there is one.
	/// </summary>
	public Quest GetQuest()
	{
		if (m_pQuest == null)
		{
			m_pQuest = GetComponent<Quest>();
		}
		return m_pQuest;
	}

	/// <summary>
	/// Returns the last space-separated word of GetStatus, so "Gold 3/10" gives "3/10"; an empty
	/// status gives an empty string.
	/// </summary>
	public string GetStatusStripped()
	{
		string status = GetStatus();
		string[] words = status.Split(' ');
		string result = words[words.Length - 1];
		return result;
	}

	/// <summary>
	/// Builds the localized progress text for the HUD. Counts are clamped with Mathf.Min, so 12
	/// collected of 10 shows "10/10".
	/// </summary>
	public string GetStatus()
	{
		switch (Type)
		{
		case StepType.COLLECT_ITEM:
			return Item.GetNameFromID(ItemToCollect) + " " + Mathf.Min(ItemsCollected, ItemToCollectCount) + "/" + ItemToCollectCount;
		case StepType.FISH:
		{
			string text = FishData.GetLocaleString(FishTypeToCatch);
			string status = text + " " + Mathf.Min(FishesCatched, FishToCatchCount) + "/" + FishToCatchCount;
			// Any fish uses the generic "fish" label, with a count only when more than one is
			// needed.
			if (FishTypeToCatch == FishData.FishTypes.AnyFish)
			{
				if (FishToCatchCount > 1)
				{
					status = LocalizationsManager.GetLocaleString("fish") + " " + Mathf.Min(FishesCatched, FishToCatchCount) + "/" + FishToCatchCount;
				}
				else
				{
					status = LocalizationsManager.GetLocaleString("fish");
				}
			}
			return status;
		}
		case StepType.KILL:
		{
			string progress = string.Empty;
			// A single target reads "defeated <name>"; several targets show a count instead.
			string prefix = ((KillCount == 1) ? LocalizationsManager.GetLocaleString("defeated") + " " : string.Empty);
			if (KillCount > 1)
			{
				progress = Mathf.Min(CurrentKills, KillCount) + "/" + KillCount;
			}
			string nameFromID = Character.GetNameFromID(CharID);
			// In the Sepron world a target whose name contains "Sepron" gets the "fight" prefix;
			// in the Nanook world a Nanook target shows no text.
			if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.SEPRON)
			{
				if (nameFromID.Contains("Sepron"))
				{
					prefix = LocalizationsManager.GetLocaleString("fight") + " ";
				}
			}
			else if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.NANOOK && nameFromID.Contains("Nanook"))
			{
				return string.Empty;
			}
			return prefix + nameFromID + " " + progress;
		}
		case StepType.INTERACT:
		{
			string progress = string.Empty;
			if (InteractTimes > 1)
			{
				progress = " " + Mathf.Min(InteractedCount, InteractTimes) + "/" + InteractTimes;
			}
			return StepName + progress;
		}
		case StepType.GENERIC_TASK:
		{
			string taskName = string.Empty;
			// None, PowerAttackMaxLevel, PowerFinishMaxLevel, NoEvadesBattle and
			// ThirtySecondsBattle have no case, so their task name stays empty and the text starts
			// with a space.
			switch (GenericStepType)
			{
			case GenericTaskTypes.PerfectBlocks:
				taskName = LocalizationsManager.GetLocaleString("task_PerfectBlocks");
				break;
			case GenericTaskTypes.Blocks:
				taskName = LocalizationsManager.GetLocaleString("task_Blocks");
				break;
			case GenericTaskTypes.Evades:
				taskName = LocalizationsManager.GetLocaleString("task_Evades");
				break;
			case GenericTaskTypes.PowerAttacksAnyLevel:
				taskName = LocalizationsManager.GetLocaleString("task_pAttackAnyLev");
				break;
			case GenericTaskTypes.PowerFinishAnyLevel:
				taskName = LocalizationsManager.GetLocaleString("task_pFinishAnyLev");
				break;
			case GenericTaskTypes.GoldByTappingEnv:
				taskName = LocalizationsManager.GetLocaleString("task_GoldByTap");
				break;
			case GenericTaskTypes.DrinkPotion:
				taskName = LocalizationsManager.GetLocaleString("task_DrinkPotion");
				break;
			case GenericTaskTypes.ComboMin:
				taskName = LocalizationsManager.GetLocaleString("task_ComboMin");
				break;
			case GenericTaskTypes.ComboMiddle:
				taskName = LocalizationsManager.GetLocaleString("task_ComboMiddle");
				break;
			case GenericTaskTypes.ComboMax:
				taskName = LocalizationsManager.GetLocaleString("task_ComboMax");
				break;
			case GenericTaskTypes.ScareCrow:
				taskName = LocalizationsManager.GetLocaleString("task_ScareCrows");
				break;
			case GenericTaskTypes.ScareRabbit:
				taskName = LocalizationsManager.GetLocaleString("task_ScareRabbits");
				break;
			case GenericTaskTypes.RepairShield:
				taskName = LocalizationsManager.GetLocaleString("task_RepairShield");
				break;
			case GenericTaskTypes.AduroChest:
				taskName = LocalizationsManager.GetLocaleString("task_AduroChest");
				break;
			case GenericTaskTypes.CleanBattle:
				taskName = LocalizationsManager.GetLocaleString("task_CleanBattle");
				break;
			case GenericTaskTypes.NoShieldBattle:
				taskName = LocalizationsManager.GetLocaleString("task_NoShieldBattle");
				break;
			case GenericTaskTypes.OpenShell:
				taskName = LocalizationsManager.GetLocaleString("task_OpenShell");
				break;
			case GenericTaskTypes.OpenFlowers:
				taskName = LocalizationsManager.GetLocaleString("task_OpenFlowers");
				break;
			case GenericTaskTypes.ScareCrabs:
				taskName = LocalizationsManager.GetLocaleString("task_ScareCrabs");
				break;
			case GenericTaskTypes.Fishing:
				taskName = LocalizationsManager.GetLocaleString("task_Fishing");
				break;
			case GenericTaskTypes.FishingBig:
				taskName = LocalizationsManager.GetLocaleString("task_FishingBig");
				break;
			}
			return taskName + " " + Mathf.Min(ItemsCollected, ItemToCollectCount) + "/" + ItemToCollectCount;
		}
		// Message steps show their name; DIALOGUE, REACH, EXPLORE and FILLER fall to default and
		// return an empty string.
		case StepType.WAIT_MSG_EVENT:
			return StepName;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Draws one random target and applies it to every count field, whatever the Type, then saves.
	/// Unity's integer Range excludes the maximum, so min 3 and max 6 yield 3, 4 or 5.
	/// </summary>
	public void RandomizeCounts()
	{
		if (RandomCount)
		{
			RandomValue = UnityEngine.Random.Range(RandomCountMin, RandomCountMax);
			ItemToCollectCount = RandomValue;
			InteractTimes = RandomValue;
			FishToCatchCount = RandomValue;
			KillCount = RandomValue;
			SaveStepData();
		}
	}

	/// <summary>
	/// Adds an amount to a gold COLLECT_ITEM step, clamped to the target: with target 100 and 90
	/// collected, +25 gives 100 and the completed line.
	/// </summary>
	private void CollectGold(int iAmount)
	{
		// !(current != this) means this is the quest's current step, compared with Unity object
		// equality.
		if (!IsCompleted && Type == StepType.COLLECT_ITEM && !(GetQuest().GetCurrentStep() != this) && GetQuest().IsAvailable() && ItemToCollect == Item.ItemID.Gold)
		{
			ItemsCollected += iAmount;
			if (ItemsCollected > ItemToCollectCount)
			{
				ItemsCollected = ItemToCollectCount;
			}
			string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
			if (ItemsCollected != ItemToCollectCount)
			{
				text = string.Empty;
			}
			WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
			SaveStepData();
		}
	}

	/// <summary>
	/// Counts one matching item without clamping, so the completed line appears only when the count
	/// equals the target exactly; the record is saved even when the item doesn't match.
	/// </summary>
	private void CollectItem(Item.ItemID eCollectedItemType)
	{
		if (!IsCompleted && Type == StepType.COLLECT_ITEM && !(GetQuest().GetCurrentStep() != this) && GetQuest().IsAvailable())
		{
			if (ItemToCollect == eCollectedItemType)
			{
				ItemsCollected++;
				string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
				if (ItemsCollected != ItemToCollectCount)
				{
					text = string.Empty;
				}
				WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
			}
			SaveStepData();
		}
	}

	/// <summary>
	/// Counts kills of CharID the same way; Nanook kills update the count without a HUD message.
	/// </summary>
	private void KilledEnemy(Character.ID eKilledID)
	{
		if (!IsCompleted && Type == StepType.KILL && !(GetQuest().GetCurrentStep() != this) && GetQuest().IsAvailable())
		{
			if (CharID == eKilledID)
			{
				CurrentKills++;
				string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
				if (CurrentKills != KillCount)
				{
					text = string.Empty;
				}
				if (CharID != Character.ID.Nanook)
				{
					WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
				}
			}
			SaveStepData();
		}
	}

	/// <summary>
	/// Interactions match by substring after trimming, so ObjectToInteract "Chest" accepts
	/// "Chest_03".
	/// </summary>
	private void InteractWithObject(string strName)
	{
		if (IsCompleted || Type != StepType.INTERACT)
		{
			return;
		}
		// This runs before the current-step check, so interactions still accumulate while another
		// step is current.
		if (AccumulateWhenDisabled && strName.Contains(AccumulateWhenDisabledName))
		{
			int collectedTreasures = int.Parse(DataManager.GetGenericData(base.name + "TempCollectedTreasures", 0));
			collectedTreasures++;
			DataManager.SetGenericData(base.name + "TempCollectedTreasures", collectedTreasures);
		}
		if (GetQuest().GetCurrentStep() != this)
		{
			return;
		}
		if (GetQuest().IsAvailable() && strName.Trim().Contains(ObjectToInteract.Trim()))
		{
			InteractedCount++;
			// Every matching interaction is counted; reaching InteractTimes sets the flag that
			// Update completes on.
			if (InteractedCount >= InteractTimes)
			{
				m_bInteracted = true;
			}
			if (ShowStepNotification)
			{
				string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
				if (!m_bInteracted)
				{
					text = string.Empty;
				}
				WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
			}
			SaveStepData();
		}
	}

	/// <summary>
	/// Flags the step when the exact ObjectToReach is reached; any other object only triggers a
	/// save.
	/// </summary>
	private void Reach(GameObject pObj)
	{
		if (IsCompleted || Type != StepType.REACH)
		{
			return;
		}
		if (ObjectToReach == null)
		{
			Debug.LogWarning("Object to reach not assigned in quest " + GetQuest().name);
		}
		else if (!(GetQuest().GetCurrentStep() != this) && GetQuest().IsAvailable())
		{
			if (ObjectToReach == pObj)
			{
				m_bReached = true;
			}
			SaveStepData();
		}
	}

	/// <summary>
	/// Flags the step when the finished dialog is QuestDialog; a null dialog only logs a warning.
	/// </summary>
	private void CompleteDialog(Dialog pDialog)
	{
		if (IsCompleted || Type != StepType.DIALOGUE)
		{
			return;
		}
		if (pDialog == null)
		{
			Debug.LogWarning("Dialog not assigned in quest " + GetQuest().name);
		}
		else if (!(GetQuest().GetCurrentStep() != this) && GetQuest().IsAvailable())
		{
			if (QuestDialog == pDialog)
			{
				m_bDialogComplete = true;
			}
			SaveStepData();
		}
	}

	private void CatchFish(FishData.FishTypes eFish)
	{
		if (IsCompleted || Type != StepType.FISH)
		{
			return;
		}
		if (GetQuest().GetCurrentStep() != this)
		{
			return;
		}
		if (GetQuest().IsAvailable())
		{
			bool isWantedFish = false;
			// AnyFish accepts every fish; otherwise only the exact type counts.
			isWantedFish = ((FishTypeToCatch != FishData.FishTypes.AnyFish) ? ((FishTypeToCatch == eFish) ? true : false) : true);
			if (isWantedFish)
			{
				FishesCatched++;
				string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
				if (FishesCatched != FishToCatchCount)
				{
					text = string.Empty;
				}
				WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
				SaveStepData();
			}
		}
	}

	/// <summary>
	/// Each reached zone is removed from ZonesToExplore and hidden, and the step is flagged when
	/// the list empties; three zones need three separate calls.
	/// </summary>
	private void Explore(GameObject pObj)
	{
		if (IsCompleted || Type != StepType.EXPLORE)
		{
			return;
		}
		if (!ZonesToExplore.Contains(pObj))
		{
			return;
		}
		if (GetQuest().GetCurrentStep() != this)
		{
			return;
		}
		if (GetQuest().IsAvailable())
		{
			Debug.LogWarning("EXPLORED place " + pObj.name);
			// Once removed, the zone is skipped by later Activate, Deactivate and DestroyItems
			// calls.
			ZonesToExplore.Remove(pObj);
			pObj.SetActive(false);
			if (ZonesToExplore.Count == 0)
			{
				m_bExplored = true;
			}
			SaveStepData();
		}
	}

	/// <summary>
	/// Counts one repetition of the matching generic task in ItemsCollected; other task types are
	/// ignored.
	/// </summary>
	private void GenericTaskDone(GenericTaskTypes genericTaskType)
	{
		if (IsCompleted || Type != StepType.GENERIC_TASK || GenericStepType != genericTaskType)
		{
			return;
		}
		if (GetQuest().GetCurrentStep() != this)
		{
			return;
		}
		if (GetQuest().IsAvailable())
		{
			ItemsCollected++;
			string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
			if (ItemsCollected != ItemToCollectCount)
			{
				text = string.Empty;
			}
			WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
			SaveStepData();
		}
	}

	/// <summary>
	/// Any event received while this step is current refreshes the HUD, but only one equal to
	/// WaitMsgEventString sets the flag and adds the completed line.
	/// </summary>
	private void QuestMsgEvent(string strEvent)
	{
		if (IsCompleted || Type != StepType.WAIT_MSG_EVENT)
		{
			return;
		}
		if (GetQuest().GetCurrentStep() != this)
		{
			return;
		}
		if (GetQuest().IsAvailable())
		{
			string text = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
			if (strEvent == WaitMsgEventString)
			{
				m_bReceivedEvent = true;
			}
			if (!m_bReceivedEvent)
			{
				text = string.Empty;
			}
			WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + text);
			SaveStepData();
		}
	}
}
