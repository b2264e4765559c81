/*
 * Schedules minion attacks around a main beast during a fight and decides when to switch to a kill
 * QTE. OnInitBattle resets the sequence, counters and timers, and caches Character components from
 * the BattleData on this object. The first switch to Fight then sets the first intervention time.
 * Each frame in Fight mode, Update runs PrepareNextIntervention and CheckQte once their times
 * pass, as long as a minion is active and the player is alive. OnCheckHealthChange arms the QTE
 * check, and after that no interventions are prepared until OnInitBattle. Every single-side attack
 * goes through OnRequestMinionAttack, which limits repeats per side.
 */
using UnityEngine;

public class MinionFightDirector : MonoBehaviour {

	// members
	protected int sequenceIdx;
	/// <summary>
	/// Index into currentAttackSequence.attacks. It advances only when an attack is launched and
	/// wraps to zero past the end.
	/// </summary>
	protected int sequenceAttackIdx;
	protected GameplaysManager gameplaysManager;
	protected Character playerChar;
	protected BattleData currentBattleData;
	protected MinionAttacksSequence currentAttackSequence;
	/// <summary>
	/// Game time of the next attack attempt. A value of zero or below means none is scheduled,
	/// because Update requires it to be positive.
	/// </summary>
	protected float nextInterventionTime = -1;
	/// <summary>
	/// Game time from which CheckQte runs every frame. OnCheckHealthChange sets it, and a revive
	/// pushes it back.
	/// </summary>
	protected float nextCheckQteTime = -1;
	protected Character mainBeastCharacter;
	protected Character leftMinionCharacter;
	protected Character rightMinionCharacter;
	/// <summary>
	/// Once true, interventions stop and OnCheckHealthChange stops recomputing, until OnInitBattle
	/// clears it.
	/// </summary>
	protected bool mustKillQte;
	protected GameObject qteMinion;
	protected bool isLeftQteMinion;
	/// <summary>
	/// Estimated player hits still needed to kill the beast, recomputed from health in
	/// OnCheckHealthChange.
	/// </summary>
	protected int blowsToKill = 20;
	protected bool specialIdleChecked;
	/// <summary>
	/// Lets only the first switch to Fight after OnInitBattle schedule the opening intervention.
	/// </summary>
	protected bool firstIntervention = true;
	/// <summary>
	/// Attacks in a row by each side. An attack on one side zeroes the other side's count.
	/// </summary>
	protected int consecutiveLeft;
	protected int consecutiveRight;

	// params
	public SpecialMoveData escapeMove;
	public SpecialMoveData minionLeftEntrance;
	public SpecialMoveData minionRightEntrance;
	public MinionAttacksSequence attackSequence;
	public float mainBeastDelay = 0.9f;
	/// <summary>
	/// Chooses whether IsAttacking or IsAttackingReady on an active minion blocks the QTE in
	/// CheckQte.
	/// </summary>
	public bool checkAlsoAttackReturnForQte;
	/// <summary>
	/// The next intervention lands exactly min or max seconds ahead, chosen with even odds, never
	/// at a time in between.
	/// </summary>
	public float minInterventionTime = 3f;
	public float maxInterventionTime = 6f;
	/// <summary>
	/// When true, DoubleCompanion attacks also show the block prompt flyer.
	/// </summary>
	public bool doubleMustBlock = true;

	// ref
	public GameObject QteMinion { get { return qteMinion; } }
	public bool IsLeftQteMinion { get { return isLeftQteMinion; } }

