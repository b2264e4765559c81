/*
 * Drives a clickable treasure chest: it hides the model and aura by distance, picks the chest on
 * left click, plays the open animation with a reward, and fades into and out of a chest camera and
 * HUD page. Update culls and picks only while WorldGame allows chest interaction, and a click on
 * this chest calls EnableMagicChest, which DisableMagicChest later undoes. Open and the enable and
 * disable calls run their coroutines on WorldGame.Instance, so those timed sequences are tied to
 * that object's lifetime rather than this chest's. The static Opening and DontMovePlayer flags are
 * shared by every chest.
 */
using UnityEngine;
using System.Collections;

public class AduroMagicChest : MonoBehaviour 
{
	/// <summary>
	/// Compared against squared distance, so the model hides beyond about 70.7 units (the square
	/// root of 5000).
	/// </summary>
	public static float ACTIVATE_DISTANCE = 5000f;

	/// <summary>
	/// Also squared, so the aura shows only within 30 units.
	/// </summary>
	public static float PARTICLES_DISTANCE = 900f;
	public static float FADE_SPEED = 0.8f;
	
	public LayerMask				Mask;
	public bool						MagicChestEnabled;
	public static bool				Opening;
	
	public Transform				PlayerExitPos;
	
	/// <summary>
	/// When set, the next EnableChest leaves the player where it is; EnableChest then clears the
	/// flag, so it covers one entry only.
	/// </summary>
	public static bool				DontMovePlayer;

	/// <summary>
	/// While true, distance culling is skipped; DisableChest sets it back to false after the final
	/// fade.
	/// </summary>
	[HideInInspector]
	public bool						DontCull;

	private GameObject				m_pAura;
	private GameObject				m_pInnerAura;
	private GameObject				m_pGfxModel;
	private	Animation				m_pAnim;
	
	private float					m_fUpdateTimer;
	
	private GameObject				m_pCamera;
	
	
	private string					m_strLastPage;
	
	
	// Use this for initialization
	void Awake() 
	{
		this.m_pAura = transform.FindChild("aura").gameObject;
		this.m_pInnerAura = transform.FindChild("treasure_chest_model/inner_aura").gameObject;
		this.m_pGfxModel = transform.FindChild("treasure_chest_model").gameObject;
		this.m_pAnim = this.m_pGfxModel.gameObject.GetComponent<Animation>();
		// Offsets each chest's first cull check by 0 to 0.4 seconds (integer Range 0 to 4, times
		// 0.1), so chests don't all check on the same frame.
		this.m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + Random.Range(0, 5) * 0.1f;
		
		this.m_pCamera = transform.FindChild("camera").gameObject;
		this.m_pCamera.SetActive(false);		
		
		this.m_pInnerAura.SetActive(false);
		
	}
	

	public void Open()
	{
		// This is needed becuase the master chest is on a the overworld (no task)
		// and the slave chest are in dugeons (tasks we need to check for)
		AchievementsManager.Instance.AddStep("AduroChest", 1);
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.AduroChest, false);		
		
