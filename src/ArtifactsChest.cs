/*
 * Runs a clickable treasure chest: a click on it fades to black, switches to the chest's own
 * camera and opens the ArtifactChestHUD page, Open plays the lid and waits for the HUD reward, and
 * DisableArtifactsChest fades back. Until enabled, Update culls the model and aura by distance to
 * the player every half second. Coroutines run on WorldGame.Instance, and the static flags are
 * shared by every chest.
 */
using UnityEngine;
using System.Collections;

public class ArtifactsChest : MonoBehaviour
{
	public LayerMask Mask;

    /// <summary>
    /// Static, so shared by all chests; true from the start of OpenTask until the close animation
    /// has been started.
    /// </summary>
    public static bool Opening;

	/// <summary>
	/// Compared against squared distance, so 5000 means about 70.7 units from the player.
	/// </summary>
	public static float ACTIVATE_DISTANCE = 5000.0f;
	/// <summary>
	/// Also a squared distance: 900, i.e. 30 units, within which the aura is shown.
	/// </summary>
	public static float PARTICLES_DISTANCE = 30.0f * 30.0f;

	public static float FADE_SPEED = 0.8f;

    public bool ChestEnabled;
    public Transform PlayerExitPos;

	/// <summary>
	/// One-shot: EnableChest skips the player move when set, then clears it.
	/// </summary>
	public static bool DontMovePlayer;

	[HideInInspector]
	public bool DontCull;

    private GameObject m_pAura;
    private GameObject m_pInnerAura;
    private GameObject m_pGfxModel;
	private Animation m_pAnim;

    private float m_fUpdateTimer;

    private GameObject m_pCamera;

    private string m_strLastPage;

    private void Awake()
    {
        m_pAura = transform.FindChild("aura").gameObject;
        m_pInnerAura = transform.FindChild("treasure_chest_model/inner_aura").gameObject;
        m_pGfxModel = transform.FindChild("treasure_chest_model").gameObject;
		m_pAnim = m_pGfxModel.gameObject.GetComponent<Animation>();

		// Integer Random.Range(0, 5) yields 0 to 4, so the first cull check is offset by 0 to 0.4
		// s, staggering chests loaded together.
		m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + Random.Range(0, 5) * 0.1f;
        m_pCamera = transform.FindChild("camera").gameObject;
    
        m_pCamera.SetActive(false);        
        m_pInnerAura.SetActive(false);
    }

    public void EnableGFX()
    {
        m_pGfxModel.SetActive(true);
        m_pAura.SetActive(true);
    }

	public void Open()
	{
		WorldGame.Instance.StartCoroutine(OpenTask());
	}

	public void Close()
	{
		m_pAnim.clip = m_pAnim["ChestClose@"].clip;
		m_pAnim.Rewind();
		m_pAnim.Play();
	}

	IEnumerator OpenTask()
	{
        Opening = true;
		// Turning the inner aura off before on gives it a fresh activation even if it is still
		// active from an earlier opening.
		m_pInnerAura.SetActive(false);
		m_pInnerAura.SetActive(true);

        GameAudioManager.Instance.PlaySound("World/open_chest", false);       
        GameAudioManager.Instance.PlaySound("World/treasure_big", false);

        m_pAnim.clip = m_pAnim["ChestOpen@"].clip;
        m_pAnim.Rewind();
        m_pAnim.Play();

        yield return new WaitForSeconds(0.26f);        
        WorldGame.Instance.ArtifactChestHUD.StartCoroutine(WorldGame.Instance.ArtifactChestHUD.ChestReward(transform.position));

        // UIArtifactChestHUD.rewarding is polled once per frame; the lid closes only after it goes
        // false.
        while (UIArtifactChestHUD.rewarding)
        {
            yield return new WaitForEndOfFrame();
        }

        Close();
        Opening = false;       
	}

