/*
 * The setup and running state of one battle, on the battle object under a MonsterSpawner: the
 * beast and its minions, the slices with their positions and beast move sequences, the intro and
 * final cutscenes, the rewards and the status damage. It walks the beast through the current
 * slice's moves (or the ones a tutorial forces), watches the slice's end condition and plays its
 * cutscene, runs the swipe QTE of a KillQTE phase and counts the taps of Pump and Resist.
 */
using UnityEngine;

public class BattleData : MonoBehaviour
{
	public GameObject mainBeastGO;
	public GameObject minionLeft;
	public GameObject minionRight;
	public BattleSliceData[] slices;
	public Cutscene introCutscene;
	public Cutscene finalCutscene;
	public Transform firstBeastPos;
	public bool relativizePositions;

	// rewards
	public int basicXP;
	public int basicCoins;
	public float gems;

	// poison and curse
	public float statusChangeFrequency = 3f;
	public int statusChangeValue = 5;

	/// <summary>
	/// A unique battle is fought once: SaveUniqueData records its win.
	/// </summary>
	public bool isUnique;
	public float qteDuration = 2.5f;

	protected int currentSliceIdx = -1;
	protected MonsterSpawner.SpawnDifficulty difficulty = MonsterSpawner.SpawnDifficulty.easy;
	protected int minionsCount;
	protected int maxMinions = 2;
	protected bool forceLeftMinion;
	protected bool forceRightMinion;

	// slice progress
	protected bool sliceEnded;
	protected int movesMade;
	protected int beastHitsTaken;
	protected int beastDamageTaken;
	protected int taps;

	// beast moves
	protected MoveSequence[] forcedSequences;
	protected int sequenceIdx;
	protected int moveIdx;
	protected float currentMoveDelay = 1.5f;

	// swipe QTE
	protected PlayerFightLogic.PlayerAttackTypes currentQteRequest;
	protected int qteStep = -1;
	protected float qteEndTime = -1;

	public int CurrentSliceIdx
	{
		get { return currentSliceIdx; }
	}

	public BattleSliceData CurrentSliceData
	{
		get
		{
			if (slices == null || slices.Length == 0)
			{
				return null;
			}
			return slices[Mathf.Clamp(currentSliceIdx, 0, slices.Length - 1)];
		}
	}

	public PlayerFightLogic.PlayerAttackTypes CurrentQteRequest
	{
		get { return currentQteRequest; }
	}

	public MonsterSpawner.SpawnDifficulty Difficulty
	{
		get { return difficulty; }
	}

	public int MinionsCount
	{
		get { return minionsCount; }
	}

	/// <summary>
	/// Pause after the move last handed out by NextBeastMove.
	/// </summary>
	public float CurrentMoveDelay
	{
		get { return currentMoveDelay; }
	}

	protected float Now()
	{
		return TimeManager.Instance.MasterSource.TotalTime;
	}

	protected Character MainBeastCharacter()
	{
		return mainBeastGO != null ? mainBeastGO.GetComponent<Character>() : null;
	}

	/// <summary>
	/// The spawner's settings; called from its Awake (fromAwake) or when it links a battle prefab.
	/// </summary>
	public void InitBasedOnMonsterSpawner(int maxMinionsCount, bool forceLeft, bool forceRight, bool relativize, bool fromAwake)
	{
		maxMinions = maxMinionsCount;
		forceLeftMinion = forceLeft;
		forceRightMinion = forceRight;
		relativizePositions = relativize;
		if (fromAwake || maxMinions <= 0)
		{
			SetMinion(minionLeft, false);
			SetMinion(minionRight, false);
		}
	}

	/// <summary>
	/// Moves the whole battle so that its first player position is where the player stands now.
	/// </summary>
	public void RelativizePositions()
	{
		if (slices == null || slices.Length == 0 || slices[0].playerPosTr == null)
		{
			return;
		}
		Vector3 delta = GameManager.Instance.playerGO.transform.position - slices[0].playerPosTr.position;
		delta.y = 0f;
		transform.position += delta;
	}

	public void SaveUniqueData()
	{
		if (isUnique)
		{
			DataManager.SetGenericData("UniqueBattleWon_" + name, true);
		}
	}

