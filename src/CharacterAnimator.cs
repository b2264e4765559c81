/*
 * Plays a beast's or minion's moves on its Animator and reports their progress back to the
 * character's logics, the way animation events would: OnAttackChargeReady when the charge is done,
 * ApplyDamage at each blow of the strike (OnThrowProjectile instead, for a throw), OnAttackFinished,
 * OnAttackReturnFinished after the return (or after being blocked), OnDefenseFinished and
 * OnSpecialOneFinished. The timing comes from the clip lengths set here divided by each move's
 * animation speed, on the master clock.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
	protected enum AnimKinds { Idle, Move, Charge, Attack, Return, BeingBlocked, Defense, Special }

	protected struct Callback
	{
		public float time;
		public string message;
		public object arg;
		public int animHash;
		public float animSpeed;
	}

	// clip lengths at speed 1, in seconds
	public float chargeLength = 0.8f;
	public float attackLength = 0.6f;
	public float returnLength = 0.6f;
	public float beingBlockedLength = 0.8f;
	public float defenseStartLength = 0.3f;
	public float defenseEndLength = 0.3f;
	public float crossFadeTime = 0.15f;

	protected Character character;
	protected Animator animator;
	protected AnimKinds currentKind = AnimKinds.Idle;
	protected List<Callback> callbacks = new List<Callback>();

	public bool IsAttackReturnAnim()
	{
		return currentKind == AnimKinds.Return;
	}

	public bool IsBeingBlockedAnim()
	{
		return currentKind == AnimKinds.BeingBlocked;
	}

	protected float Now()
	{
		return TimeManager.Instance.MasterSource.TotalTime;
	}

	protected static float Len(float length, float speed)
	{
		return length / (speed > 0 ? speed : 1f);
	}

	protected void Play(int hash, bool crossFade, float speed)
	{
		if (animator == null)
		{
			return;
		}
		animator.speed = speed > 0 ? speed : 1f;
		if (crossFade)
		{
			animator.CrossFade(hash, crossFadeTime);
		}
		else
		{
			animator.Play(hash);
		}
	}

	// A message (with its argument, or none) or, with no message, an animation to play after delay.
	protected void Schedule(float delay, string message, object arg, int animHash = 0, float animSpeed = 0f)
	{
		Callback c = new Callback();
		c.time = Now() + delay;
		c.message = message;
		c.arg = arg;
		c.animHash = animHash;
		c.animSpeed = animSpeed;
		callbacks.Add(c);
	}

	void OnStartNewMove()
	{
		MoveData move = character.CurrentMove;
		callbacks.Clear();
		if (move is AttackMoveData)
		{
			AttackMoveData attack = (AttackMoveData)move;
			currentKind = AnimKinds.Charge;
			Play(attack.ChargeAnimInt, attack.crossFadeCharge, attack.chargeSpeed);
			float ready = Len(chargeLength, attack.chargeSpeed);
			Schedule(ready, "OnNotifyChargeReady", attack);
			Schedule(ready, "OnAttackChargeReady", null);
		}
		else if (move is DefenseMoveData)
		{
			DefenseMoveData defense = (DefenseMoveData)move;
			currentKind = AnimKinds.Defense;
			Play(defense.AnimStartInt, true, defense.animStartSpeed);
			float loopStart = Len(defenseStartLength, defense.animStartSpeed);
			float loopEnd = loopStart + Random.Range(defense.minLoopDuration, defense.maxLoopDuration);
			Schedule(loopStart, null, null, defense.AnimLoopInt, defense.animLoopSpeed);
			Schedule(loopEnd, null, null, defense.AnimEndInt, defense.animEndSpeed);
			Schedule(loopEnd + Len(defenseEndLength, defense.animEndSpeed), "OnDefenseFinished", null);
		}
		else if (move is SpecialMoveData)
		{
			SpecialMoveData special = (SpecialMoveData)move;
			currentKind = AnimKinds.Special;
			Play(special.AnimInt, true, special.animSpeed);
			Schedule(special.duration, "OnSpecialOneFinished", null);
		}
		else if (move is GenericAnimData)
		{
			GenericAnimData anim = (GenericAnimData)move;
			currentKind = AnimKinds.Move;
			Play(anim.AnimInt, true, anim.animSpeed);
		}
	}

	void OnStartAttack()
	{
		OnStartNewMove();
	}

	/// <summary>
	/// The strike: one ApplyDamage per blow (at the end of each hit window), then OnAttackFinished.
	/// </summary>
	void OnStartAttackAnim()
	{
		AttackMoveData attack = character.CurrentMove as AttackMoveData;
		if (attack == null)
		{
			return;
		}
		callbacks.Clear();
		currentKind = AnimKinds.Attack;
		Play(attack.AttackAnimInt, true, attack.attackSpeed);
		float length = Len(attackLength, attack.attackSpeed);
		float firstHit = attack.firstHitMaxTime > 0 ? Len(attack.firstHitMaxTime, attack.attackSpeed) : length * 0.5f;
		float lastHit = firstHit;
		if (attack.throwTime >= 0)
		{
			// a throw has no blow: the ball leaves the hand at the move's throw time
			lastHit = Len(attack.throwTime, attack.attackSpeed);
			Schedule(lastHit, "OnThrowProjectile", null);
		}
		else
		{
			Schedule(firstHit, "ApplyDamage", null);
		}
		if (attack.throwTime < 0 && !attack.singleLongMove && attack.secondHitMaxTime > 0)
		{
			lastHit = Len(attack.secondHitMaxTime, attack.attackSpeed);
			Schedule(lastHit, "ApplyDamage", null);
		}
		Schedule(Mathf.Max(length, lastHit + 0.05f), "OnAttackFinished", null);
	}

	void OnStartAttackReturnAnim()
	{
		AttackMoveData attack = character.CurrentMove as AttackMoveData;
		if (attack == null)
		{
			return;
		}
		callbacks.Clear();
		currentKind = AnimKinds.Return;
		Play(attack.AttackReturnAnimInt, true, attack.returnSpeed);
		Schedule(Len(returnLength, attack.returnSpeed), "OnAttackReturnFinished", null);
	}

	/// <summary>
	/// The blocked recoil replaces the return; it ends like the return, after the move's block lock.
	/// </summary>
	public void PlayBeingBlocked(AttackMoveData attack)
	{
		callbacks.Clear();
		currentKind = AnimKinds.BeingBlocked;
		Play(attack.BeingBlockedAnimInt, true, attack.beingBlockedSpeed);
		Schedule(Len(beingBlockedLength, attack.beingBlockedSpeed) + attack.blockLockTime, "OnAttackReturnFinished", null);
	}

	void OnIdle()
	{
		PlayIdle(true);
	}

	void OnIstantIdle()
	{
		PlayIdle(false);
	}

	protected void PlayIdle(bool crossFade)
	{
		callbacks.Clear();
		currentKind = AnimKinds.Idle;
		GenericAnimData idle = character.CurrentIdleData;
		if (idle != null)
		{
			Play(idle.AnimInt, crossFade, idle.animSpeed);
		}
	}

	void OnForceAnimSpeed(float speed)
	{
		if (animator != null)
		{
			animator.speed = speed;
		}
	}

	void OnCharacterDied()
	{
		callbacks.Clear();
		currentKind = AnimKinds.Idle;
	}

	void Awake()
	{
		character = GetComponent<Character>();
		animator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Runs the due callbacks in time order; a callback may clear or add others.
	/// </summary>
	void Update()
	{
		float now = Now();
		while (true)
		{
			int due = -1;
			for (int i = 0; i < callbacks.Count; i++)
			{
				if (callbacks[i].time <= now && (due < 0 || callbacks[i].time < callbacks[due].time))
				{
					due = i;
				}
			}
			if (due < 0)
			{
				return;
			}
			Callback c = callbacks[due];
			callbacks.RemoveAt(due);
			if (c.message == null)
			{
				Play(c.animHash, true, c.animSpeed);
			}
			else if (c.arg != null)
			{
				SendMessage(c.message, c.arg, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				SendMessage(c.message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
