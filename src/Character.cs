/*
 * A fighter's body and state, shared by the player, the beasts and their minions. It keeps health,
 * shield energy and the sword's power charge, and the phase of what the character is doing: idle,
 * an attack (charge, ready, strike, return), being blocked, a defense, blocking, evading or
 * reeling from a hit. The fight logics set these phases; the messages the engine delivers (heal,
 * damage, revive, move starts and animation callbacks) update them here. Every health or shield
 * change is broadcast to the UI (UpdateHealthBars, UpdateShieldUI; the player's health also to the
 * world HUD's status bar), and a death is told to the sibling logics with OnCharacterDied.
 */
using System;
using UnityEngine;

public class Character : MonoBehaviour
{
	public enum ID { Nanook, Sepron, BlackWolf, HungryWolf, GoblinChief, IceMarauder, IceMarauderRanger, Crab, CrabBoss,
		FishPirate, FishCorsair, FishPirateCaptain, DailyCorsair, DailyFishPirate, DailyMarauderRanger, Mosquito, BlueMosquito }

	public enum EvadeDirections { None, Left, Right }

	protected enum States { Idle, Moving, AttackCharge, AttackReady, Attack, AttackReturn, BeingBlocked, Defending, Blocking, Evading, EvadeReturn, Hit, Dead }

	public ID id;
	public bool isBoss;
	/// <summary>
	/// Health a beast or minion starts each battle with; the player's comes from SetHp.
	/// </summary>
	public int startHp = 100;
	public Transform rootTr;
	/// <summary>
	/// When false (the player riding a boat), the character never writes its own transform.
	/// </summary>
	public bool updateTransform = true;
	public Vector3 runeFxOffset = new Vector3(0f, 1f, 0f);
	public bool weakToFire;
	public bool weakToIce;
	/// <summary>
	/// Seconds an evade takes to reach its full extent, and to come back after the release.
	/// </summary>
	public float evadeMaxTime = 0.15f;
	public float evadeReturnTime = 0.2f;

	protected int hp;
	protected int hpMax;
	protected int shieldEnergy;
	protected int shieldEnergyMax;
	protected int powerChargeLevel = -1;
	protected bool isDead;
	protected float deadTime = -1;
	protected bool unhittable;
	protected MoveData currentMove;
	protected GenericAnimData currentIdleData;

	protected States state = States.Idle;
	protected float stateStartTime;
	protected float stateEndTime = -1;
	protected EvadeDirections evadingDir = EvadeDirections.None;
	protected bool hitDuringEvading;
	protected float blockStartTime = -1;

	public static string GetNameFromID(ID characterID)
	{
		switch (characterID)
		{
			case ID.BlackWolf:
				return "Dark Fang";
			case ID.HungryWolf:
				return "Hungry Wolf";
			case ID.GoblinChief:
				return "Krazbal";
			case ID.IceMarauder:
				return "Ice Marauder";
			case ID.IceMarauderRanger:
			case ID.DailyMarauderRanger:
				return "Ice Marauder Ranger";
			case ID.CrabBoss:
				return "Titan Crab";
			case ID.FishPirate:
			case ID.DailyFishPirate:
				return "Fish Pirate";
			case ID.FishCorsair:
			case ID.DailyCorsair:
				return "Fish Corsair";
			case ID.FishPirateCaptain:
				return "Shark-Eye";
			case ID.BlueMosquito:
				return "Blue Mosquito";
		}
		return characterID.ToString();
	}

	// ---- state read by the UI and the fight code ----

	public string CharacterName
	{
		get { return GetNameFromID(id); }
	}

	public int Hp
	{
		get { return hp; }
	}

	public int HpMax
	{
		get { return hpMax; }
	}

	public int ShieldEnergy
	{
		get { return shieldEnergy; }
	}

	/// <summary>
	/// -1 while the sword is not charging, then 0 to 3 as the charge grows.
	/// </summary>
	public int PowerChargeLevel
	{
		get { return powerChargeLevel; }
		set { powerChargeLevel = Mathf.Clamp(value, -1, 3); }
	}

	public bool IsDead
	{
		get { return isDead; }
		set
		{
			isDead = value;
			if (!isDead)
			{
				deadTime = -1;
				if (state == States.Dead)
				{
					SetState(States.Idle);
				}
			}
		}
	}

	/// <summary>
	/// Game time of the death, -1 while alive.
	/// </summary>
	public float DeadTime
	{
		get { return deadTime; }
	}

	public MoveData CurrentMove
	{
		get { return currentMove; }
		set { currentMove = value; }
	}

	public GenericAnimData CurrentIdleData
	{
		get { return currentIdleData; }
		set { currentIdleData = value; }
	}

	public EvadeDirections EvadingDir
	{
		get { return IsEvading() ? evadingDir : EvadeDirections.None; }
	}

	public bool IsAttacking
	{
		get { return state == States.AttackCharge || state == States.AttackReady || state == States.Attack || state == States.AttackReturn; }
	}

