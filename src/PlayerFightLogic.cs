/*
 * The player's side of a battle, on the player object. It turns the fight inputs into actions on
 * the player's Character: a sword tap strikes the beast, holding the sword charges it (levels 0 to
 * 3) for a stronger strike on release, the shield blocks while it has energy (a block made just
 * before the blow is perfect), and the arrows evade left or right. It resolves the beast's blows
 * (OnNotifyHit) into shield or health damage (and the blow's poison or curse) and tells GameplaysManager, the battle and the
 * tutorials what happened; the player's death goes to GameplaysManager as OnPlayerDead. Swipes are
 * passed to the battle's QTE.
 */
using UnityEngine;

public class PlayerFightLogic : Logic
{
	public enum PlayerAttackTypes { downUp, UpDown, leftToRight, rightToLeft, leftToUp, leftToDown, rightToUp, rightToDown }
	public enum HitDirections { CenterCenter, CenterLeft, CenterRight, LeftLeft, RightRight }
	public enum HitTypes { Normal, Heavy }

	/// <summary>
	/// Hit reactions; the one matching the blow's direction and type is played.
	/// </summary>
	public HitData[] hitDatas;
	/// <summary>
	/// Holding the sword this long starts the charge (level 0); each step later adds a level.
	/// </summary>
	public float chargeStartDelay = 0.35f;
	public float chargeStepTime = 0.45f;
	/// <summary>
	/// A block raised at most this long before the blow is perfect.
	/// </summary>
	public float perfectBlockTime = 0.25f;
	public float defaultHitLockTime = 0.6f;

	protected Character character;
	protected Animator playerAnimator;
	protected BattleData currentBattleData;
	protected bool swordHeld;
	protected float swordPressTime = -1;

	public static PlayerInputs.SwipeDirections SwipeFor(PlayerAttackTypes attackType)
	{
		switch (attackType)
		{
			case PlayerAttackTypes.leftToRight:
				return PlayerInputs.SwipeDirections.Right;
			case PlayerAttackTypes.UpDown:
				return PlayerInputs.SwipeDirections.Down;
			case PlayerAttackTypes.downUp:
				return PlayerInputs.SwipeDirections.Up;
			case PlayerAttackTypes.rightToUp:
				return PlayerInputs.SwipeDirections.ToUpLeft;
			case PlayerAttackTypes.leftToUp:
				return PlayerInputs.SwipeDirections.ToUpRight;
			case PlayerAttackTypes.rightToDown:
				return PlayerInputs.SwipeDirections.ToDownLeft;
			case PlayerAttackTypes.leftToDown:
				return PlayerInputs.SwipeDirections.ToDownRight;
		}
		return PlayerInputs.SwipeDirections.Left;
	}

	protected float Now()
	{
		return TimeManager.Instance.MasterSource.TotalTime;
	}

	protected GameplaysManager.GameplayTypes CurrentGameplay()
	{
		return GameplaysManager.Instance.currentGameplayType;
	}

	/// <summary>
	/// The sword works in the Fight phase only.
	/// </summary>
	protected bool CanAttack()
	{
		return CurrentGameplay() == GameplaysManager.GameplayTypes.Fight && !character.IsDead && !character.IsHit;
	}

	/// <summary>
	/// Shield and evade also work while the beast throws or during a kill QTE.
	/// </summary>
	protected bool CanDefend()
	{
		GameplaysManager.GameplayTypes g = CurrentGameplay();
		bool fighting = g == GameplaysManager.GameplayTypes.Fight || g == GameplaysManager.GameplayTypes.Throw || g == GameplaysManager.GameplayTypes.KillQTE;
		return fighting && !character.IsDead && !character.IsHit;
	}

	/// <summary>
	/// A battle starts: the collider thrown balls hit goes on (the world turns it off again).
	/// </summary>
	void OnInitBattle(BattleData battleData)
	{
		currentBattleData = battleData;
		swordHeld = false;
		GetComponent<WorldPlayer>().projectilesCollider.SetActive(true);
	}

	// ---- sword ----

	void OnSwordRequest()
	{
		if (!CanAttack() || character.IsBlocking() || character.IsEvading())
		{
			return;
		}
		swordHeld = true;
		swordPressTime = Now();
	}

