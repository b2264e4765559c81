/*
 * Drives an orbiting third-person camera around a target, the player by default, from mouse drag,
 * one tracked touch finger and A/D or arrow keys. LateUpdate accumulates yaw and pitch, then pulls
 * the camera in when a ground-layer linecast from the player to the camera is blocked. It damps
 * the position and rotation toward the resulting orbit point, adding the camera manager's noise.
 * Panoramas and cutscenes freeze input and placement, and a scripted move animation replaces all
 * of this while it runs. The restore methods recompute the yaw from the target's facing, and the
 * restoring flag keeps occlusion checks off during the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldCamera : CameraType {

    public float Distance;
    public float SpeedX;
    public float SpeedY;
    public float MinY;
    public float MaxY;
    public float MinX;
    public float MaxX;
    public float Damping;
    public float Height;
    public float IdleSensibilityMultiplier;
    public float RunSensibilityMultiplier;
    public float DistanceAdjust;
    private float closeCamDist = 2.5f;
    public LayerMask groundLayer;//The ground one

    public float keySpeedX = 100f;

    private Camera m_pCamera = null;

    private CameraManager cameraManager;

    private BoxCollider2D m_pRunButtonCollider;

    private WorldPlayer m_pPlayer = null;
    /// <summary>
    /// Euler angles are read once in Start to seed the yaw (m_fPosX) and pitch (m_fPosY) that
    /// LateUpdate turns back into a rotation.
    /// </summary>
    private Vector3 m_kAngles;
    private float m_fPosX;
    private float m_fPosY;
    /// <summary>
    /// -1 means no finger is tracked. Only one finger at a time drives the camera.
    /// </summary>
    private int m_iFingerId = -1;

    /// <summary>
    /// The smoothed orbit distance that eases toward Distance or toward the close-camera distance.
    /// </summary>
    private float m_fNextDist;
    private float m_fDistanceAdjust;

    private bool m_bInputEnabled = true;//When cinemas is playing.

    private Vector2 m_vPrevFingerPos;
    private Vector2 m_vDeltaMult;

    private GameplaysManager gameplaysManager;

    private Transform m_pTarget;

    /// <summary>
    /// Set when the linecast finds ground between the player and the camera. It stays set until the
    /// player runs or a restore finishes.
    /// </summary>
    private bool closeCam = false;

    /// <summary>
    /// True while a restore coroutine is pending, so no new close-camera distance is computed
    /// meanwhile.
    /// </summary>
    bool restoring = false;

    Vector3 m_kLastPosForward;

    bool m_bCamMoveAnimation = false;
    float m_fCamAnimSpeed = 0f;
    float m_fCamAnimDuration = 0f;
    float m_fAnimTimePassed = 0f;

    Transform m_pCamMovingAnimTarget = null;

    private void Start() {
        m_pRunButtonCollider = UIRoot.Instance.transform.FindChild("WorldHUD/BottomLeftAnchor/RunButton").gameObject.GetComponent<BoxCollider2D>();
        m_pCamera = GetComponent<Camera>();
        cameraManager = GetComponent<CameraManager>();
        m_pPlayer = WorldGame.Instance.Player;
        // A null player transform is ignored by SetCameraTarget, and the target stays unassigned.
        SetCameraTarget(m_pPlayer.transform);

        gameplaysManager = GameplaysManager.Instance;

        //Set base rotations.
        m_kAngles = transform.eulerAngles;
        m_fPosX = m_kAngles.y;
        m_fPosY = m_kAngles.x;

        //Deactivate rigidbody rotation.
        if (rigidbody) {
            rigidbody.freezeRotation = true;
        }

        m_fNextDist = Distance;

        ResetDeltaMultiplier();

		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXPlayer) {			
            IdleSensibilityMultiplier = 0.57f;
            RunSensibilityMultiplier = 0.69f;
		}



        IdleSensibilityMultiplier = 1.71f;
        RunSensibilityMultiplier = 2.07f;


        GameObject.FindGameObjectWithTag("MainCamera").camera.farClipPlane = 105;
    }

    public Transform GetCameraTarget() {
        return m_pTarget;
    }
    public void SetCameraTarget(Transform pTarget) {
        // A null target is ignored, so the camera keeps following the previous target.
        if (pTarget == null) {
            return;
        }

        m_pTarget = pTarget;
    }
	
    public void SetDampProgressive(float fTime, float fAmount) {
        Damping = 0f;
        // The coroutine runs on the game manager, so this camera's OnDisable does not stop it.
        GameManager.Instance.StartCoroutine(DampDelayed(fTime, fAmount));
    }

    IEnumerator DampDelayed(float fTime, float fAmount) {
        // The target sits 0.1 above fAmount because Lerp only approaches its goal; aiming slightly
        // past it lets Damping cross fAmount and end the loop. For example, fAmount 5 and fTime 2
        // give a rate of 2.5 toward 5.1.
        float fFinalDamp = fAmount + 0.1f;
        float fSpeed = fAmount / fTime;
        while (Damping < fAmount) {
            Damping = Mathf.Lerp(Damping, fFinalDamp, TimeManager.deltaTime * fSpeed);
            yield return new WaitForEndOfFrame();
        }

    }
    public void SaveRot() {
        m_kLastPosForward = transform.forward;
    }
    public void RestoreLastRot() {
        Vector3 v1 = m_kLastPosForward;
        v1 = new Vector3(v1.x, 0f, v1.z);
        float fAngle = Vector3.Angle(v1, Vector3.forward);
        // Vector3.Angle is unsigned, so the cross product's y supplies the sign. A saved forward
        // of (1,0,0) gives y -1 and a yaw of 90; (-1,0,0) gives y 1 and a yaw of -90.
        if (Vector3.Cross(v1, Vector3.forward).y > 0) { fAngle = -fAngle; }
        m_fPosX = fAngle;
        m_fPosY = 0;

    }
    void OnEnable() {
        m_fNextDist = Distance;
    }
    // Must be called whenever we notice that screen's dpi has changed.
    public void ResetDeltaMultiplier() {
        // The multiplier works out to 326 divided by the screen dpi. On a 326 dpi screen a pixel
        // of finger travel counts as 1; at 163 dpi it counts as 2, so drag speed tracks physical
        // distance.
        float touchSurfaceManIphoneDualWide = 326f;
        float mmPerInch = 1f / UIManager.screenDpi;

        float widthMeters =  touchSurfaceManIphoneDualWide * mmPerInch;
        float heightMeters = touchSurfaceManIphoneDualWide * mmPerInch;

        m_vDeltaMult = new Vector2(widthMeters, heightMeters);
    }

    public void StartCamAnim(Transform pTarget, float fDuration, float fSpeed) {
        m_fAnimTimePassed = 0f;
        m_fCamAnimSpeed = fSpeed;
        m_fCamAnimDuration = fDuration;
        m_pCamMovingAnimTarget = pTarget;
        // While the flag is set, LateUpdate runs only the move animation and skips all input and
        // orbit logic.
        m_bCamMoveAnimation = true;
    }

    private void UpdateCamMoveAnim() {
        if (m_pCamMovingAnimTarget == null) {
            m_bCamMoveAnimation = false;
            return;
        }

        // With a zero or negative speed the timer is not advanced, so the animation ends only once
        // its target becomes null.
        if (m_fCamAnimSpeed <= 0f) {
            return;
        }

        m_fAnimTimePassed += TimeManager.deltaTime;

        // Lerping from the current pose by speed times delta time each frame closes a fixed
        // fraction of the remaining gap, so the motion eases out.
        transform.rotation = Quaternion.Lerp(transform.rotation, m_pCamMovingAnimTarget.rotation, m_fCamAnimSpeed * TimeManager.deltaTime);
        transform.position = Vector3.Lerp(transform.position, m_pCamMovingAnimTarget.position, m_fCamAnimSpeed * TimeManager.deltaTime);

        if (m_fAnimTimePassed >= m_fCamAnimDuration) {
            m_pCamMovingAnimTarget = null;
            m_bCamMoveAnimation = false;
        }

    }

    void LateUpdate() {
        if (m_bCamMoveAnimation) {
            UpdateCamMoveAnim();
            return;
        }

        bool bIsInPanorama = Panorama.IsInPanorama || TitleCutscene.IsInCutscene;

        // Both sides are cast to int to compare the state against IDLE. The idle multiplier
        // applies only in IDLE; every other state uses the run multiplier.
        float fSensm = (int)WorldGame.Instance.Player.State == (int)WorldPlayer.States.IDLE ? IdleSensibilityMultiplier : RunSensibilityMultiplier;

        bool bMouseMoved = false;
        
		//Rotation stuff
        if (InputEnabled && Input.GetMouseButton(0) && !bIsInPanorama) {
            // ClampX bounds this frame's yaw step from the mouse, not the accumulated yaw, so MinX
            // and MaxX limit per-frame turn speed.
            m_fPosX += ClampX(Input.GetAxis("Mouse X") * SpeedX * 0.075f * fSensm);
            m_fPosY -= Input.GetAxis("Mouse Y") * SpeedY * 0.07f * fSensm;

            bMouseMoved = true;
        }

        for (int i = 0, c = Input.touchCount; i < c; ++i) {
            Touch pTouch = Input.GetTouch(i);
            switch (pTouch.phase) {

                case TouchPhase.Began:
                    // Touches that start over a UI button are never captured, so pressing HUD
                    // buttons does not rotate the camera.
                    if (m_iFingerId < 0 && !UIManager.Instance.IsButtonUnder(pTouch.position)) {
                        m_iFingerId = pTouch.fingerId;
                        m_vPrevFingerPos = pTouch.position;
                    }
                    break;

                case TouchPhase.Stationary:
                    break;

                case TouchPhase.Moved:
                    if (pTouch.fingerId == m_iFingerId) {
                        Vector2 delta = pTouch.position - m_vPrevFingerPos;
                        delta.Scale(m_vDeltaMult);
                        // The previous position updates even when input is disabled, so
                        // re-enabling input does not cause a jump.
                        m_vPrevFingerPos = pTouch.position;

                        if (InputEnabled && !bIsInPanorama) {
                            m_fPosX += delta.x * SpeedX * 0.01f * fSensm;
                            m_fPosY -= delta.y * SpeedY * 0.01f * fSensm;
                            bMouseMoved = true;
                        }
                    }
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (pTouch.fingerId == m_iFingerId) {
                        m_iFingerId = -1;
                    }
                    break;
            }
        }

        // Placement is skipped entirely here, leaving the camera wherever the panorama or cutscene
        // put it.
        if (bIsInPanorama) {
            return;
        }

        //Distance stuff
        float fDist = Distance;

        RaycastHit hit;

        if (!restoring && !closeCam && Physics.Linecast(WorldGame.Instance.Player.transform.position + new Vector3(0f, 1.5f, 0f), transform.position + new Vector3(0f, 0.5f, 0f), out hit, groundLayer)) {
            // The new distance pulls in 10% further than the hit point. For example, with Distance
            // 8 and a hit at 6, 8 - 2*1.1 = 5.8. A hit at 2 would give 1.4, which the clamp below
            // lifts to 3.55.
            closeCam = true; closeCamDist = Distance - (Distance - hit.distance) * 1.1f; 
            closeCamDist = Mathf.Clamp(closeCamDist, 3.55f, Distance); Camera.main.nearClipPlane = 2.1f;
        }

        if (closeCam) {
            fDist = closeCamDist;
        }else{
            Camera.main.nearClipPlane = 0.61f;
        }


        float fDeltaTime = TimeManager.Instance.MasterSource.DeltaTime;

        // The distance moves at 1.5 units per second while more than 0.4 away from its goal.
        // Inside that band, if closeCam is clear, it snaps to Distance. For example, easing back
        // out to 8 stops at 7.6 and then snaps to 8.
        if (Mathf.Abs(m_fNextDist - fDist) > 0.4f) {
            m_fNextDist = Mathf.MoveTowards(m_fNextDist, fDist, 1.5f * fDeltaTime);
        } else if(!closeCam) {
            m_fNextDist = Distance;
        }

        if (WorldGame.Instance.Player.State == WorldPlayer.States.IDLE){
            m_fDistanceAdjust = 0f;
        }
        // Running clears closeCam, drifts the pitch back to level unless the player dragged this
        // frame, and shortens the orbit by DistanceAdjust. Other states keep the last adjustment.
        if (WorldGame.Instance.Player.State == WorldPlayer.States.RUN){
            if (!bMouseMoved) { m_fPosY = Mathf.Lerp(m_fPosY, 0f, 1.1f * fDeltaTime); }
            closeCam = false;
            m_fDistanceAdjust = DistanceAdjust;
        }
        m_fPosY = Mathf.Clamp(m_fPosY, MinY, MaxY);

        if (InputEnabled && !bIsInPanorama) {
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
                // Holding forward while turning uses the base key speed; turning alone is 15%
                // faster.
                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)){
                     m_fPosX -= fDeltaTime * keySpeedX;
                } else {
                    m_fPosX -= fDeltaTime * keySpeedX * 1.15f;
                }
            }else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)){
                     m_fPosX += fDeltaTime * keySpeedX;
                } else {
                    m_fPosX += fDeltaTime * keySpeedX * 1.15f;
                }
            }
        }


        Quaternion kRotation = Quaternion.Euler(m_fPosY, m_fPosX, 0f);
        // The camera sits behind the target along the rotated back axis at the smoothed distance
        // minus the run adjustment. Height is added afterwards in world space.
        Vector3 kPosition = (kRotation * new Vector3(0f, 0f, -(m_fNextDist - m_fDistanceAdjust)) + m_pTarget.position + cameraManager.Noise);

        transform.rotation = Quaternion.Lerp(transform.rotation, kRotation, Damping * fDeltaTime);
        transform.position = Vector3.Lerp(transform.position, new Vector3(kPosition.x, kPosition.y + Height, kPosition.z), Damping * fDeltaTime);

        // Adding the noise to the look point shakes the orientation as well as the position.
        transform.LookAt(transform.position + transform.forward + cameraManager.Noise, transform.up);
    }

    private float ClampX(float fValue) {
        return Mathf.Clamp(fValue, MinX, MaxX);
    }

    public void SetInternalInputEnabled(bool bValue) {
        // Unlike the InputEnabled setter, this leaves the player's state untouched.
        m_bInputEnabled = bValue;
    }

    public bool InputEnabled {
        get { return m_bInputEnabled; }
        set {
            m_bInputEnabled = value;

            if (!m_bInputEnabled) {
                // Disabling input forces the player to IDLE, except while raising the sword or
                // when the fishing HUD page is active.
                if (WorldGame.Instance.Player.State != WorldPlayer.States.RAISE_SWORD) {
                    if (UIManager.Instance.ActivePageName != "FishingHUD") {
                        WorldGame.Instance.Player.State = WorldPlayer.States.IDLE;
                    }
                }
            }
        }

    }

    void OnDisable() {
        m_iFingerId = -1;
        // Stops only coroutines started on this component, such as a pending restore, but not the
        // damping coroutine hosted by the game manager.
        StopAllCoroutines();
    }

    private void RestoreCam() {
        Restore(0f,true);
        closeCam = false;
    }

    public void Restore(float fDelay = 0f, bool bInstantRestore = false) {
        StartCoroutine(RestoreCamera(fDelay,bInstantRestore));
    }
    
    IEnumerator RestoreCamera(float fDelay, bool bInstantRestore) {
        restoring = true;

        yield return new WaitForSeconds(fDelay);

        // Yaw is taken from the target's facing flattened onto the ground plane, with the same
        // signing as RestoreLastRot, and the pitch is levelled.
        Vector3 kForwardPlane = m_pTarget.transform.forward;
        kForwardPlane = new Vector3(kForwardPlane.x, 0f, kForwardPlane.z);

        float fAngle = Vector3.Angle(kForwardPlane, Vector3.forward);
        if (Vector3.Cross(kForwardPlane, Vector3.forward).y > 0) { fAngle = -fAngle; }

        m_fPosX = fAngle;
        m_fPosY = 0f;

        if (bInstantRestore) {
            Quaternion kRot = Quaternion.Euler(m_fPosY, m_fPosX, 0f);
            // The y term reduces to Height, so the camera snaps to Height above and Distance
            // behind the target. Without instant restore, LateUpdate damps toward the new yaw
            // instead.
            Vector3 kPos = (kRot * new Vector3(0f, m_pTarget.position.y + Height - m_pTarget.position.y, -Distance) + m_pTarget.position);

            transform.rotation = kRot;
            transform.position = kPos;
            transform.LookAt(transform.position + transform.forward, transform.up);
        }

        restoring = false;
        closeCam = false;
    }

    public void RotateTowards(Transform pTransform) {

        Vector3 lookDir = (pTransform.position - WorldGame.Instance.Player.transform.position).normalized;
        Quaternion rotation = Quaternion.LookRotation(lookDir);
        // Copies the look rotation's y and w components into the player's rotation, then Restore
        // swings the camera behind the player's resulting facing.
        WorldGame.Instance.Player.transform.rotation = new Quaternion(WorldGame.Instance.Player.transform.rotation.x,rotation.y,WorldGame.Instance.Player.transform.rotation.z,rotation.w);

        Restore();
    }

    public void SetLook(float fX, float fY) {
        m_fPosX = fX;
        // The pitch is clamped to MinY..MaxY on the next LateUpdate that is not in a panorama.
        m_fPosY = fY;
    }
}