	/// <summary>
	/// Raises the gameplay changed event.
	/// </summary>
	/// <param name="newGameplayType">New gameplay type.</param>
	void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType) {
		// Forwards the mode change only to minions that exist, are active and are still alive.
		if (currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf && !leftMinionCharacter.IsDead) {
			currentBattleData.minionLeft.SendMessage("OnGameplayChanged", newGameplayType);
		}
		if (currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf && !rightMinionCharacter.IsDead) {
			currentBattleData.minionRight.SendMessage("OnGameplayChanged", newGameplayType);
		}
		if (newGameplayType == GameplaysManager.GameplayTypes.Fight && firstIntervention) {
			float currentTime = TimeManager.Instance.MasterSource.TotalTime;
			firstIntervention = false;
			// Even odds: the first attack comes at once or two seconds later.
			bool left = Random.Range(0, 2) == 0;
			if (left) {
				nextInterventionTime = currentTime;
			} else {
				nextInterventionTime = currentTime + 2f;
			}
		}
	}

	/// <summary>
	/// Raises the init battle event.
	/// </summary>
	void OnInitBattle() {
		sequenceIdx = 0;
		sequenceAttackIdx = 0;
		currentAttackSequence = attackSequence;
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		nextInterventionTime = -1;
		firstIntervention = true;
		mustKillQte = false;
		nextCheckQteTime = -1;
		qteMinion = null;
		blowsToKill = 20;
		consecutiveLeft = 0;
		consecutiveRight = 0;
		// Refreshes the cached Character components from the current BattleData. A null minion
		// slot keeps its previously cached component.
		mainBeastCharacter = currentBattleData.mainBeastGO.GetComponent<Character>();
		if (currentBattleData.minionLeft  != null) {
			leftMinionCharacter = currentBattleData.minionLeft.GetComponent<Character>();
		}
		if (currentBattleData.minionRight != null) {
			rightMinionCharacter = currentBattleData.minionRight.GetComponent<Character>();
		}
	}

	// decisions part
	void OnKillQteBeast() {
		// These forward QTE results to the minion CheckQte chose, so they need qteMinion to have
		// been set since OnInitBattle cleared it.
		qteMinion.SendMessage("OnDieQte");
	}
	void OnPlayerCorrectQte() {
		qteMinion.SendMessage("OnPlayerSuccessQte");
	}
	void OnPlayerCorrectQteTwo() {
		qteMinion.SendMessage("OnPlayerSuccessQteTwo");
	}
	public void OnCheckHealthChange(float newHealth, float maxHealth) {
		bool leftCheck = currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf;
		bool rightCheck = currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf;
		// Once armed, the latch stays set. With no active minion, the QTE is never armed.
		if (mustKillQte || (!leftCheck && !rightCheck)) return;
		// The integer cast truncates: health 95 with PlayerDamage 10 gives 9 blows.
		blowsToKill = (int)(newHealth / gameplaysManager.PlayerDamage);
		// Example: 10 blows at health 100 of max 300 arms the QTE (10 < 13 and 100 < 150). The
		// check time becomes now, so CheckQte runs on the next Update.
		mustKillQte = blowsToKill < 13 && newHealth < maxHealth * 0.5f;
		if (mustKillQte) {
			nextCheckQteTime = TimeManager.Instance.MasterSource.TotalTime;
		}
	}
	void CheckQte() {
		// The QTE starts only when the beast is idle or being blocked, no active minion is in the
		// selected attack state, and at least one active minion is idle. Otherwise the method
		// returns and is tried again next frame.
		bool isMainBeastIdle = mainBeastCharacter.IsIdle() || mainBeastCharacter.IsBeingBlocked;
		if (!isMainBeastIdle) return;
		if (checkAlsoAttackReturnForQte) {
			if (leftMinionCharacter != null && leftMinionCharacter.gameObject.activeSelf && leftMinionCharacter.IsAttacking) return;
			if (rightMinionCharacter != null && rightMinionCharacter.gameObject.activeSelf && rightMinionCharacter.IsAttacking) return;
		} else {
			if (leftMinionCharacter != null && leftMinionCharacter.gameObject.activeSelf && leftMinionCharacter.IsAttackingReady) return;
			if (rightMinionCharacter != null && rightMinionCharacter.gameObject.activeSelf && rightMinionCharacter.IsAttackingReady) return;
		}
		bool leftIsIdle = leftMinionCharacter != null && leftMinionCharacter.gameObject.activeSelf && leftMinionCharacter.IsIdle();
		bool rightIsIdle = rightMinionCharacter != null && rightMinionCharacter.gameObject.activeSelf && rightMinionCharacter.IsIdle();
		if (!leftIsIdle && !rightIsIdle) return;
		// When both minions are idle, the QTE minion is picked with even odds.
		if (leftIsIdle && rightIsIdle) {
			if (Random.Range(0, 2) == 0) {
				qteMinion = currentBattleData.minionLeft;
				isLeftQteMinion = true;
			} else {
				qteMinion = currentBattleData.minionRight;
				isLeftQteMinion = false;
			}
		} else if (leftIsIdle) {
			qteMinion = currentBattleData.minionLeft;
			isLeftQteMinion = true;
		} else {
			qteMinion = currentBattleData.minionRight;
			isLeftQteMinion = false;
		}
		currentBattleData.mainBeastGO.SendMessage("OnNotifyQte");
		// Once the gameplay leaves Fight, Update stops calling CheckQte, since it only acts in
		// Fight.
		gameplaysManager.SendMessage("OnChangeGameplay", GameplaysManager.GameplayTypes.KillQTE);
	}
	/// <summary>
	/// Prepares the next intervention.
	/// </summary>
	void PrepareNextIntervention() {
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		// This is read before the mustKillQte check, so sequenceAttackIdx must be a valid index
		// even when no attack follows.
		GameplaysManager.MinionAttackTypes attackType = currentAttackSequence.attacks[sequenceAttackIdx];
		// security checks if next attacks are possible
		bool canLaunchDueSequence = false;
		if (mustKillQte) return;
		bool leftAlive = currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf;
		bool rightAlive = currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf;
		bool leftCanAttack = leftAlive && !leftMinionCharacter.IsAttacking && !leftMinionCharacter.IsBeingBlocked;
		bool rightCanAttack = rightAlive && !rightMinionCharacter.IsAttacking && !rightMinionCharacter.IsBeingBlocked;
		// Each attack type has its own gate on the beast's and minions' states. When the gate is
		// closed, the method returns without advancing the sequence or the timer, so the same
		// attack is retried on the next frame.
		switch (attackType) {
		case GameplaysManager.MinionAttackTypes.SingleCompanionFree:
			canLaunchDueSequence = true;
			break;
		case GameplaysManager.MinionAttackTypes.SingleCompanion:
			canLaunchDueSequence = !mainBeastCharacter.IsAttackingReady;
			break;
		case GameplaysManager.MinionAttackTypes.Double:
			canLaunchDueSequence = mainBeastCharacter.IsAttackingCharge;
			break;
		case GameplaysManager.MinionAttackTypes.Triple:
			canLaunchDueSequence = mainBeastCharacter.IsAttackingCharge && leftCanAttack && rightCanAttack;
			break;
		case GameplaysManager.MinionAttackTypes.DoubleCompanion:
			canLaunchDueSequence = !mainBeastCharacter.IsAttackingReady && leftCanAttack && rightCanAttack;
			// If only one minion can attack, the double falls back to a single companion attack,
			// gated on the beast not being attack-ready.
			if (!leftCanAttack || !rightCanAttack) { // fallback
				canLaunchDueSequence = !mainBeastCharacter.IsAttackingReady;
				attackType = GameplaysManager.MinionAttackTypes.SingleCompanion;
			}
			break;
		}
		if (!canLaunchDueSequence) return;
		sequenceAttackIdx++;
		// Example: with three attacks and index 2, the increment gives 3, which is past the last
		// index, so it wraps to 0.
		if (sequenceAttackIdx > currentAttackSequence.attacks.Length-1) {
			sequenceAttackIdx = 0;
		}
		// random next time
		if (Random.Range(0, 2) == 0) {
			nextInterventionTime = currentTime + minInterventionTime;
		} else {
			nextInterventionTime = currentTime + maxInterventionTime;
		}
		// gather the new trigger time
		float nextTriggerTime = currentTime + mainBeastDelay;
		// launch
		specialIdleChecked = false;
		// SingleCompanionFree has no case here, so for it only the sequence index and the timer
		// advance.
		switch (attackType) {
		case GameplaysManager.MinionAttackTypes.SingleCompanion:
			// Also reached after the DoubleCompanion fallback. The side request may be switched by
			// OnRequestMinionAttack.
			if (!leftCanAttack && !rightCanAttack) return; // patch to avoid case no minion can attack case
			if (leftCanAttack && rightCanAttack) {
				// complex alternation gestion
				if (Random.Range(0, 2) == 0) OnRequestMinionAttack(true);
				else OnRequestMinionAttack(false);
			} else if (leftCanAttack) {
				OnRequestMinionAttack(true);
			} else {
				OnRequestMinionAttack(false);
			}
			currentBattleData.mainBeastGO.SendMessage("OnDelayNextAttack", nextTriggerTime);
			currentBattleData.SendMessage("OnNotifySingleCompanionAttack", SendMessageOptions.DontRequireReceiver);
			break;
		case GameplaysManager.MinionAttackTypes.Double:
			// Double sends only the left minion, 0.1 s from now.
			if (currentBattleData.minionLeft != null) currentBattleData.minionLeft.SendMessage("OnMinionAttack", currentTime + 0.1f);
			break;
		case GameplaysManager.MinionAttackTypes.Triple:
			// Both minions are non-null here, because this case's gate required both to be able to
			// attack.
			currentBattleData.minionLeft.SendMessage("OnMinionAttack", currentTime);
			currentBattleData.minionRight.SendMessage("OnMinionAttack", currentTime);
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("prepare_to_block"), false);
			nextTriggerTime += 0.15f;
			break;
		case GameplaysManager.MinionAttackTypes.DoubleCompanion:
			currentBattleData.minionLeft.SendMessage("OnMinionAttack", currentTime);
			currentBattleData.minionRight.SendMessage("OnMinionAttack", currentTime);
			if (doubleMustBlock) {
				Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("prepare_to_block"), false);
			}
			nextTriggerTime += 0.15f;
			currentBattleData.mainBeastGO.SendMessage("OnDelayNextAttack", nextTriggerTime);
			currentBattleData.SendMessage("OnNotifyDoubleAttack", SendMessageOptions.DontRequireReceiver);
			break;
		}
	}

	/// <summary>
	/// Raises the request minion attack event.
	/// </summary>
	/// <param name="left">If set to <c>true</c> left.</param>
	void OnRequestMinionAttack(bool left) {
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		// Does nothing if the requested minion is missing or dead.
		if (left ? (leftMinionCharacter == null || leftMinionCharacter.IsDead) : (rightMinionCharacter == null || rightMinionCharacter.IsDead)) return;
		if (left) {
			// A side attacks at most twice in a row while the other minion is alive and active,
			// and the third request goes to the other side. Example: three left requests give
			// left, left, right, ending with left 0 and right 1. The redirect cannot loop, because
			// the other side's counter is zero after this side attacked.
			if (consecutiveLeft < 2 || rightMinionCharacter == null || rightMinionCharacter.IsDead || !rightMinionCharacter.gameObject.activeSelf) {
				currentBattleData.minionLeft.SendMessage("OnMinionAttack", currentTime);
				consecutiveLeft++;
				consecutiveRight = 0;
			} else {
				OnRequestMinionAttack(false);
			}
		} else {
			if (consecutiveRight < 2 || leftMinionCharacter == null || leftMinionCharacter.IsDead || !leftMinionCharacter.gameObject.activeSelf) {
				currentBattleData.minionRight.SendMessage("OnMinionAttack", currentTime);
				consecutiveRight++;
				consecutiveLeft = 0;
			} else {
				OnRequestMinionAttack(true);
			}
		}
	}

	/// <summary>
	/// Raises the notify player revive event.
	/// </summary>
	void OnNotifyPlayerRevive() {
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		// Pushes pending timers out, 5 s for attacks and 3 s for the QTE check. Timers that are
		// not scheduled stay off.
		if (nextInterventionTime > 0) {
			nextInterventionTime = currentTime + 5f;
		}
		if (nextCheckQteTime > 0) {
			nextCheckQteTime = currentTime + 3f;
		}
		if (leftMinionCharacter != null && !leftMinionCharacter.IsDead) {
			currentBattleData.minionLeft.SendMessage("OnNotifyPlayerRevive", SendMessageOptions.DontRequireReceiver);
		}
		if (rightMinionCharacter != null && !rightMinionCharacter.IsDead) {
			currentBattleData.minionRight.SendMessage("OnNotifyPlayerRevive", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Awake is called when the script instance is being loaded.
	void Awake() {
		// BattleData must sit on this same object. mainBeastGO may be null at this point;
		// OnInitBattle reads the beast component again.
		currentBattleData = gameObject.GetComponent<BattleData>();
		if (currentBattleData.mainBeastGO != null) {
			mainBeastCharacter = currentBattleData.mainBeastGO.GetComponent<Character>();
		}
		gameplaysManager = GameplaysManager.Instance;
		playerChar = GameManager.Instance.playerGO.GetComponent<Character>();
	}
	
	// Update is called once per frame
	void Update() {
		// Nothing is scheduled or checked outside Fight mode or once both minions are inactive.
		if (gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight) {
			bool leftAlive = currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf;
			bool rightAlive = currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf;
			if (!leftAlive && !rightAlive) return;
			float currentTime = TimeManager.Instance.MasterSource.TotalTime;
			// Interventions fire strictly after their time, while QTE checks fire at it. Neither
			// fires while the player is dead.
			if (currentTime > nextInterventionTime && nextInterventionTime > 0 && !playerChar.IsDead) {
				PrepareNextIntervention();
			}
			if (currentTime >= nextCheckQteTime && nextCheckQteTime > 0 && !playerChar.IsDead) {
				CheckQte();
			}
		}
	}
}