		WorldGame.Instance.StartCoroutine( this.OpenTask());
		
	}
	

	public void Close()
	{
		this.m_pAnim.clip = this.m_pAnim["ChestClose@"].clip;
		this.m_pAnim.Rewind();
		this.m_pAnim.Play();
	}
	

	private IEnumerator OpenTask()
	{
		Opening = true;
		// Turning the inner aura off before on makes it run its activation again even if it was
		// already active.
		this.m_pInnerAura.SetActive(false);
		this.m_pInnerAura.SetActive(true);
		GameAudioManager.Instance.PlaySound("World/open_chest");
		GameAudioManager.Instance.PlaySound("World/treasure_big");
		
		this.m_pAnim.clip = this.m_pAnim["ChestOpen@"].clip;
		this.m_pAnim.Rewind();
		this.m_pAnim.Play();
		
		
		// The reward HUD starts 0.75 s into the open animation and the lid closes 0.55 s later, so
		// Opening stays true for about 1.3 s.
		yield return new WaitForSeconds(0.75f);

		WorldGame.Instance.MagicChestHUD.StartCoroutine(WorldGame.Instance.MagicChestHUD.ChestReward(transform.position));
		
		yield return new WaitForSeconds(0.55f);
		
		this.Close();
		Opening = false;
	}
	


	public void EnableGFX()
	{
		this.m_pGfxModel.SetActive(true);
		this.m_pAura.SetActive(true);
	}
	


	// Update is called once per frame
	void Update() 
	{
		if(!WorldGame.CanInteractWithChest())
		{
			return;
		}
		
		// Culling
		if( !this.DontCull )
		{
			float fCurTime = TimeManager.Instance.MasterSource.TotalTime;
			// Distance checks run at most every 0.5 s of master time; between checks the last
			// visibility stays as it was.
			if(fCurTime - this.m_fUpdateTimer > 0.5f)
			{
				this.m_fUpdateTimer = fCurTime;
				float fPlayerChestDist = Vector3.SqrMagnitude(WorldGame.Instance.Player.transform.position - transform.position);
				if(fPlayerChestDist > ACTIVATE_DISTANCE)
				{
					this.m_pGfxModel.SetActive(false);						
					return;
				}

				this.m_pGfxModel.SetActive(true);
				if(fPlayerChestDist > PARTICLES_DISTANCE)
				{
					this.m_pAura.SetActive(false);						
				}
				else
				{
					this.m_pAura.SetActive(true);
				}
			}			
		}

		// Picking
		if(Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
		{
			Ray pRay = Camera.main.ScreenPointToRay(Input.mousePosition); 
			RaycastHit pHit;
			
			// Only hits within 8.5 units on the Mask layers count.
			if(Physics.Raycast(pRay, out pHit, 8.5f, this.Mask))
			{
				AduroMagicChest pChest = pHit.collider.gameObject.GetComponent<AduroMagicChest>();
				// Every chest casts the same ray in its own Update, so this check lets only the
				// chest that was hit respond.
				if(pChest != null && pChest == this)
				{  
					this.EnableMagicChest();
				}
				  
			}			
		}
	}
	
	public void EnableMagicChest()
	{
		WorldGame.Instance.StartCoroutine( this.EnableChest() );
	}
	
	private IEnumerator EnableChest()
	{
		WorldGame.Instance.CurrentMagicChest = this;
		
		GameAudioManager.Instance.PlayTemporaryMusic("Musics/music_magic_chest", 1.0f);
		
		WorldGame.Instance.Cam.InputEnabled = false;
		
		WorldGame.Instance.HUD.gameObject.SetActive(false);
		
		UIRoot.Instance.FadeToBlack(FADE_SPEED);
		
		yield return new WaitForSeconds(FADE_SPEED);
		
		
		if(!DontMovePlayer)
		{
			WorldGame.Instance.Player.transform.position = this.PlayerExitPos.position;
			WorldGame.Instance.Player.transform.rotation = this.PlayerExitPos.rotation;
			WorldGame.Instance.Cam.Restore(0, true);
		}
		DontMovePlayer = false;
		
		yield return new WaitForEndOfFrame();
		
		// The chest camera turns on only after the player has moved and a frame has ended, while
		// the screen is still black.
		this.m_pCamera.SetActive(true);		
		
		

		this.MagicChestEnabled = true;
		this.m_strLastPage = UIManager.Instance.ActivePageName;
		UIRoot.Instance.OpenPage("MagicChestHUD");
		UIRoot.Instance.FadeToTransparent(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);
		
	}
	
	public void DisableMagicChest()
	{
		WorldGame.Instance.StartCoroutine( this.DisableChest() );
	}
	
	/// <summary>
	/// Reverses EnableChest behind a black fade: it brings back the HUD and the world page, turns
	/// off the chest camera and gives camera input back.
	/// </summary>
	private IEnumerator DisableChest()
	{

		GameAudioManager.Instance.StopTemporaryMusic();
		
		UIRoot.Instance.FadeToBlack(FADE_SPEED);
		
		yield return new WaitForSeconds(FADE_SPEED);
		
		
		WorldGame.Instance.HUD.gameObject.SetActive(true);
		UIManager.Instance.GoToPage("WorldHUD");
		
		this.m_pCamera.SetActive(false);
		WorldGame.Instance.Cam.InputEnabled = true;
		
		this.MagicChestEnabled = false;
		
		UIRoot.Instance.FadeToTransparent(FADE_SPEED);
		
		yield return new WaitForSeconds(FADE_SPEED);

		this.DontCull = false;
	}	
}