	/// <summary>
	/// The charged blow is about to fall or is falling.
	/// </summary>
	public bool IsAttackingReady
	{
		get { return state == States.AttackReady || state == States.Attack; }
	}

	public bool IsAttackingCharge
	{
		get { return state == States.AttackCharge; }
	}

	public bool IsBeingBlocked
	{
		get { return state == States.BeingBlocked; }
	}

	public bool IsDefending
	{
		get { return state == States.Defending; }
	}

	public bool IsUnhittable
	{
		get { return unhittable; }
	}

	public bool IsHit
	{
		get { return state == States.Hit; }
	}

	public float BlockStartTime
	{
		get { return blockStartTime; }
	}

	public bool IsIdle()
	{
		return state == States.Idle && !isDead;
	}

	public bool IsEvading()
	{
		return state == States.Evading || state == States.EvadeReturn;
	}

	public bool IsEvadingMax()
	{
		return state == States.Evading && Now() - stateStartTime >= evadeMaxTime;
	}

	public bool IsHitDuringEvading()
	{
		return hitDuringEvading;
	}

	public bool IsBlocking()
	{
		return state == States.Blocking && shieldEnergy > 0;
	}

	public float GetShieldPercent()
	{
		if (shieldEnergyMax <= 0)
		{
			return 0f;
		}
		return 100f * shieldEnergy / shieldEnergyMax;
	}

	public Vector3 GetRuneFxOffset()
	{
		return runeFxOffset;
	}

	public bool WeakToFire()
	{
		return weakToFire;
	}

	public bool WeakToIce()
	{
		return weakToIce;
	}

	protected float Now()
	{
		return TimeManager.Instance.MasterSource.TotalTime;
	}

	protected bool IsPlayer()
	{
		return GameManager.Instance != null && GameManager.Instance.playerGO == gameObject;
	}

	protected void SetState(States newState)
	{
		state = newState;
		stateStartTime = Now();
		stateEndTime = -1;
	}

	// ---- health and shield ----

	public void SetHp(int newHp, int max)
	{
		hpMax = max;
		hp = Mathf.Clamp(newHp, 0, hpMax);
		UpdateHealthUI();
	}

	public void OnSetShieldEnergy(int value, int max)
	{
		shieldEnergyMax = max;
		shieldEnergy = Mathf.Clamp(value, 0, shieldEnergyMax);
		UpdateShieldUI();
	}

	public void OnRestoreHealth()
	{
		hp = hpMax;
		UpdateHealthUI();
	}

	public void OnForceHealthTo(int value)
	{
		hp = Mathf.Clamp(value, 0, hpMax);
		UpdateHealthUI();
	}

	/// <summary>
	/// Senders pass the amount as an int or as a float, so both are taken.
	/// </summary>
	void OnHeal(object amount)
	{
		if (isDead)
		{
			return;
		}
		int value = Mathf.RoundToInt(Convert.ToSingle(amount));
		hp = Mathf.Clamp(hp + value, 0, hpMax);
		UpdateHealthUI();
	}

	void OnHealShield(int amount)
	{
		shieldEnergy = Mathf.Clamp(shieldEnergy + amount, 0, shieldEnergyMax);
		UpdateShieldUI();
	}

	void OnResetHealth(int max)
	{
		hpMax = max;
		hp = max;
		UpdateHealthUI();
	}

	void OnResetHealthOnlyMax(int max)
	{
		hpMax = max;
		hp = Mathf.Min(hp, hpMax);
		UpdateHealthUI();
	}

	void OnResetShieldEnergy(int max)
	{
		shieldEnergyMax = max;
		shieldEnergy = max;
		UpdateShieldUI();
	}

	void OnResetShieldEnergyOnlyMax(int max)
	{
		shieldEnergyMax = max;
		shieldEnergy = Mathf.Min(shieldEnergy, shieldEnergyMax);
		UpdateShieldUI();
	}

	/// <summary>
	/// Takes damage off the health; at zero the character dies.
	/// </summary>
	public void OnHealthDamage(int damage)
	{
		if (isDead || damage <= 0)
		{
			return;
		}
		hp = Mathf.Max(0, hp - damage);
		UpdateHealthUI();
		if (hp == 0)
		{
			Die();
		}
	}

	/// <summary>
	/// Takes shield energy off; a shield at zero is broken and stops blocking.
	/// </summary>
	public void DamageShield(int damage)
	{
		if (damage <= 0)
		{
			return;
		}
		shieldEnergy = Mathf.Max(0, shieldEnergy - damage);
		if (shieldEnergy == 0 && state == States.Blocking)
		{
			SetState(States.Idle);
		}
		UpdateShieldUI();
	}

