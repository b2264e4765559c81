/*
 * Drives a companion character in three modes, all chosen each frame in Update. While a Follower
 * component moves her, she runs, turns, idles or waves. When the player steers her, the camera's
 * facing sets her movement. With the bow equipped, she aims with the camera and fires arrows on a
 * cooldown. EnableBow, DisableBow and SetControlledByPlayer switch between the modes. They flip
 * shared flags and components: the Follower, LookPlayer, the CharacterController, the camera
 * target and the player object. The State field guards the animation helpers so each crossfade
 * starts only once per state change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class Elenna
/// </summary>
public class Elenna : MonoBehaviour
{
    public static bool BowDiscovered
    {
        get
        {
            // The flag is kept as text in DataManager and parsed on every read, so each get and
            // set goes through storage.
            return bool.Parse  (DataManager.GetGenericData("BowDiscovered", false));
        }

        set
        {
            DataManager.SetGenericData("BowDiscovered", value);
        }
    }

    public enum States
    {
        NONE,
        IDLE,
        RUN,
        WAVE,
        TALK,
        ROTATE_RIGHT,
        ROTATE_LEFT,
        BOW_IDLE,
        BOW_SHOOT
    };

    #region Variables

    //Public
    public GameObject HandBow;
    public GameObject BackBow;
	public GameObject BowCrosshair;

    public Transform ArrowFirePosition;
    public Transform ElennaBowLook;
    public Transform ElennaBowModelPos;
    
    //Private
    LookPlayer m_pLookPlayer;
    CharacterController m_pController;
    GameObject m_pElennaModel;
    Animator m_pAnimator;
    Follower m_pFollowAI;

    /// <summary>
    /// Time of the last wave check, compared against m_fNextWaveTimeout in Update.
    /// </summary>
    float m_fWaveTimer;
    float m_fNextWaveTimeout;
    static readonly float ARROW_SHOOT_SPEED = 0.85f;
    /// <summary>
    /// -1 means the bow is ready to fire. Any positive value is the time of the last shot, and the
    /// bow stays on cooldown until ARROW_SHOOT_SPEED seconds have passed.
    /// </summary>
    float m_fShootTimer = -1;
    float m_fStartedBowTime;
    /// <summary>
    /// Set when a shot is requested during cooldown, so UpdateBow can fire it once the cooldown
    /// ends.
    /// </summary>
    bool m_bWillShot;
    public static bool BowEnabled = false;
    public States State = States.NONE;

    bool m_bControlledByPlayer;
    static readonly float MOVE_SPEED = 6.0f;
    static float EXTRA_MOVE_SPEED = 2.0f;
    public bool SmoothMovement;  //for wait running animation before stopping

    float m_fCurrentMoveSpeed;  //for wait running animation before stopping 
    float m_fMoveToSpeed;       
    /// <summary>
    /// Seconds spent continuously near full speed, used to choose the animator playback speed.
    /// </summary>
    float m_fTimeRunningAtMaxSpeed;

    float m_fCrossFade = -1;

    public static Arrow.ArrowTypes EquippedArrowType;

    #endregion

    

    #region Unity Methods

    void Start()
    {
		if(Application.loadedLevelName == "Epos")
		{
			// Reading through the getter and writing back through the setter stores the current
			// value under the same key.
			BowDiscovered = BowDiscovered;
		}

		if(BowCrosshair != null) BowCrosshair.SetActive(false);
        m_pLookPlayer = GetComponentInChildren<LookPlayer>();
        m_pController = GetComponent<CharacterController>();
        m_pAnimator = GetComponentInChildren<Animator>();
        m_pFollowAI = GetComponent<Follower>();

        m_fWaveTimer = Time.time;
        // The int overload of Random.Range excludes the upper bound, so the first wave check comes
        // after 0 to 5 whole seconds.
        m_fNextWaveTimeout = Random.Range(0, 6);

        m_pElennaModel = transform.FindChild("helena").gameObject;

        if (Application.loadedLevelName == "Epos")
        {
            KGFUtility.SetLayerRecursively(this.gameObject, LayerMask.NameToLayer("PLAYER"));
        }else{
            KGFUtility.SetLayerRecursively(this.gameObject, LayerMask.NameToLayer("NPC"));
        }
    }

    public void EnableController()
    {
        m_pController.enabled = true;
    }

    public void EnableBow()
    {
        DialogsManager.Instance.IsInDialog = false;

        WorldGame.Instance.ElennaNPC.gameObject.SetActive(true);
        // She starts aiming along the camera's direction, and UpdateBow keeps her turning toward
        // it afterwards.
        transform.rotation = WorldGame.Instance.Cam.transform.rotation;
        m_pElennaModel.transform.FindChild("arrow").gameObject.SetActive(true);

        m_pElennaModel.transform.localPosition = Vector3.zero;
        m_pElennaModel.transform.localRotation = Quaternion.Euler(Vector3.zero);

        WorldGame.Instance.Cam.InputEnabled = true;

        HandBow.SetActive(true);
        BackBow.SetActive(false);

        BowEnabled = true;
        BowIdle();

        GetComponentInChildren<LookPlayer>().enabled = false;
        m_fStartedBowTime = TimeManager.time;

		BowCrosshair.SetActive(true);

        WorldGame.Instance.Cam.SetCameraTarget(ElennaBowLook);
    }

    public void DisableBow()
    {
        m_pElennaModel.transform.localPosition = Vector3.zero;
        m_pElennaModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_pElennaModel.transform.FindChild("arrow").gameObject.SetActive(false);
        // Keeps only the y and w components of the current rotation, clearing x and z.
        transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w) ;
        HandBow.SetActive(false);
        BackBow.SetActive(true);
        BowToIdle();

        BowEnabled = false;
        GetComponentInChildren<LookPlayer>().enabled = true;

		BowCrosshair.SetActive(false);

        // The camera goes back to whoever is being steered: Elenna herself, or the player.
        if (IsControlledByPlayer())
        {
            WorldGame.Instance.Cam.SetCameraTarget(transform);

        }else{
            WorldGame.Instance.Cam.SetCameraTarget(WorldGame.Instance.Player.transform);
        }
    }

    public void RewardBowChallenge(bool bSuccess)
    {
        m_pElennaModel.transform.localPosition = Vector3.zero;
        m_pElennaModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_pElennaModel.transform.FindChild("arrow").gameObject.SetActive(false);

        if (bSuccess)
        {
            BowHappy();
        } else {
            BowFail();
        }
    }

    public void BowHappy()
    {
        StartCoroutine(BowHap());
    }

    IEnumerator BowHap()
    {
        yield return new WaitForSeconds(0.1f);
        m_pAnimator.Play("Elenna_BowHappy");
    }

    public void BowFail()
    {
        StartCoroutine(BowFai());
    }

    IEnumerator BowFai()
    {
        yield return new WaitForSeconds(0.1f);
        m_pAnimator.Play("Elenna_BowFail");
    }



    #region Generic Methods

    public bool IsControlledByPlayer()
    {
        return m_bControlledByPlayer;
    }

    public void SetControlledByPlayer(bool bValue, bool bLeaveInPosition = true)
    {
        // Stops her first, so a running animation and target speed from the previous mode don't
        // carry over.
        ElennaStop();

        WorldPlayer.DontReset = !bValue;
        m_bControlledByPlayer = bValue;

        // The follower AI, LookPlayer and the player component are always the inverse of the
        // control flag, so only one of the two characters takes input.
        m_pFollowAI.enabled = !bValue;
        m_pLookPlayer.enabled = !bValue;
        WorldGame.Instance.Player.enabled = !bValue;

        WorldGame.Instance.HUD.SetAsElennaHUD(bValue);
        WorldGame.Instance.Cam.InputEnabled = true;
        // The CharacterController is enabled only while she is steered, so UpdateMovement moves
        // her only in that mode.
        m_pController.enabled = bValue;

        if (bValue)
        {
            WorldGame.Instance.Cam.SetCameraTarget(transform);

            if (UIManager.Instance.ActivePageName != "WorldHUD")
            {
                UIManager.Instance.GoToPage("WorldHUD");
            }
        }else{

            WorldGame.Instance.Cam.SetCameraTarget(WorldGame.Instance.Player.transform);
        }


    }

    public void ForceElennaPlayer()
    {
        SetControlledByPlayer(true);

        WorldGame.Instance.Player.gameObject.SetActive(false);
    }

    public void ElennaRun()
    {
        if (m_pAnimator.enabled)
        {
            m_pAnimator.SetBool("CanStop", false);
            m_pAnimator.SetBool("Running", true);    
        }
            // Target speed is MOVE_SPEED plus EXTRA_MOVE_SPEED. UpdateMovement sets the extra to 0
            // every frame, so the target is 8 only before the first update and 6 after that.
            m_fMoveToSpeed = MOVE_SPEED + EXTRA_MOVE_SPEED;
    }       

    public void ElennaStop()
    {
        // Animator parameters are only touched while the object is active.
        if (gameObject.activeSelf)
        {
            if (m_pAnimator.enabled)
            {
                m_pAnimator.SetBool("CanStop", true);
                m_pAnimator.SetBool("Running", false);
            }
        }
        // With smooth movement, stopping drops the current speed to 4. UpdateMovement then eases
        // it down to the target of 0.
        if (SmoothMovement) m_fCurrentMoveSpeed = MOVE_SPEED - 2f;
        m_fMoveToSpeed = 0;
    }       

    void UpdateMovement()
    {
        if (SmoothMovement)
        {
            // Each frame closes a fraction deltaTime × 6 of the gap. At 60 fps that is 0.1, so
            // from 4 toward 0 the speed goes 3.6, 3.24, and so on.
            m_fCurrentMoveSpeed = Mathf.Lerp(m_fCurrentMoveSpeed, m_fMoveToSpeed, TimeManager.deltaTime * MOVE_SPEED);
        }

        // Counts as full speed from 5.7 upward. After more than 1.5 s at that speed, the animator
        // plays at 1.2 instead of 1.1.
        if (m_fCurrentMoveSpeed >= MOVE_SPEED - 0.3f)
        {
            m_fTimeRunningAtMaxSpeed += TimeManager.deltaTime;

        }else{
            m_fTimeRunningAtMaxSpeed = 0;
        }

        if (m_fTimeRunningAtMaxSpeed > 1.5f)
        {
            m_pAnimator.speed = 1.2f;
            EXTRA_MOVE_SPEED = 0f;
        }else{
            EXTRA_MOVE_SPEED = 0f; 
            m_pAnimator.speed = 1.1f;
        }

        // Move and rotate
        if (m_pController.enabled)
        {
            // Moves along the camera's forward vector. The downward gravity term is added per
            // frame without deltaTime scaling.
            if (SmoothMovement)
                m_pController.Move(Camera.main.transform.forward * m_fCurrentMoveSpeed * TimeManager.deltaTime + Vector3.down * WorldGame.GRAVITY);
            else 
                m_pController.Move(Camera.main.transform.forward * m_fMoveToSpeed * TimeManager.deltaTime + Vector3.down * WorldGame.GRAVITY);
        }
    }

    void UpdateRotation()
    {
        // Lerps the model toward a rotation built from the camera's y and w components and the
        // model's own x and z. The step is about 0.1 per frame at 60 fps.
        m_pElennaModel.transform.rotation =
            Quaternion.Lerp(m_pElennaModel.transform.rotation,
                new Quaternion(m_pElennaModel.transform.rotation.x, Camera.main.transform.rotation.y, m_pElennaModel.transform.rotation.z, Camera.main.transform.rotation.w),
                MOVE_SPEED * TimeManager.Instance.MasterSource.DeltaTime);
    }

    void UpdateControlledByPlayer()
    {
        // During a cutscene she is held stopped, and no rotation or movement is applied.
        if (CutscenesManager.Instance.InCutscene())
        {
            ElennaStop();
            return;
        }

        if (m_pAnimator.enabled && m_pAnimator.GetBool("Running"))
        {
            UpdateRotation();
        }
        UpdateMovement();
    }

    public void ShowDistanceShot(Vector3 kImpactPos)
    {
        if (EquippedArrowType == Arrow.ArrowTypes.Explosive)
            return;

        // Metres times 1.09 gives yards, truncated to an int. Example: 42 m becomes 45.78, so 45
        // is shown. That earns a LongShot step but keeps the 7×7 text, because the larger 10×10
        // size needs more than 45. An impact 27 m away gives 29 yards, so nothing is shown.
        int iDist = (int)(Vector3.Distance(kImpactPos,transform.position) * 1.09f);

        Debug.Log("Shot Distance yards " + iDist);
        if (iDist >= 45)
        {
            AchievementsManager.Instance.AddStep("LongShot", 1);
        }

        Vector3 kSize = new Vector3(7, 7, 1);
        if (iDist > 45) kSize = new Vector3(10 ,10 ,1);

        if (iDist >= 30)
        {
            EffectsManager.Instance.AddFadeLittleText(kImpactPos + Vector3.up * 1, iDist + " " + LocalizationsManager.GetLocaleString("yard_short"), kSize);
        }
    }

    /// <summary>
    /// Steering runs first. An equipped bow then takes over and skips the follower logic. A steered
    /// Elenna without a bow also skips it.
    /// </summary>
    void Update()
    {
        if (m_bControlledByPlayer)
        {
            UpdateControlledByPlayer();
        }

        if (BowEnabled)
        {
            UpdateBow();
            return;
        }

        if (m_bControlledByPlayer) return;

        if (m_pFollowAI.IsMoving)
        {
            Run();
        }else{

            if (m_pFollowAI.IsRotatingLeft)
            {
                RotateLeft();
            }else if (m_pFollowAI.IsRotatingRight)
            {
                RotateRight();

            }else if (State != States.WAVE)
            {
                // Idle is skipped while waving, so the wave state lasts until she moves or rotates
                // again.
                Idle();
            }

         
            float fTime = TimeManager.Instance.MasterSource.TotalTime;

            if (fTime - m_fWaveTimer > m_fNextWaveTimeout)
            {
                m_fWaveTimer = fTime;
                // Later wave checks come every 3 to 7 whole seconds.
                m_fNextWaveTimeout = Random.Range(3, 8);

                // 300 is a squared distance, so she waves only when the player is more than about
                // 17.3 units away.
                if (Vector3.SqrMagnitude(transform.position - WorldGame.Instance.Player.transform.position) > 300)
                {
                    Wave();
                }
            }
        }
    }
    #endregion

    #region Custom Methods

    void BowToIdle()
    {
        State = States.IDLE;
        m_pAnimator.CrossFade("Elenna_BowToIdle", 0.1f);
    }

    void Idle()
    {
        ElennaStop();
        State = States.IDLE;
    }

    void Run()
    {
        // Run is guarded by State, so repeated calls while moving don't restart the crossfade.
        if (State == States.RUN) return;
        ElennaRun();

        m_pAnimator.CrossFade("Elenna_Run", 0.1f);
        State = States.RUN;
    }

    void BowIdle()
    {
        if (State == States.BOW_IDLE) return;

        m_pAnimator.SetBool("Running", false);
        State = States.BOW_IDLE;

        m_pAnimator.Play("Elenna_IdleToBow");
    }

    void BowShoot()
    {
        State = States.BOW_SHOOT;
        m_pAnimator.CrossFade("Elenna_BowShoot", 0.1f);
    }

    public void ShootArrow()
    {
        // A press during cooldown is queued rather than dropped. Only one queued shot is kept,
        // however many presses arrive.
        if (m_fShootTimer > 0)
        {
            m_bWillShot = true;
            return;
        }

        m_bWillShot = false;
        
        BowShoot();
        m_fShootTimer = TimeManager.time;
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.01f, 0.1f, 0.1f, 0.1f, true, true);
        Effects.AddCachedEffect(ArrowFirePosition.position, EposEffects.Instance.ArrowEffect, 1.0f);
        GameAudioManager.Instance.PlaySound("launch_arrow");

        GameObject kArrow = null;

        // The equipped arrow type picks which prefab to spawn from EposEffects. Each arrow is
        // placed at ArrowFirePosition and destroyed after 6 s.
        if (EquippedArrowType == Arrow.ArrowTypes.Normal)
            kArrow = Instantiate(EposEffects.Instance.Arrow) as GameObject;

        if (EquippedArrowType == Arrow.ArrowTypes.Explosive)
            kArrow = Instantiate(EposEffects.Instance.ExplosiveArrow) as GameObject;

        kArrow.transform.position = ArrowFirePosition.position;
        kArrow.transform.rotation = ArrowFirePosition.rotation;

        Destroy(kArrow, 6.0f);
    }

    void UpdateBow()
    {

        // The queued check runs before the cooldown reset below. When a shot is queued, it fires
        // on the frame after the timer returns to -1.
        if (m_bWillShot && m_fShootTimer == -1)
        {
            ShootArrow();
        }
        // With ARROW_SHOOT_SPEED at 0.85, a shot at t = 10.0 frees the bow on the first frame
        // after t = 10.85.
        if (m_fShootTimer > 0 && TimeManager.time - m_fShootTimer > ARROW_SHOOT_SPEED)
        {
            m_fShootTimer = -1;
        }


        // For the first 0.6 s after EnableBow, she keeps the rotation that EnableBow gave her.
        if (TimeManager.time - m_fStartedBowTime < 0.6) return;

        if (transform.rotation != WorldGame.Instance.Cam.transform.rotation)
        {
            // Interpolation t is deltaTime × 30, about 0.5 per frame at 60 fps, so she closes most
            // of the gap to the camera within a few frames.
            transform.rotation = Quaternion.Lerp(transform.rotation, WorldGame.Instance.Cam.transform.rotation, Time.deltaTime * 30);
        }
    

    }

    void Wave()
    {
        if (State == States.WAVE) return;

        m_pAnimator.SetBool("Running", false);
        State = States.WAVE;
        m_pAnimator.CrossFade("Elenna_Wave", 0.1f);
    }

    void Talk()
    {
        if (State == States.TALK) return;

        m_pAnimator.SetBool("Running", false);
        State = States.TALK;
        m_pAnimator.CrossFade("Elenna_Talk", 0.1f);
    }

    void RotateRight()
    {
        if (State == States.ROTATE_RIGHT) return;

        m_pAnimator.SetBool("Running", false);
        State = States.ROTATE_RIGHT;
        m_pAnimator.CrossFade("Elenna_RotateRight", 0.2f);
    }

    void RotateLeft()
    {
        if (State == States.ROTATE_LEFT) return;

        m_pAnimator.SetBool("Running", false);
        State = States.ROTATE_LEFT;
        m_pAnimator.CrossFade("Elenna_RotateLeft", 0.2f);
    }
    #endregion

    #endregion
}