	void OnSwordRelease()
	{
		if (!swordHeld)
		{
			return;
		}
		swordHeld = false;
		if (CanAttack())
		{
			Strike();
		}
		character.PowerChargeLevel = -1;
		SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// One sword blow at the current charge: combo (a critical on its prize), the sword damage and
	/// the runes' bonuses go to the beast, unless it is defending or cannot be hit.
	/// </summary>
	protected void Strike()
	{
		int chargeLevel = character.PowerChargeLevel;
		SendMessage("PlaySwordSwish", chargeLevel >= 0, SendMessageOptions.DontRequireReceiver);
		if (currentBattleData == null || currentBattleData.mainBeastGO == null)
		{
			return;
		}
		Character beast = currentBattleData.mainBeastGO.GetComponent<Character>();
		if (beast == null || beast.IsDead || beast.IsUnhittable)
		{
			return;
		}
		if (beast.IsDefending)
		{
			beast.SendMessage("OnPlayBeastBlockSound", SendMessageOptions.DontRequireReceiver);
			return;
		}

		GameplaysManager gameplaysManager = GameplaysManager.Instance;
		bool critical = gameplaysManager.CheckCombo() > 0;
		float damage = critical ? gameplaysManager.PlayerCriticalDamage : gameplaysManager.PlayerDamage;
		Vector3 textPos = beast.transform.position + Vector3.up * 2f;
		int bonus = RuneOfFire.CheckActivation(beast, chargeLevel, textPos) + RuneOfIce.CheckActivation(beast, chargeLevel, textPos);
		bonus += RuneOfLeech.CheckActivation(beast, chargeLevel) + RuneOfTheFencer.CheckActivation(beast, chargeLevel) + RuneOfTheFighter.CheckActivation(beast, chargeLevel);
		int total = (int)damage + bonus;

		beast.OnHealthDamage(total);
		beast.SendMessage("PlayBeastSufferSound", false, SendMessageOptions.DontRequireReceiver);
		SendMessage("PlayHitEnemySound", SendMessageOptions.DontRequireReceiver);

		if (!beast.IsDead)
		{
			currentBattleData.OnBeastHit(total);
			MinionFightDirector director = currentBattleData.GetComponent<MinionFightDirector>();
			if (director != null)
			{
				director.OnCheckHealthChange(beast.Hp, beast.HpMax);
			}
		}

		if (chargeLevel >= 0)
		{
			TutorialsManager.Instance.NotifyTutorial("ChargedAttack_Tutorial", "ChargedAttackedInTutorial");
		}
		else
		{
			TutorialsManager.Instance.NotifyTutorial("Attack_Tutorial", "AttackedInTutorial");
		}
	}

	/// <summary>
	/// While the sword is held the charge grows; levels 1 to 3 light the sword's charge effect.
	/// </summary>
	protected void UpdateCharge()
	{
		if (!swordHeld)
		{
			return;
		}
		if (!CanAttack())
		{
			swordHeld = false;
			character.PowerChargeLevel = -1;
			SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);
			return;
		}
		float held = Now() - swordPressTime;
		int level = -1;
		if (held >= chargeStartDelay)
		{
			level = Mathf.Min(3, (int)((held - chargeStartDelay) / chargeStepTime));
		}
		if (level == character.PowerChargeLevel)
		{
			return;
		}
		character.PowerChargeLevel = level;
		if (level == 0)
		{
			SendMessage("PlayHumanEffort", SendMessageOptions.DontRequireReceiver);
		}
		else if (level > 0)
		{
			SendMessage("SwordChargeLv" + level, SendMessageOptions.DontRequireReceiver);
		}
	}

	// ---- shield and evade ----

	void OnBlockRequest()
	{
		if (!CanDefend() || character.ShieldEnergy <= 0)
		{
			return;
		}
		character.StartBlock();
		SendMessage("PlayRaiseShieldSound", SendMessageOptions.DontRequireReceiver);
	}

	void OnBlockRelease()
	{
		character.EndBlock();
	}

	void OnEvadeRequest(Character.EvadeDirections dir)
	{
		if (!CanDefend() || dir == Character.EvadeDirections.None)
		{
			return;
		}
		character.EndBlock();
		character.StartEvade(dir);
		SendMessage("PlayEvade", SendMessageOptions.DontRequireReceiver);
	}

	void OnEvadeRelease(Character.EvadeDirections dir)
	{
		character.EndEvade(dir);
	}

