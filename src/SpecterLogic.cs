/*
 * Runs a beast's teleporting attack as a timed sequence driven by Update. OnSpectralAttack slows
 * the animation, makes the character unhittable, picks a side at random and hides the body. Update
 * then plays the reappear effect, places the character at that side and starts the attack. When
 * the animation enters attack-return or being-blocked, Update schedules a disappear effect and
 * hiding, then a puff at the centre and OnSpectralReset, which brings the character back at the
 * centre, hittable and idle. Every stage timer uses -1 for unscheduled and is compared with the
 * master time source.
 */
using UnityEngine;

public class SpecterLogic : Logic {

	// members
	protected Character characterComp;
	protected CharacterAnimator characterAnim;
	protected BattleData currentBattleData;
	protected float spectralVanishTime = -1;
	protected float spectralReapperTime = -1;
	protected float spectralReapperFxTime = -1;
	protected float afterAttackDisappearFxTime = -1;
	protected float afterAttackDisappearTime = -1;
	protected float finalReappearTime = -1;
	protected float finalReappearPuffTime = -1;
	/// <summary>
	/// Makes the disappear timers be scheduled only once per attack, since the return or blocked
	/// animation spans many frames.
	/// </summary>
	protected bool hasSpectralReset;
	/// <summary>
	/// Side chosen for the current attack; true selects the left transforms, attack and effect
	/// positions.
	/// </summary>
	protected bool useLeft;
	/// <summary>
	/// Update does nothing unless an attack sequence is in progress.
	/// </summary>
	protected bool isASpectralAttack;

	// attack
	public AttackMoveData spectralLeftAttack;
	public AttackMoveData spectralrightAttack;
	public AttackMoveData spectralcenterAttack;

	// tr
	public Transform spectralLeftTr;
	public Transform spectralCenterTr;
	public Transform spectralRightTr;

	// fxs
	public GameObject vanishFX;
	public GameObject reapperFX;
	public Transform reappearFxLeftTr;
	public Transform reapperFxRightTr;
	public Transform reapperFxCenterTr;
	public Transform disappearFxLeftPos;
	public Transform disappearFxRightPos;

	// animations
	protected bool playerAnimStarted;

	/// <summary>
	/// Raises the spectral attack event.
	/// </summary>
	void OnSpectralAttack() {
		Debug.Log("spectral zap zap");
		// Slows the animation almost to a stop while the body is hidden.
		characterAnim.SendMessage("OnForceAnimSpeed", 0.01f);
		characterComp.SendMessage("OnNotifyUnhittable", true);
		// Clears every stage timer so that stages from an interrupted sequence cannot fire.
		spectralReapperTime = -1;
		spectralReapperFxTime = -1;
		afterAttackDisappearTime = -1;
		afterAttackDisappearFxTime = -1;
		afterAttackDisappearTime = -1;
		finalReappearTime = -1;
		finalReappearPuffTime = -1;
		hasSpectralReset = false;
		isASpectralAttack = true;
		useLeft = Random.Range (0, 2) == 0;
		OnSpectralVanish();
	}

	/// <summary>
	/// Raises the spectral vanish event.
	/// </summary>
	void OnSpectralVanish() {
		Debug.Log("spectral vanish");
		// Turning the object off and then on re-triggers the effect even if it was still active.
		vanishFX.SetActive(false);
		vanishFX.SetActive(true);
		characterComp.rootTr.gameObject.SetActive(false);
		// Effect at +0.5 s and body at +0.8 s, so the effect leads by 0.3 s.
		spectralReapperFxTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		spectralReapperTime = TimeManager.Instance.MasterSource.TotalTime + 0.8f;
	}

	/// <summary>
	/// Raises the spectral reappear fx event.
	/// </summary>
	void OnSpectralReappearFx() {
		if (useLeft) {
			reapperFX.transform.position = reappearFxLeftTr.transform.position;
		} else {
			reapperFX.transform.position = reapperFxRightTr.transform.position;
		}
		reapperFX.SetActive(false);
		reapperFX.SetActive(true);
	}

	/// <summary>
	/// Raises the spectral reappear event.
	/// </summary>
	void OnSpectralReappear() {
		Debug.Log("spectral reappear");
		if (useLeft) {
			characterComp.CurrentMove = spectralLeftAttack;
			// The chosen side becomes the slice's beast position, which the lines below copy onto
			// the character.
			currentBattleData.CurrentSliceData.beastPosTr = spectralLeftTr;
		} else {
			characterComp.CurrentMove = spectralrightAttack;
			currentBattleData.CurrentSliceData.beastPosTr = spectralRightTr;
		}
		characterComp.transform.position = currentBattleData.CurrentSliceData.beastPosTr.position;
		characterComp.transform.rotation = currentBattleData.CurrentSliceData.beastPosTr.rotation;
		characterComp.rootTr.gameObject.SetActive(true);
		characterComp.SendMessage("OnStartAttack");
	}