	protected void Die()
	{
		isDead = true;
		deadTime = Now();
		powerChargeLevel = -1;
		evadingDir = EvadeDirections.None;
		SetState(States.Dead);
		SendMessage("OnCharacterDied", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Back to life; with restoreHealth the health is full again, otherwise it is left as it is.
	/// </summary>
	void OnRevive(bool restoreHealth)
	{
		isDead = false;
		deadTime = -1;
		unhittable = false;
		hitDuringEvading = false;
		powerChargeLevel = -1;
		SetState(States.Idle);
		if (restoreHealth)
		{
			hp = hpMax;
		}
		UpdateHealthUI();
	}

	void OnInitBattle(BattleData battleData)
	{
		powerChargeLevel = -1;
		hitDuringEvading = false;
		unhittable = false;
		if (!IsPlayer())
		{
			hpMax = startHp;
			OnRevive(true);
			return;
		}
		if (!isDead)
		{
			SetState(States.Idle);
		}
	}

	void OnCancelFreezeTime()
	{
		if (state == States.Hit)
		{
			SetState(States.Idle);
		}
	}

	void OnNotifyUnhittable(bool value)
	{
		unhittable = value;
	}

	protected void UpdateHealthUI()
	{
		if (GameManager.Instance != null && GameManager.Instance.uiGO != null)
		{
			GameManager.Instance.uiGO.BroadcastMessage("UpdateHealthBars", this, SendMessageOptions.DontRequireReceiver);
		}
		// the world HUD shows the player's health in its status bar
		if (IsPlayer() && WorldGame.Instance != null && WorldGame.Instance.HUD != null)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		}
	}

	protected void UpdateShieldUI()
	{
		if (IsPlayer() && GameManager.Instance.uiGO != null)
		{
			GameManager.Instance.uiGO.BroadcastMessage("UpdateShieldUI", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	// ---- player actions, set by PlayerFightLogic ----

	public void StartBlock()
	{
		if (isDead || shieldEnergy <= 0)
		{
			return;
		}
		SetState(States.Blocking);
		blockStartTime = stateStartTime;
	}

	public void EndBlock()
	{
		if (state == States.Blocking)
		{
			SetState(States.Idle);
		}
	}

	public void StartEvade(EvadeDirections dir)
	{
		if (isDead || dir == EvadeDirections.None)
		{
			return;
		}
		evadingDir = dir;
		hitDuringEvading = false;
		SetState(States.Evading);
	}

	/// <summary>
	/// Releasing the evade of that side brings the character back over evadeReturnTime.
	/// </summary>
	public void EndEvade(EvadeDirections dir)
	{
		if (state == States.Evading && dir == evadingDir)
		{
			SetState(States.EvadeReturn);
			stateEndTime = stateStartTime + evadeReturnTime;
		}
	}

	/// <summary>
	/// Reeling from a hit for lockTime seconds, during which the player cannot act.
	/// </summary>
	public void StartHit(float lockTime)
	{
		if (isDead)
		{
			return;
		}
		hitDuringEvading = IsEvading();
		SetState(States.Hit);
		stateEndTime = stateStartTime + lockTime;
	}

	/// <summary>
	/// Puts the character on a battle position, unless something else owns its transform.
	/// </summary>
	public void PlaceAt(Transform target)
	{
		if (!updateTransform || target == null)
		{
			return;
		}
		transform.position = target.position;
		transform.rotation = target.rotation;
	}

	void OnUpdateHeight(float y)
	{
		if (!updateTransform)
		{
			return;
		}
		Vector3 pos = transform.position;
		pos.y = y;
		transform.position = pos;
	}

	// ---- beast and minion phases: the move starts and the animator's callbacks ----

	void OnStartNewMove()
	{
		if (isDead)
		{
			return;
		}
		if (currentMove is AttackMoveData)
		{
			SetState(States.AttackCharge);
		}
		else if (currentMove is DefenseMoveData)
		{
			SetState(States.Defending);
		}
		else if (currentMove is SpecialMoveData)
		{
			SetState(States.Moving);
		}
		else
		{
			SetState(States.Idle);
		}
		if (currentMove != null && currentMove.customSound != null && currentMove.customSound.audioclip != null)
		{
			SendMessage("OnPlayMoveCustomSound", currentMove.customSound, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnStartAttack()
	{
		OnStartNewMove();
	}

	void OnAttackChargeReady()
	{
		if (state == States.AttackCharge)
		{
			SetState(States.AttackReady);
		}
	}

	void OnStartAttackAnim()
	{
		if (!isDead)
		{
			SetState(States.Attack);
		}
	}

	void OnStartAttackReturnAnim()
	{
		if (!isDead)
		{
			SetState(States.AttackReturn);
		}
	}

	public void SetBeingBlocked()
	{
		if (!isDead)
		{
			SetState(States.BeingBlocked);
		}
	}

	void OnIdle()
	{
		if (!isDead)
		{
			SetState(States.Idle);
		}
	}

	void OnIstantIdle()
	{
		OnIdle();
	}

	void OnSpecialOneFinished()
	{
		if (state == States.Moving)
		{
			SetState(States.Idle);
		}
	}

	void Awake()
	{
		hpMax = startHp;
		hp = startHp;
	}

	void Update()
	{
		if (stateEndTime > 0 && Now() >= stateEndTime)
		{
			stateEndTime = -1;
			if (state == States.EvadeReturn || state == States.Hit)
			{
				hitDuringEvading = false;
				SetState(States.Idle);
			}
		}
	}
}
