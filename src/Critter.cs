/*
 * A small ground animal run by a state machine with IDLE, RUN and ESCAPE states. Update handles
 * the respawn wait and hides the model beyond 70 units from the player. It then steps the state
 * machine and starts an escape when the player comes within 2 units. Otherwise it starts a run to
 * a random point near home every 3 to 7 s. The enter and exec callbacks set the target and the
 * m_bUpdatePhy flag, and FixedUpdate then moves the rigidbody toward the target. Escape plays
 * effects and quest notifications, hides the model, and schedules a respawn 180 s later.
 */
using UnityEngine;
using SBS.Core;

public class Critter : MonoBehaviour 
{		
	public GameObject CustomMold;
	public enum States
	{
		IDLE = 0,
		WALK,
		RUN,
		ESCAPE
	}
	
	private static float RESPAWN_DELAY = 180f;
	/// <summary>
	/// This is a squared distance, so it can be compared with SqrMagnitude without a square root;
	/// it stands for 70 units.
	/// </summary>
	private static float DISAPPEAR_DISTANCE = 70.0f * 70.0f;
	
	//Public
	public float SPEED;
	public GameObject gfxMdl;
	public bool StayOnEscape;
	public float EscapeDelay;
	public bool AddMold = true;
	public bool AddPuff = false;
	public string escapeSound;
	public float escapeSoundVolume = 1.0f;
	public float escapeSoundDelay;
	public string moldSound;
	public float moldSoundVolume = 1.0f;
	public float moldSoundDelay;
	
	//Private
	private Animator 						m_pAnimator;
	private float 							m_fActionTimer;
	private float							m_fAnimTimer;
	private float							m_fNextActionTimeout;
	private float							m_fAlpha;
	private Vector3 						m_kNextPos;
	/// <summary>
	/// Awake records the spawn point, and every run target is chosen around it, so wandering stays
	/// near home.
	/// </summary>
	private Vector3							m_kFixedPos;
	FSMObject<WorldPlayer, States>			fsm;
	private bool							m_bDisappearing = false;
	private bool							m_bUpdatePhy;
	private SkinnedMeshRenderer				m_pRenderer;
	/// <summary>
	/// A value of -1 means the critter is active. A positive value is the master time at which it
	/// reappears.
	/// </summary>
	private float							respawnTime = -1.0f;

	void Awake()
	{
		m_kFixedPos = transform.position;
		
		m_pRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		m_pAnimator = GetComponentInChildren<Animator>();

		m_fActionTimer = TimeManager.Instance.MasterSource.TotalTime;
		// The integer form of Random.Range gives 0 or 1 s before the first run.
		m_fNextActionTimeout = UnityEngine.Random.Range(0, 2);
		
		fsm.timeSource = TimeManager.Instance.MasterSource;
		
		fsm.AddState(States.IDLE, IdleEnter, IdleExec, VoidFun);
		fsm.AddState(States.RUN, RunEnter, RunExec, VoidFun);
		fsm.AddState(States.ESCAPE, EscapeEnter, EscapeExec, VoidFun);
		
		fsm.State = States.IDLE;
	}
	
	//MonoBehaviour events
	void Update()
	{
		float fBigTime = TimeManager.Instance.MasterSource.TotalTime;
		
		// While a respawn is pending, culling, the state machine and proximity checks are all
		// skipped.
		if(respawnTime > 0.0f)
		{
				if(fBigTime > respawnTime) {
						OnRespawn();
				}
			return;
		}
		
		float d = Vector3.SqrMagnitude(WorldGame.Instance.Player.transform.position - rigidbody.position);
		
		if(d > DISAPPEAR_DISTANCE)
		{
			// A culled critter is also made kinematic, so FixedUpdate returns early. Returning
			// before fsm.Update means no state logic runs.
			if(gfxMdl.activeSelf)
			{
				gfxMdl.SetActive(false);
				rigidbody.isKinematic = true;
			}
			return;
		}
		else if(!gfxMdl.activeSelf)
		{
			gfxMdl.SetActive(true);
			rigidbody.isKinematic = false;
		}
		
		fsm.Update();

		// Once the critter is escaping, distance and the run timer are ignored until Escape
		// schedules the respawn.
		if(State == States.ESCAPE)
			return;
		
		if(d < 2.0f * 2.0f)
		{
			State = States.ESCAPE;
			return;
		}
		
		//Logic
		if(fBigTime - m_fActionTimer > m_fNextActionTimeout)
		{
			//set new state
			m_fActionTimer = fBigTime;
			// The integer form of Random.Range gives 3 to 7 s until the next run.
			m_fNextActionTimeout = UnityEngine.Random.Range(3, 8);
			State = States.RUN;
		}
	}
	
