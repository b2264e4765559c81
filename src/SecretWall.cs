/*
 * A breakable wall that hides a reward. Each tap counts up and spawns an effect. At RequiredTaps
 * the reward child is moved out and shown, the wall's inactive state is saved, and the wall is
 * destroyed, so Start destroys it at once on later loads. While the wall stands, Update rings
 * bells as a hint when the player is near.
 */
using UnityEngine;

public class SecretWall : MonoBehaviour 
{
	public int		RequiredTaps;
	public GameObject	TapEffect;
	public float		EffectDestroyTime;
    public GameObject Particles;

    /// <summary>
    /// Time of the last distance check. Starting at -1 lets the first frame run the check.
    /// </summary>
    float m_fUpdateTimer = -1f;

    int		m_iCurrentTaps = 0;
	GameObject		m_pReward;

    float nextDingTime = -1f;

	// Use this for initialization
	void Start () 
	{
		// The reward must be a direct child named "reward", and it stays hidden until the wall
		// breaks.
		m_pReward = transform.FindChild("reward").gameObject;
		m_pReward.SetActive(false);

        GameUtils.LoadPersistentStatus(this.gameObject);
        if (!this.gameObject.activeSelf)
        {
            Destroy(this.gameObject);
        }
    }

    void OnTapSecretWall()
    {
        m_iCurrentTaps++;

        if (TapEffect != null)
            Effects.AddCachedEffect(this.transform.position + new Vector3(UnityEngine.Random.Range(0.01f, 0.05f), UnityEngine.Random.Range(0.01f, 0.05f), UnityEngine.Random.Range(0.01f, 0.05f)), TapEffect, EffectDestroyTime, true);

        if (m_iCurrentTaps >= RequiredTaps)
        {
            PlaceReward();
            AchievementsManager.Instance.AddStep("SecretWall", 1);
            // Deactivating before saving makes the stored status record the wall as gone.
            this.gameObject.SetActive(false);
            GameUtils.SavePersistentStatus(this.gameObject);
            GameAudioManager.Instance.PlaySound("rock_collect", false);
            Destroy(this.gameObject);
        }

        // Plays on every tap, including the one that breaks the wall. The int Range excludes its
        // upper bound, so the suffix is 1 to 3.
        GameAudioManager.Instance.PlaySound("snowball_impact0" + UnityEngine.Random.Range(1, 4), false);
    }

    void PlaceReward()
    {
        // Reparenting keeps the reward when the wall object is destroyed.
        m_pReward.transform.parent = this.gameObject.transform.parent;
        m_pReward.SetActive(true);
    }

    void Update()
    {
        float now = TimeManager.Instance.MasterSource.TotalTime;
        if(now - m_fUpdateTimer > 0.15f)
        {
            m_fUpdateTimer = now;

            Vector3 v3Dist = WorldGame.Instance.Player.transform.position - transform.position;
            // Squared distance: 5000 is about 70.7 units for the particles and 300 about 17.3
            // units for the bell.
            float fDist = Vector3.SqrMagnitude(v3Dist);

            Particles.SetActive(fDist < 5000f);

            if(fDist < 300f && now > nextDingTime && GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld)
            {
                // Volume falls with squared distance: 100 gives 0.2, and 300 or more gives 0.
                float fDist01 = 0.3f - fDist*0.001f;
                fDist01 = Mathf.Clamp01(fDist01);
                Vector3 v3TowardsCam = WorldGame.Instance.Cam.camera.transform.position - transform.position;
                float fCamSamePositionFactor = Vector3.Dot(WorldGame.Instance.Cam.camera.transform.right, v3TowardsCam.normalized);

                GameAudioManager.Instance.PlaySound("little_bell0" + UnityEngine.Random.Range(0, 3), fDist01, fCamSamePositionFactor*-1f);

                // The next ding comes 0.25 to 2.85 seconds later.
                nextDingTime = now + 0.25f + UnityEngine.Random.Range(0f, 2.6f);
            }
        }
    }

}