	void Update()
	{
		if(ChestEnabled)
			return;

		if (!WorldGame.CanInteractWithChest())
			return;

		if(!DontCull)
		{
			float fCurTime = TimeManager.Instance.MasterSource.TotalTime;

			if(fCurTime - m_fUpdateTimer > 0.5f)
			{
				m_fUpdateTimer = fCurTime;
		
				float fDist = Vector3.SqrMagnitude(WorldGame.Instance.Player.transform.position - transform.position);

				if(fDist > ACTIVATE_DISTANCE)
				{
					m_pGfxModel.SetActive(false);
					return;
				}
				else
				{
					m_pGfxModel.SetActive(true);
				}

				if(fDist > PARTICLES_DISTANCE)
				{
					m_pAura.SetActive(false);
				}
				else
				{
					m_pAura.SetActive(true);
				}
			}
		}

        // Mouse down
        if (Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
        {
            // Raycast from mouse pos
            Ray pRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit pHit;

            if (Physics.Raycast(pRay, out pHit, 8.5f, Mask))
            {
                ArtifactsChest pChest = pHit.collider.gameObject.GetComponent<ArtifactsChest>();

                // The mask can hit other chests, so only a hit on this chest's own collider
                // enables it.
                if (pChest != null && pChest == this)
                {
                    EnableArtifactsChest();
                }
            }
        }        
	}

    public void EnableArtifactsChest()
    {    
        // Set at once so Update stops culling and taking clicks during the fade; cleared at the
        // end of DisableChest.
        ChestEnabled = true;
        WorldGame.Instance.StartCoroutine(EnableChest());
    }

    IEnumerator EnableChest()
    {
		WorldGame.Instance.CurrentArtifactsChest = this;
		
        // The music fade-out takes half of FADE_SPEED, 0.4 s, matching the delay passed for the
        // chest music.
        GameAudioManager.Instance.FadeOutMusic(FADE_SPEED / 2.0f);
        GameAudioManager.Instance.PlayMusicDelayed("Musics/music_magic_chest", FADE_SPEED / 2.0f, 1.0f);
        WorldGame.Instance.Cam.InputEnabled = false;
        WorldGame.Instance.HUD.gameObject.SetActive(false);
        UIRoot.Instance.FadeToBlack(FADE_SPEED);

        // Fade To black  
        yield return new WaitForSeconds(FADE_SPEED); 

        if (!DontMovePlayer)
        {
            WorldGame.Instance.Player.transform.position = PlayerExitPos.position;
            WorldGame.Instance.Player.transform.rotation = PlayerExitPos.rotation;

            WorldGame.Instance.Cam.Restore(0.0f, true);
        }
		DontMovePlayer = false;

        yield return new WaitForEndOfFrame();        
        m_pCamera.SetActive(true);
        
        m_strLastPage = UIManager.Instance.ActivePageName;
        UIRoot.Instance.OpenPage("ArtifactChestHUD");
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);
        
        yield return new WaitForSeconds(FADE_SPEED);    
    }

    public void DisableArtifactsChest()
    {
        WorldGame.Instance.StartCoroutine(DisableChest());
    }

    IEnumerator DisableChest()
    {
        // Reverses EnableChest behind a black screen: HUD, world page and camera input return
        // while black, and open-world music starts after the fade-in.
        GameAudioManager.Instance.FadeOutMusic(FADE_SPEED);
        UIRoot.Instance.FadeToBlack(FADE_SPEED);
        yield return new WaitForSeconds(FADE_SPEED);

        WorldGame.Instance.HUD.gameObject.SetActive(true);
        UIManager.Instance.GoToPage("WorldHUD");
        m_pCamera.SetActive(false);
        WorldGame.Instance.Cam.InputEnabled = true;
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);
        yield return new WaitForSeconds(FADE_SPEED);
        GameAudioManager.Instance.PlayOpenWorldMusic();
        ChestEnabled = false;
		DontCull = false;       
    }
}