	/// <summary>
	/// Raises the spectral reset event.
	/// </summary>
	void OnSpectralReset() {
		// Restores the centre slot that OnSpectralReappear replaced.
		currentBattleData.CurrentSliceData.beastPosTr = spectralCenterTr;
		characterComp.transform.position = currentBattleData.CurrentSliceData.beastPosTr.position;
		characterComp.transform.rotation = currentBattleData.CurrentSliceData.beastPosTr.rotation;
		// SendMessage on this object reaches every component on it and requires a receiver.
		SendMessage("OnAttackReturnFinished");
		SendMessage("OnIstantIdle");
		characterComp.SendMessage("OnNotifyUnhittable", false);
		characterComp.rootTr.gameObject.SetActive(true);
		isASpectralAttack = false;
		Debug.Log("spectral reset");
	}

	// Awake is called when the script instance is being loaded.
	void Awake() {
		characterComp = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
		currentBattleData = gameObject.transform.parent.GetComponent<BattleData>();
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		spectralVanishTime = -1;
		spectralReapperTime = -1;
		isASpectralAttack = false;
		spectralReapperTime = -1;
		spectralReapperFxTime = -1;
		afterAttackDisappearTime = -1;
		afterAttackDisappearFxTime = -1;
		hasSpectralReset = false;
	}
	
	// Update is called once per frame
	void Update() {
		if (!enabled) return;
		// A dead specter leaves all timers untouched.
		if (characterComp.IsDead) return;
		if (!isASpectralAttack) return;
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		// spectral reappear part fx
		if (spectralReapperFxTime > 0 && currentTime >= spectralReapperFxTime) {
			spectralReapperFxTime = -1;
			OnSpectralReappearFx();
		}
		// spectral reapper part
		if (spectralReapperTime > 0 && currentTime >= spectralReapperTime) {
			spectralReapperTime = -1;
			OnSpectralReappear();
		}
		// spectral reset part
		if (characterAnim.IsAttackReturnAnim() || characterAnim.IsBeingBlockedAnim()) {
			// Example: left side, return animation seen at t=10 gives the effect at 10.2 and
			// hiding at 10.3; if blocked, they come at 10.4 and 10.5.
			if (!hasSpectralReset) {
				hasSpectralReset = true;
				if (useLeft) {
					afterAttackDisappearFxTime = currentTime + 0.2f;
					afterAttackDisappearTime = currentTime + 0.3f;
				} else {
					afterAttackDisappearFxTime = currentTime + 0.3f;
					afterAttackDisappearTime = currentTime + 0.4f;
				}
				if (characterAnim.IsBeingBlockedAnim()) {
					afterAttackDisappearFxTime += 0.2f;
					afterAttackDisappearTime += 0.2f;
				}
			}
		}
		if (afterAttackDisappearTime > 0 && currentTime >= afterAttackDisappearTime) {
			afterAttackDisappearTime = -1;
			// The hidden body's animation is slowed again, as on vanish.
			characterAnim.SendMessage("OnForceAnimSpeed", 0.01f);
			characterComp.rootTr.gameObject.SetActive(false);
		}
		if (afterAttackDisappearFxTime > 0 && currentTime >= afterAttackDisappearFxTime) {
			afterAttackDisappearFxTime = -1;
			// The puff and the reset are timed from when this stage fires: with the example above,
			// the puff is at about 10.6 and the reset at about 11.0.
			finalReappearTime = currentTime + 0.8f;
			finalReappearPuffTime = currentTime + 0.4f;
			// A blocked attack puffs on the side opposite the one it attacked from.
			if (characterAnim.IsBeingBlockedAnim()) {
				if (useLeft) {
					reapperFX.transform.position = disappearFxRightPos.position;
				} else {
					reapperFX.transform.position = disappearFxLeftPos.position;
				}
			} else if (useLeft) {
				reapperFX.transform.position = disappearFxLeftPos.position;
			} else {
				reapperFX.transform.position = disappearFxRightPos.position;
			}
			reapperFX.SetActive(false);
			reapperFX.SetActive(true);
			Debug.Log ("puff");
		}
		if (finalReappearPuffTime > 0 && currentTime >= finalReappearPuffTime) {
			reapperFX.transform.position = reapperFxCenterTr.position;
			reapperFX.SetActive(false);
			reapperFX.SetActive(true);
			finalReappearPuffTime = -1;
		}
		if (finalReappearTime > 0 && currentTime >= finalReappearTime) {
			finalReappearTime = -1;
			OnSpectralReset();
		}
	}
}