	void OnEnable()
	{
		m_bDisappearing = false;
		gfxMdl.SetActive(true);
		rigidbody.isKinematic = false;
		State = States.IDLE;
		
		if(fsm.timeSource == null)
			fsm.timeSource = TimeManager.Instance.MasterSource;
	}
	
	/// <summary>
	/// The position is not reset, so the critter reappears where it escaped to, marked by a collect
	/// effect.
	/// </summary>
	void OnRespawn()
	{
		gfxMdl.SetActive(true);
		State = States.IDLE;
		respawnTime = -1.0f;
		EffectsManager.Instance.AddCollectEffect(rigidbody.position);
	}
	
	public States State
	{
		get { return fsm.State; }
		set { fsm.State = value; }
	}
	
	void VoidFun(WorldPlayer pSelf, float fTime){}
	
	void IdleEnter(WorldPlayer pSelf, float fTime)
	{
		m_fAnimTimer = fTime;
		m_pAnimator.CrossFade("stay", 0.2f);
		m_bUpdatePhy = false;
	}
	
	void IdleExec(WorldPlayer pSelf, float fTime)
	{
		// Enter starts a crossfade and stores the time. After 0.3 s the clip is played once
		// directly, and the timer is set to -1 so this happens only once.
		if(m_fAnimTimer > 0.0f && fTime - m_fAnimTimer > 0.3f)
		{
			m_pAnimator.Play("stay");
			m_fAnimTimer = -1.0f;
		}
	}
	
	void RunEnter(WorldPlayer pSelf, float fTime)
	{
		m_pAnimator.speed = m_bDisappearing ? 1.6f : 1.25f;
		m_pAnimator.CrossFade("run", 0.1f);
		m_fAnimTimer = fTime;
		// The target is offset 1.5 to 3.5 units along forward or back and again along right or
		// left. That puts it about 2.1 to 4.9 units from home.
		m_kNextPos = GetRandomPos(m_kFixedPos, 1.5f, 3.5f);
		m_bUpdatePhy = true;
	}
	
	void RunExec(WorldPlayer pSelf, float fTime)
	{		
		float fSqrMagnitude = Vector3.SqrMagnitude(m_kNextPos - rigidbody.position);

		// The critter counts as arrived once its squared distance is 5 or less, which is about
		// 2.24 units.
		if(fSqrMagnitude <= 5)
		{
			State = States.IDLE;
			return;
		}

		if(m_fAnimTimer > 0.0f && fTime - m_fAnimTimer > 0.2f)
		{
			m_pAnimator.Play("run");
			m_fAnimTimer = -1.0f;
		}
	}
	
	void EscapeEnter(WorldPlayer pSelf, float fTime)
	{
		m_pAnimator.CrossFade("escape", 0.1f);
		m_fAnimTimer = fTime;
		
		if(StayOnEscape)
		{
			// A critter that stays on escape sinks 0.45 units straight down instead of running.
			// FixedUpdate does not turn it in that case.
			m_kNextPos = rigidbody.position + Vector3.down * 0.45f;
		}
		else
		{
			m_kNextPos = GetEscapePos(rigidbody.position, 2.75f, 5.0f);
		}
		m_bUpdatePhy = true;
		if(escapeSound != string.Empty)
		{
			GameAudioManager.Instance.PlaySoundDelayed(escapeSound, escapeSoundVolume, escapeSoundDelay);	
		}
	}
	
	void EscapeExec(WorldPlayer pSelf, float fTime)
	{
		if(m_fAnimTimer > 0.0f && fTime - m_fAnimTimer > 0.1f)
		{
			m_pAnimator.speed = 1.8f;
			m_pAnimator.Play("escape");
		}
		
		// Escape runs once, EscapeDelay seconds after the state is entered. Setting m_fAnimTimer
		// to -1 stops both checks.
		if(m_fAnimTimer > 0.0f && fTime - m_fAnimTimer > EscapeDelay)
		{
			m_fAnimTimer = -1.0f;
			Escape();
			m_pAnimator.speed = 1.0f;
		}
	}