	protected void SetMinion(GameObject minion, bool active)
	{
		if (minion == null)
		{
			return;
		}
		minion.SetActive(active);
		if (active)
		{
			minion.SendMessage("OnRevive", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Two minions fight when the count is two or more; one stands on the forced side, or a random
	/// one; never more than the spawner allows.
	/// </summary>
	void SetMinionsCount(int count)
	{
		minionsCount = Mathf.Clamp(count, 0, maxMinions);
		bool left = false;
		bool right = false;
		if (minionsCount >= 2)
		{
			left = true;
			right = true;
		}
		else if (minionsCount == 1)
		{
			if (forceLeftMinion)
			{
				left = true;
			}
			else if (forceRightMinion)
			{
				right = true;
			}
			else if (Random.Range(0, 2) == 0)
			{
				left = true;
			}
			else
			{
				right = true;
			}
		}
		SetMinion(minionLeft, left);
		SetMinion(minionRight, right);
	}

	void SetDifficulty(MonsterSpawner.SpawnDifficulty newDifficulty)
	{
		difficulty = newDifficulty;
	}

	void OnInitBattle(BattleData battleData)
	{
		currentSliceIdx = -1;
		forcedSequences = null;
		qteStep = -1;
		ResetSliceProgress();
	}

	protected void ResetSliceProgress()
	{
		sliceEnded = false;
		movesMade = 0;
		beastHitsTaken = 0;
		beastDamageTaken = 0;
		taps = 0;
		sequenceIdx = 0;
		moveIdx = 0;
	}

	/// <summary>
	/// The first call of a battle enters the first slice, each later one the next; the player and
	/// the beast take the slice's positions.
	/// </summary>
	void OnChangeSlice()
	{
		if (slices == null || slices.Length == 0)
		{
			return;
		}
		currentSliceIdx = Mathf.Min(currentSliceIdx + 1, slices.Length - 1);
		forcedSequences = null;
		ResetSliceProgress();
		BattleSliceData slice = CurrentSliceData;
		GameManager.Instance.playerGO.GetComponent<Character>().PlaceAt(slice.playerPosTr);
		Character beast = MainBeastCharacter();
		if (beast != null)
		{
			beast.PlaceAt(slice.beastPosTr);
		}
	}

	void OnStartCutscene()
	{
		if (introCutscene != null)
		{
			CutscenesManager.Instance.SendMessage("OnPlayCutscene", introCutscene);
		}
		else
		{
			GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.Fight);
		}
	}

	void OnForceSliceMoveSequence(MoveSequence[] sequences)
	{
		forcedSequences = sequences;
		sequenceIdx = 0;
		moveIdx = 0;
	}

	/// <summary>
	/// The beast's next move: the current sequence's moves in order, then the next sequence, round
	/// and round. Null when the slice has none.
	/// </summary>
	public MoveData NextBeastMove()
	{
		MoveSequence[] sequences = forcedSequences;
		if (sequences == null && CurrentSliceData != null)
		{
			sequences = CurrentSliceData.moveSequences;
		}
		if (sequences == null || sequences.Length == 0)
		{
			return null;
		}
		for (int tries = 0; tries < sequences.Length; tries++)
		{
			if (sequenceIdx >= sequences.Length)
			{
				sequenceIdx = 0;
				moveIdx = 0;
			}
			MoveSequence sequence = sequences[sequenceIdx];
			if (sequence != null && sequence.moves != null && moveIdx < sequence.moves.Length)
			{
				MoveData move = sequence.moves[moveIdx];
				currentMoveDelay = sequence.delayBetweenMoves;
				moveIdx++;
				if (moveIdx >= sequence.moves.Length)
				{
					moveIdx = 0;
					sequenceIdx++;
				}
				return move;
			}
			moveIdx = 0;
			sequenceIdx++;
		}
		return null;
	}

	// ---- slice end ----

	public void OnBeastHit(int damage)
	{
		beastHitsTaken++;
		beastDamageTaken += damage;
		CheckSliceEnd(false);
	}

	public void OnBeastMoveFinished()
	{
		movesMade++;
		CheckSliceEnd(true);
	}

	protected void CheckSliceEnd(bool afterMove)
	{
		BattleSliceData slice = CurrentSliceData;
		if (sliceEnded || currentSliceIdx < 0 || slice == null || slice.changeCutscene == null)
		{
			return;
		}
		Character beast = MainBeastCharacter();
		if (beast == null || beast.IsDead)
		{
			return;
		}
		float healthPerc = beast.HpMax > 0 ? 100f * beast.Hp / beast.HpMax : 0f;
		bool met = false;
		switch (slice.changeCondition)
		{
			case GameplaysManager.GameplayChangeConditions.MovesMade:
				met = movesMade >= slice.changeValue;
				break;
			case GameplaysManager.GameplayChangeConditions.BeastHitsTaken:
				met = beastHitsTaken >= slice.changeValue;
				break;
			case GameplaysManager.GameplayChangeConditions.BeastDamageTaken:
				met = beastDamageTaken >= slice.changeValue;
				break;
			case GameplaysManager.GameplayChangeConditions.BeastHealthUnderPerc:
				met = healthPerc < slice.changeValue;
				break;
			case GameplaysManager.GameplayChangeConditions.BeastHealthUnderPercAndAttack:
				met = afterMove && healthPerc < slice.changeValue;
				break;
		}
		if (met)
		{
			EndSlice();
		}
	}

	protected void EndSlice()
	{
		sliceEnded = true;
		CutscenesManager.Instance.SendMessage("OnPlayCutscene", CurrentSliceData.changeCutscene);
	}

	/// <summary>
	/// A tap in Pump or Resist; enough of them (the slice's change value) end the slice.
	/// </summary>
	void TouchInput()
	{
		BattleSliceData slice = CurrentSliceData;
		if (sliceEnded || slice == null)
		{
			return;
		}
		taps++;
		if (slice.changeCondition == GameplaysManager.GameplayChangeConditions.Other && slice.changeCutscene != null && taps >= slice.changeValue)
		{
			EndSlice();
		}
	}

	// ---- swipe QTE ----

	void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType)
	{
		// only a minion's kill QTE is swiped; other kill QTEs (a beast's finisher) have their own logic
		MinionFightDirector director = GetComponent<MinionFightDirector>();
		if (newGameplayType == GameplaysManager.GameplayTypes.KillQTE && director != null && director.QteMinion != null)
		{
			qteStep = 0;
			NewQteRequest();
		}
		else if (qteStep >= 0)
		{
			qteStep = -1;
			Manager<UIRoot>.Get().HideSwipeArrow();
		}
	}

	protected void NewQteRequest()
	{
		currentQteRequest = (PlayerFightLogic.PlayerAttackTypes)Random.Range(0, 8);
		qteEndTime = Now() + qteDuration;
		Manager<UIRoot>.Get().ShowSwipeArrow(currentQteRequest);
	}

	/// <summary>
	/// Two right swipes in time kill the QTE minion; a wrong one fails the QTE.
	/// </summary>
	void OnSwipeRequest(PlayerInputs.SwipeDirections dir)
	{
		if (qteStep < 0)
		{
			return;
		}
		if (dir != PlayerFightLogic.SwipeFor(currentQteRequest))
		{
			FailQte();
			return;
		}
		qteStep++;
		TutorialsManager.Instance.NotifyTutorial("Swipe_Tutorial", "TutorialSwipeComplete");
		if (qteStep == 1)
		{
			SendMessage("OnPlayerCorrectQte", SendMessageOptions.DontRequireReceiver);
			NewQteRequest();
			return;
		}
		SendMessage("OnPlayerCorrectQteTwo", SendMessageOptions.DontRequireReceiver);
		SendMessage("OnKillQteBeast", SendMessageOptions.DontRequireReceiver);
		EndQte();
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
	}

	protected void FailQte()
	{
		EndQte();
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
	}

	/// <summary>
	/// Back to the fight; the QTE state is cleared first so that it ends once.
	/// </summary>
	protected void EndQte()
	{
		qteStep = -1;
		GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.Fight);
		Manager<UIRoot>.Get().HideSwipeArrow();
	}

	void OnNotifyPlayerRevive()
	{
		if (mainBeastGO != null)
		{
			mainBeastGO.SendMessage("OnNotifyPlayerRevive", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnRespawnBattle()
	{
		currentSliceIdx = -1;
		forcedSequences = null;
		qteStep = -1;
		ResetSliceProgress();
	}

	void Update()
	{
		if (qteStep >= 0 && Now() > qteEndTime)
		{
			FailQte();
		}
	}
}
