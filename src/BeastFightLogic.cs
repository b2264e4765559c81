/*
 * A beast's or minion's side of a battle, in the phase its gameplayType names (Fight, or Throw for
 * a beast's throwing logic; LogicsManager enables it then). The main beast plays the battle's moves
 * one after the other (BattleData.NextBeastMove), a minion attacks when its MinionFightDirector
 * asks. An attack charges, waits the move's charge time, strikes and returns; at each blow it
 * checks the player: an evade to the safe side dodges it, otherwise the blow goes to the player
 * (OnNotifyHit), and a raised shield turns the beast's return into a blocked recoil. A throw move
 * (throwTime set) throws its effect prefab, a pooled EposFireball that decides itself whether it
 * hits. The main beast's death wins the battle: OnBattleSuccess, KilledEnemy to the quests and the
 * final cutscene. A dead minion leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeastFightLogic : Logic
{
	/// <summary>
	/// The attack a minion makes when told to (OnMinionAttack).
	/// </summary>
	public AttackMoveData minionAttack;
	public float firstMoveDelay = 1.5f;
	public float reviveDelay = 2f;
	public float minionLeaveDelay = 1f;
	/// <summary>
	/// Where thrown balls leave from (the beast itself when unset), and the side targets a ball
	/// aimed at the Left or Right zone flies to; a centre ball flies to the player's projectile
	/// collider.
	/// </summary>
	public Transform throwStartTr;
	public Transform throwTargetLeft;
	public Transform throwTargetRight;

	protected Character character;
	protected CharacterAnimator characterAnim;
	protected Character playerChar;
	protected BattleData currentBattleData;
	protected float nextMoveTime = -1;
	protected float strikeTime = -1;
	protected float minionAttackTime = -1;
	protected bool stopped;
	protected int blowIdx;
	protected bool blocked;
	protected List<EposFireball> balls = new List<EposFireball>();

	protected float Now()
	{
		return TimeManager.Instance.MasterSource.TotalTime;
	}

	protected bool IsMainBeast()
	{
		return currentBattleData != null && currentBattleData.mainBeastGO == gameObject;
	}

	/// <summary>
	/// A minion is one of its battle's side fighters; it only attacks when told to.
	/// </summary>
	protected bool IsMinion()
	{
		return currentBattleData != null && (currentBattleData.minionLeft == gameObject || currentBattleData.minionRight == gameObject);
	}

	void OnInitBattle(BattleData battleData)
	{
		currentBattleData = battleData;
		stopped = false;
		nextMoveTime = Now() + firstMoveDelay;
		strikeTime = -1;
		minionAttackTime = -1;
	}

	protected void StartMove(MoveData move)
	{
		blowIdx = 0;
		blocked = false;
		strikeTime = -1;
		character.CurrentMove = move;
		SendMessage("OnStartNewMove");
	}

	protected void NextMove()
	{
		MoveData move = currentBattleData.NextBeastMove();
		if (move == null)
		{
			nextMoveTime = Now() + firstMoveDelay;
			return;
		}
		nextMoveTime = -1;
		StartMove(move);
		if (!(move is AttackMoveData) && !(move is DefenseMoveData) && !(move is SpecialMoveData))
		{
			// a plain animation (a roar, a step) plays through the pause before the next move
			nextMoveTime = Now() + currentBattleData.CurrentMoveDelay;
			currentBattleData.OnBeastMoveFinished();
		}
	}

	/// <summary>
	/// The move is over: back to idle, and the next one after the sequence's pause.
	/// </summary>
	protected void MoveDone()
	{
		SendMessage("OnIdle");
		strikeTime = -1;
		if (IsMinion())
		{
			return;
		}
		nextMoveTime = Now() + (currentBattleData != null ? currentBattleData.CurrentMoveDelay : firstMoveDelay);
		if (currentBattleData != null)
		{
			currentBattleData.OnBeastMoveFinished();
		}
	}

	// ---- animator callbacks ----

	/// <summary>
	/// Charged: the blow comes after the move's charge wait. In the evade tutorial, the player is
	/// first warned which way to go.
	/// </summary>
	void OnAttackChargeReady()
	{
		if (!enabled)
		{
			return;
		}
		AttackMoveData attack = character.CurrentMove as AttackMoveData;
		if (attack == null)
		{
			return;
		}
		if (TutorialsManager.Instance.InTutorial)
		{
			string warn = "FreezeWarnEvadeCenter";
			if (attack.correctEvade == Character.EvadeDirections.Left)
			{
				warn = "FreezeWarnEvadeLeft";
			}
			else if (attack.correctEvade == Character.EvadeDirections.Right)
			{
				warn = "FreezeWarnEvadeRight";
			}
			TutorialsManager.Instance.NotifyTutorial("Evade_Tutorial", warn);
		}
		strikeTime = Now() + Mathf.Max(0f, attack.chargeWaitTime);
	}

	/// <summary>
	/// A blow lands: dodged by an evade away from the blow's zone (toward correctEvade when the
	/// move names one), else sent to the player, who blocks it or takes it.
	/// </summary>
	void ApplyDamage()
	{
		if (!enabled || character.IsDead || playerChar.IsDead)
		{
			return;
		}
		AttackMoveData attack = character.CurrentMove as AttackMoveData;
		if (attack == null)
		{
			return;
		}
		Character.EvadeDirections zone = blowIdx == 0 ? attack.firstHitZone : attack.secondHitZone;
		blowIdx++;

		Character.EvadeDirections dir = playerChar.EvadingDir;
		bool dodged = playerChar.IsEvading() && !playerChar.IsHitDuringEvading() && dir != Character.EvadeDirections.None && dir != zone && (attack.correctEvade == Character.EvadeDirections.None || dir == attack.correctEvade);
		if (dodged)
		{
			GameplaysManager.Instance.SendMessage("OnComboEvade");
			TutorialsManager.Instance.NotifyTutorial("Evade_Tutorial", "EvadedInTutorial");
			return;
		}

		bool playerBlocks = playerChar.IsBlocking();
		GameplaysManager.HitByBeastData hitData;
		hitData.hitByMove = attack;
		hitData.beastGO = gameObject;
		hitData.characterComp = character;
		playerChar.SendMessage("OnNotifyHit", hitData);

		if (playerBlocks)
		{
			blocked = true;
			character.SetBeingBlocked();
			characterAnim.PlayBeingBlocked(attack);
			return;
		}
		if (CameraManager.Instance != null)
		{
			CameraManager.Instance.StartShake(attack.shakeType, attack.shakeIntensity, attack.shakeDuration, attack.shakeSmoothStart, attack.shakeSmoothEnd, true, true);
		}
	}

	/// <summary>
	/// A throw move's ball leaves: a free ball of the pool (or a new copy of the move's effect
	/// prefab) flies toward the target of the move's first hit zone, carrying the move's damage.
	/// </summary>
	void OnThrowProjectile()
	{
		AttackMoveData attack = character.CurrentMove as AttackMoveData;
		if (!enabled || attack == null || attack.effectPrefab == null || character.IsDead)
		{
			return;
		}
		EposFireball ball = null;
		for (int i = 0; i < balls.Count && ball == null; i++)
		{
			if (!balls[i].gameObject.activeSelf)
			{
				ball = balls[i];
			}
		}
		if (ball == null)
		{
			ball = ((GameObject)Instantiate(attack.effectPrefab)).GetComponent<EposFireball>();
			balls.Add(ball);
		}
		Transform target = GameManager.Instance.playerGO.GetComponent<WorldPlayer>().projectilesCollider.transform;
		float pan = 0f;
		if (attack.firstHitZone == Character.EvadeDirections.Left && throwTargetLeft != null)
		{
			target = throwTargetLeft;
			pan = -0.5f;
		}
		else if (attack.firstHitZone == Character.EvadeDirections.Right && throwTargetRight != null)
		{
			target = throwTargetRight;
			pan = 0.5f;
		}
		ball.attackMoveData = attack;
		ball.gameObject.SetActive(true);
		ball.Throw(throwStartTr != null ? throwStartTr : transform, target);
		SendMessage("OnPlayBeastThrowSwish", pan, SendMessageOptions.DontRequireReceiver);
	}

	void OnAttackFinished()
	{
		if (!enabled || blocked)
		{
			return;
		}
		SendMessage("OnStartAttackReturnAnim");
	}

	void OnAttackReturnFinished()
	{
		if (!enabled)
		{
			return;
		}
		MoveDone();
	}

	/// <summary>
	/// After a defense the beast answers with its counter move, if it has one.
	/// </summary>
	void OnDefenseFinished()
	{
		if (!enabled)
		{
			return;
		}
		DefenseMoveData defense = character.CurrentMove as DefenseMoveData;
		if (defense != null && defense.counterMoveData != null)
		{
			StartMove(defense.counterMoveData);
			return;
		}
		MoveDone();
	}

	void OnSpecialOneFinished()
	{
		if (!enabled)
		{
			return;
		}
		MoveDone();
	}

	// ---- orders from the battle ----

	void OnDelayNextAttack(float time)
	{
		if (nextMoveTime < time)
		{
			nextMoveTime = time;
		}
	}

	void OnMinionAttack(float time)
	{
		minionAttackTime = time;
	}

	void OnStopBeastAttacking()
	{
		stopped = true;
	}

	void OnRestartBeastAttacking()
	{
		stopped = false;
		nextMoveTime = Now() + firstMoveDelay;
	}

	void OnNotifyPlayerRevive()
	{
		minionAttackTime = -1;
		strikeTime = -1;
		if (!character.IsDead)
		{
			SendMessage("OnIdle");
		}
		if (!IsMinion())
		{
			nextMoveTime = Now() + reviveDelay;
		}
	}

	/// <summary>
	/// A minion's kill QTE starts: the main beast stands still until the fight resumes.
	/// </summary>
	void OnNotifyQte()
	{
		strikeTime = -1;
		SendMessage("OnIstantIdle");
		nextMoveTime = Now() + reviveDelay;
	}

	void OnDieQte()
	{
		character.OnHealthDamage(character.Hp);
	}

	void OnPlayerSuccessQte()
	{
		SendMessage("PlayBeastSufferSound", true, SendMessageOptions.DontRequireReceiver);
	}

	void OnPlayerSuccessQteTwo()
	{
		SendMessage("PlayBeastSufferSound", true, SendMessageOptions.DontRequireReceiver);
	}

	void OnRespawnBattle()
	{
		stopped = false;
		nextMoveTime = -1;
		strikeTime = -1;
		minionAttackTime = -1;
		SendMessage("OnRevive", true);
		SendMessage("OnIstantIdle");
	}

	// ---- death ----

	void OnCharacterDied()
	{
		strikeTime = -1;
		nextMoveTime = -1;
		QuestManager.Instance.Notify("KilledEnemy", character.id);
		if (!IsMainBeast())
		{
			// on the manager: this logic is disabled while its minion is dead
			GameManager.Instance.StartCoroutine(LeaveBattle());
			return;
		}
		GameObject.FindGameObjectWithTag("GameManagers").SendMessage("OnBattleSuccess");
		if (currentBattleData.finalCutscene != null)
		{
			CutscenesManager.Instance.SendMessage("OnPlayCutscene", currentBattleData.finalCutscene);
		}
		else
		{
			GameplaysManager.Instance.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);
		}
	}

	/// <summary>
	/// A dead minion leaves the battle a moment after its fall, unless it was revived meanwhile.
	/// </summary>
	IEnumerator LeaveBattle()
	{
		yield return new WaitForSeconds(minionLeaveDelay);
		if (character.IsDead)
		{
			gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		nextMoveTime = Now() + firstMoveDelay;
	}

	void OnDisable()
	{
		strikeTime = -1;
		if (character != null && !character.IsDead)
		{
			SendMessage("OnIstantIdle", SendMessageOptions.DontRequireReceiver);
		}
	}

	void Awake()
	{
		characterGO = gameObject;
		character = GetComponent<Character>();
		characterAnim = GetComponent<CharacterAnimator>();
		playerChar = GameManager.Instance.playerGO.GetComponent<Character>();
		if (transform.parent != null)
		{
			currentBattleData = transform.parent.GetComponent<BattleData>();
		}
	}

	void Update()
	{
		// only this logic's phase (Fight, or Throw on a throwing beast) of its own battle: before it
		// starts, the beast waits
		GameplaysManager gameplaysManager = GameplaysManager.Instance;
		if (character.IsDead || playerChar.IsDead || currentBattleData == null || gameplaysManager.CurrentBattleData != currentBattleData || gameplaysManager.currentGameplayType != gameplayType)
		{
			return;
		}
		float now = Now();
		if (strikeTime > 0 && now >= strikeTime)
		{
			strikeTime = -1;
			SendMessage("OnStartAttackAnim");
		}
		if (stopped || !character.IsIdle())
		{
			return;
		}
		if (IsMinion())
		{
			if (minionAttackTime > 0 && now >= minionAttackTime && minionAttack != null)
			{
				minionAttackTime = -1;
				StartMove(minionAttack);
			}
			return;
		}
		if (nextMoveTime > 0 && now >= nextMoveTime)
		{
			NextMove();
		}
	}
}