	/// <summary>
	/// Movement happens only when the critter is not culled and the current state has set
	/// m_bUpdatePhy. IDLE clears that flag.
	/// </summary>
	void FixedUpdate()
	{
		if(rigidbody.isKinematic)
			return;

		if(!m_bUpdatePhy)
			return;
		
		if(State == States.RUN)
		{
			rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, m_kNextPos, SPEED*Time.fixedDeltaTime));
			UpdateRotation();
		}
		else if(State == States.ESCAPE)
		{
			// An escaping critter moves at 1.5 times SPEED.
			rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, m_kNextPos, SPEED*1.5f*Time.fixedDeltaTime));
			if(!StayOnEscape)
			{
				UpdateRotation();
			}
		}
	}
	
	void Escape()
	{
		// Quest and achievement credit depends on what the GameObject name contains.
		if(name.Contains("Rabbit"))
		{
			AchievementsManager.Instance.AddStep("ScareRabbits", 1);
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareRabbit);
		}
		
		if(name.Contains("Crab") || name.Contains("Paguro"))
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrabs);
		}
		
		if(AddPuff)
		{
			EffectsManager.Instance.AddPuff(rigidbody.position + Vector3.down * 0.165f);
		}
		EffectsManager.Instance.AddCollectEffect(rigidbody.position + Vector3.down * 0.165f);
		if(AddMold)
		{
			if(CustomMold == null)
			{
				EffectsManager.Instance.AddMold( rigidbody.position + Vector3.down * 0.15f);
			}
			else
			{
				// The custom mold comes from the effect cache with a 10 s lifetime. The Reset
				// message lets a reused instance start over.
				GameObject pg = Effects.AddCachedEffect(rigidbody.position + Vector3.down * 0.15f, CustomMold, 10.0f);
				pg.SendMessage("Reset");
			}
		}
		
		if(moldSound != string.Empty)
		{
			GameAudioManager.Instance.PlaySoundDelayed(moldSound, moldSoundVolume, moldSoundDelay);	
		}
		
		gfxMdl.SetActive(false);
		
		// Update checks this time against the master clock and calls OnRespawn when it is reached.
		respawnTime = TimeManager.Instance.MasterSource.TotalTime + RESPAWN_DELAY;
	}
	
	void UpdateRotation()
	{
		Vector3 n = (m_kNextPos - rigidbody.position).normalized;
		
		// The vector is normalized, so its squared length is 1, or 0 once the critter is on its
		// target. The test therefore skips the zero case.
		if(n.sqrMagnitude <= 0.1f)
			return;

		Quaternion tgt = Quaternion.LookRotation(n);

		// x and z come from the current rotation and y and w from the target, mainly to change the
		// heading.
		Quaternion newRot = new Quaternion(rigidbody.rotation.x, tgt.y, rigidbody.rotation.z, tgt.w);
		
		if(rigidbody.rotation != newRot)
			rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, newRot, TimeManager.Instance.MasterSource.DeltaTime * 6.0f);
	}
	
	Vector3 GetRandomPos(Vector3 kStartPos, float fMin = 1.5f, float fMax = 3.5f)
	{
		Vector3 n = kStartPos;
		
		if(Random.Range(0, 2) == 0)
			n += transform.forward * Random.Range(fMin, fMax);
		else
			n += -transform.forward * Random.Range(fMin, fMax);
		
		if(Random.Range(0, 2) == 0)
			n += transform.right * Random.Range(fMin, fMax);
		else
			n += -transform.right * Random.Range(fMin, fMax);
		
		return n;
	}
	
	//Returns a position in opposite direction from player position
	Vector3 GetEscapePos(Vector3 kStartPos, float fMin = 1.5f, float fMax = 3.5f)
	{
		Vector3 n = kStartPos;
		Vector3 dir = rigidbody.position - WorldGame.Instance.Player.transform.position;
		dir.Normalize();
		
		Vector3 na = Vector3.Cross(dir, Vector3.up);
		// na is the horizontal vector perpendicular to the flight direction. Adding up to ±1.25
		// times na turns the direction sideways by up to about 51 degrees when dir is horizontal,
		// so the critter still moves away from the player.
		dir += Random.Range(-1.25f, 1.25f) * na;
		dir.Normalize();
		n += dir * Random.Range(fMin, fMax);
		
		return n;
	}
	
	/// <summary>
	/// A tap takes the same escape path as player proximity, adding a tap effect first. It is
	/// ignored while the critter is already escaping.
	/// </summary>
	void OnTap()
	{
		if(m_bDisappearing)
			return;
		if(State == States.ESCAPE)
			return;
					
		EffectsManager.Instance.AddCritterTap(transform.position);
		State = States.ESCAPE;
	}
}