	/// <summary>
	/// The beast's evade check (made by the attacker) has passed. A raised shield takes the blow's
	/// shield damage (the wall emblem may cancel it); otherwise the health takes its damage.
	/// </summary>
	void OnNotifyHit(GameplaysManager.HitByBeastData hitData)
	{
		if (character.IsDead)
		{
			return;
		}
		AttackMoveData move = hitData.hitByMove;
		GameplaysManager gameplaysManager = GameplaysManager.Instance;

		if (character.IsBlocking())
		{
			bool perfect = Now() - character.BlockStartTime <= perfectBlockTime;
			int shieldDamage = EmblemOfTheWall.CheckActivation(move != null ? move.shieldDamage : 0);
			character.DamageShield(shieldDamage);
			gameplaysManager.SendMessage("OnAddShieldDamage", shieldDamage);
			gameplaysManager.SendMessage("OnPlayerHasBlocked", perfect);
			gameplaysManager.SendMessage("OnComboBlock", perfect);
			SendMessage("PlayHasBlocked", SendMessageOptions.DontRequireReceiver);
			if (character.ShieldEnergy <= 0)
			{
				SendMessage("PlayBrokenShield", SendMessageOptions.DontRequireReceiver);
			}
			TutorialsManager.Instance.NotifyTutorial("UseShield_Tutorial", "UsedShieldInTutorial");
			return;
		}

		int damage = move != null ? move.damage : 0;
		float lockTime = move != null && move.hitLockTime > 0 ? move.hitLockTime : defaultHitLockTime;
		character.StartHit(lockTime);
		gameplaysManager.SendMessage("OnPlayerBeingHit");
		gameplaysManager.SendMessage("OnAddPlayerDamage", damage);
		if (move != null && move.statusChange != GameplaysManager.PlayerStatusChanges.normal)
		{
			gameplaysManager.SendMessage("OnPlayerStatusChange", move.statusChange);
		}
		if (hitData.beastGO == null)
		{
			SendMessage("OnProjectileHitSound", SendMessageOptions.DontRequireReceiver);
		}
		SendMessage("PlayHitSuffer", SendMessageOptions.DontRequireReceiver);
		if (move != null)
		{
			PlayHitReaction(move.hitDirection, move.hitType);
			if (currentBattleData != null)
			{
				currentBattleData.BroadcastMessage("OnPlayerHit", move.hitDirection, SendMessageOptions.DontRequireReceiver);
			}
		}
		character.OnHealthDamage(damage);
	}

	protected void PlayHitReaction(HitDirections dir, HitTypes type)
	{
		if (hitDatas == null || playerAnimator == null)
		{
			return;
		}
		for (int i = 0; i < hitDatas.Length; i++)
		{
			if (hitDatas[i] != null && hitDatas[i].hitDirection == dir && hitDatas[i].hitType == type)
			{
				playerAnimator.speed = hitDatas[i].animStartSpeed > 0 ? hitDatas[i].animStartSpeed : 1f;
				playerAnimator.CrossFade(hitDatas[i].AnimStartInt, 0.1f);
				return;
			}
		}
	}

	void OnCharacterDied()
	{
		swordHeld = false;
		SendMessage("PlayerFalls", SendMessageOptions.DontRequireReceiver);
		GameplaysManager.Instance.SendMessage("OnPlayerDead");
	}

	void OnStatusKillPlayer()
	{
		string status = GameplaysManager.Instance.CurrentPlayerStatus.ToString();
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString(status), true);
	}

	// ---- swipes, for the battle's QTE ----

	void OnSwipeRequest(PlayerInputs.SwipeDirections dir)
	{
		if (currentBattleData != null)
		{
			currentBattleData.SendMessage("OnSwipeRequest", dir);
		}
	}

	void OnAttackRequest(PlayerAttackTypes attackType)
	{
		OnSwipeRequest(SwipeFor(attackType));
	}

	/// <summary>
	/// Leaving the fight phases drops the held sword, the shield and the evade.
	/// </summary>
	void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType)
	{
		if (newGameplayType == GameplaysManager.GameplayTypes.Fight || newGameplayType == GameplaysManager.GameplayTypes.Throw || newGameplayType == GameplaysManager.GameplayTypes.KillQTE)
		{
			return;
		}
		swordHeld = false;
		character.PowerChargeLevel = -1;
		character.EndBlock();
		character.EndEvade(character.EvadingDir);
		SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);
	}

	void Awake()
	{
		characterGO = gameObject;
		character = GetComponent<Character>();
		playerAnimator = GetComponentInChildren<Animator>();
	}

	void Update()
	{
		UpdateCharge();
	}
}
