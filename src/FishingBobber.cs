/*
 * Moves a fishing bobber around the point where it was enabled. At random intervals it asks the
 * fishing HUD which way the fish is pulling and picks a new target near that start point, then
 * eases toward the target each frame. A left or right pull offsets the target to that side, speeds
 * movement up and may play a splash. Retrieve halts movement and plays the jump animation until
 * Reset restores the start position.
 */
using UnityEngine;

public class FishingBobber : MonoBehaviour
{

    Animation m_pAnim;
    /// <summary>
    /// Captured on every OnEnable; every target is chosen relative to this point.
    /// </summary>
    Vector3 m_kStartPos;
    Vector3 m_kGotoPos;
    float m_fTimer;
    float m_fNextActionTime;
    /// <summary>
    /// FastSpeed is 1 while idle and 35 while pulled. It scales the lerp rate and selects the wait
    /// range.
    /// </summary>
    float FastSpeed;
    UIFishingHUD.FishMarkerDirection m_eDir;


    void Awake()
    {
        m_pAnim = GetComponent<Animation>();
    }

    void OnEnable()
    {
        m_kStartPos = transform.position;
        NextPos();
    }

    public void Reset()
    {
        m_eDir = UIFishingHUD.FishMarkerDirection.NONE;
        transform.position = m_kStartPos;
        m_pAnim.Rewind();
    }

    void Update()
    {
        if (m_eDir == UIFishingHUD.FishMarkerDirection.RETRIEVED)
        {
            return;
        }
        // Idle waits 0.4–0.8 s between targets; pulled waits 0.2–0.4 s.
        if ((TimeManager.time - m_fTimer) > m_fNextActionTime)
        {
            if (this.FastSpeed == 1f)
            {
                m_fNextActionTime = Random.Range(0.4f, 0.8f);
            }
            else
            {
                m_fNextActionTime = Random.Range(0.2f, 0.4f);
            }
            m_fTimer = TimeManager.time;
            NextPos();
        }
        if (transform.position != m_kGotoPos)
        {
            // The factor is deltaTime * 0.06 * FastSpeed. At 60 fps that closes about 0.1% of the
            // remaining distance per frame when idle and about 3.5% when pulled.
            this.transform.position = Vector3.Lerp(this.transform.position, m_kGotoPos, TimeManager.deltaTime * 0.06f * FastSpeed);
        }
    }

    void NextPos()
    {
        // Without a current fishing spot, the direction and target are left unchanged.
        if (WorldGame.Instance.CurrentFishingSpot == null)
        {
            return;
        }
        m_eDir = WorldGame.Instance.FishingHUD.GetFishDir();
        if (m_eDir == UIFishingHUD.FishMarkerDirection.NONE)
        {
            FastSpeed = 1f;
            m_kGotoPos = new Vector3(m_kStartPos.x + Random.Range(-0.6f, 0.6f), m_kStartPos.y, m_kStartPos.z + Random.Range(-0.6f, 0.6f));
        }
        else if (m_eDir == UIFishingHUD.FishMarkerDirection.LEFT)
        {
            this.WatSplash();
            FastSpeed = 35f;
            // LEFT offsets both x and z by 0 to -1.6, so the move is diagonal; RIGHT mirrors this
            // with 0 to 1.6.
            m_kGotoPos = new Vector3(m_kStartPos.x + Random.Range(-1.6f, 0f), m_kStartPos.y, m_kStartPos.z + Random.Range(-1.6f, 0f));
        }
        else if (m_eDir == UIFishingHUD.FishMarkerDirection.RIGHT)
        {
            this.WatSplash();
            FastSpeed = 35f;
            m_kGotoPos = new Vector3(m_kStartPos.x + Random.Range(0f, 1.6f), m_kStartPos.y, m_kStartPos.z + Random.Range(0f, 1.6f));
        }
    }

    public void Retrieve()
    {
        m_eDir = UIFishingHUD.FishMarkerDirection.RETRIEVED;
        m_pAnim.Play("BobberJump@");
    }

    void WatSplash()
    {
        // The integer Random.Range excludes 4, so a splash happens one time in four.
        if (Random.Range(0, 4) != 0)
        {
            return;
        }
        Vector3 kOffSize = new Vector3(Random.Range(0.2f, 1f), Random.Range(0.2f, 1f), Random.Range(0.2f, 1f));
        float splashVolumeHere = Random.Range(0.45f, 0.9f);
        GameAudioManager.Instance.PlaySoundRange("water_splash", 8, splashVolumeHere);
        GameObject kWatCircle = EffectsManager.Instance.AddWaterSplash(this.transform.position);
        kWatCircle.transform.localScale = kOffSize;
    }
}
