/*
 * Drives the main in-game HUD overlay: quest step banner, miss/nice notices, help banners,
 * artifact and daily-challenge notices, panorama notice, a queued share popup and the
 * dialog/cutscene skip buttons. Awake records the quest banner's rest positions and lays out the
 * dialog box for the screen's aspect ratio, and Start derives the alternate banner position from
 * them. Update moves the quest banner between those positions and maps the Space key to the skip
 * buttons. Share and help notices open through coroutines that wait until the rest of the UI is
 * idle, and shareOnFBFlag with shareOnFBList makes the share popups open one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGenericHUD : MonoBehaviour
{
	[HideInInspector]
	public Vector3 DefaultStepPos2;

	[HideInInspector]
	public Vector3 DefaultStepPos;

	[HideInInspector]
	public Vector3 AlternateStepPos;

	public GameObject ArrowNoticeMiss;

	public GameObject ArrowNoticeNice;

	public GameObject HelpNoticeObj;

	public GameObject HelpNoticeIcons;

	public UITextField HelpNoticeTitle;

	public UITextField HelpNoticeDesc;

	public UITextField HelpNoticeButtonText;

	public GameObject ShareOnFBObj;

	private bool shareOnFBFlag;

	/// <summary>
	/// Achievement types waiting for their share popup while another one is pending or open;
	/// HideFacebookSharePopup takes them in order.
	/// </summary>
	private List<GameCenterAchievements.AchievementType> shareOnFBList;

	public GameObject SkipCutsceneButton;

	public GameObject SaveIcon;

	public GameObject AchievNotice;

	public GameObject DailyChallengeNotice;

	public GameObject QuestStepObj;

	public UITextField QuestStepText;

	public GameObject PanoramaNotice;

	public UITextField PanoramaNameText;

	public UIButton PanoramaButton;

	public UITextField tfAchiTitle;

	public UITextField tfDailyChallengeDescription;

	public TitleCutscene titleCutscene;

	protected UIButton skipDialogButton;

	protected UIButton skipTitleCutsceneButton;

	public static bool ShowSaveIcon;

	public static bool FlyerActive;

	public GameObject UIArtifactCollectedMenuPrefab;

	public void ShowArrowNotice(bool bMiss)
	{
		// Each notice is set to the opposite state and then to its final one, so the one that ends
		// up visible is switched off and on again, which restarts it even if it was already
		// active.
		this.ArrowNoticeMiss.SetActive(!bMiss);
		this.ArrowNoticeMiss.SetActive(bMiss);
		this.ArrowNoticeNice.SetActive(bMiss);
		this.ArrowNoticeNice.SetActive(!bMiss);
	}

	public void CollectedArtifact(Artifact.ArtifactTypes eType)
	{
		Artifact artifact;
		artifact = ArtifactsManager.Instance.GetArtifact(eType);
		UIArtifactCollectedMenu pCollectedMenu;
		// A fresh menu is created from the prefab on each call, placed at the centre of the UI
		// root and filled with the artifact data.
		pCollectedMenu = (UnityEngine.Object.Instantiate(this.UIArtifactCollectedMenuPrefab) as GameObject).GetComponent<UIArtifactCollectedMenu>();
		pCollectedMenu.name = "ArtifactCollectedMenu";
		pCollectedMenu.transform.parent = UIRoot.Instance.transform;
		pCollectedMenu.transform.localPosition = Vector3.zero;
		pCollectedMenu.Setup(artifact);
	}

	private void Update()
	{
		if (this.QuestStepObj.activeSelf)
		{
			// While the reward popup is open the banner snaps to the lower rest position, and the
			// return skips the Space-key handling for that frame.
			if (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
			{
				this.QuestStepObj.transform.position = this.DefaultStepPos2;
				return;
			}
			else if (UIGenericHUD.FlyerActive)
			{
				if (this.QuestStepObj.transform.position != this.AlternateStepPos)
				{
					// Slerp with a factor of 6 × deltaTime covers a fixed share of the remaining
					// distance each frame, so the banner slows as it nears its target.
					this.QuestStepObj.transform.position = Vector3.Slerp(this.QuestStepObj.transform.position, this.AlternateStepPos, 6f * TimeManager.deltaTime);
				}
			}
			else if (!WorldGame.Instance.RewardPopup.gameObject.activeSelf && this.QuestStepObj.transform.position != this.DefaultStepPos)
			{
				this.QuestStepObj.transform.position = Vector3.Slerp(this.QuestStepObj.transform.position, this.DefaultStepPos, 6f * TimeManager.deltaTime);
			}
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// Space triggers only a skip button that exists, is not Disabled and is active in the
			// hierarchy; both may fire in the same frame.
			if (this.skipDialogButton != null && this.skipDialogButton.State != UIButton.StateType.Disabled && this.skipDialogButton.gameObject.activeInHierarchy)
			{
				this.OnSkipDialogClick(this.skipDialogButton);
			}
			if (this.skipTitleCutsceneButton != null && this.skipTitleCutsceneButton.State != UIButton.StateType.Disabled && this.skipTitleCutsceneButton.gameObject.activeInHierarchy)
			{
				this.SkipTitleCutscene(this.skipTitleCutsceneButton);
			}
		}
	}

	private void OnHideGUI(UIButton pButton)
	{
		// Works only with cheats on. The pause decision reads the page state before the toggle:
		// hiding a shown page pauses the master time source, and showing it again resumes it.
		if (UIWorldHUD.Cheats)
		{
			bool bPageShown;
			bPageShown = UIManager.Instance.ActivePage.gameObject.activeSelf;
			if (bPageShown)
			{
				TimeManager.Instance.MasterSource.Pause();
			}
			else
			{
				TimeManager.Instance.MasterSource.Resume();
			}
			UIManager.Instance.ActivePage.gameObject.SetActive(!UIManager.Instance.ActivePage.gameObject.activeSelf);
		}
	}

	private void OnSkipDialogClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", 0.6f);
		DialogsManager.Instance.SkipDialog();
	}

	private void OnEnable()
	{
		this.tfAchiTitle.text = LocalizationsManager.GetLocaleString("achievement_completed");
		// The cutscene skip button starts hidden and is shown only in the Nanook (prefix match),
		// Sepron and Epos scenes once the matching GameData started flag is set.
		this.SkipCutsceneButton.SetActive(false);
		if (Application.loadedLevelName.StartsWith("Nanook") && GameData.NanookStarted)
		{
			this.SkipCutsceneButton.SetActive(true);
		}
		else if (Application.loadedLevelName == "Sepron" && GameData.SepronStarted)
		{
			this.SkipCutsceneButton.SetActive(true);
		}
		else if (Application.loadedLevelName == "Epos" && GameData.EposStarted)
		{
			this.SkipCutsceneButton.SetActive(true);
		}
		// Every notice starts hidden each time the HUD is enabled.
		this.SaveIcon.SetActive(false);
		this.QuestStepObj.SetActive(false);
		this.PanoramaNotice.SetActive(false);
		this.AchievNotice.SetActive(false);
		this.DailyChallengeNotice.SetActive(false);
	}

	public bool IsFacebookSharePopupActive
	{
		get
		{
			return (this.ShareOnFBObj != null && this.ShareOnFBObj.activeInHierarchy);
		}
	}

	public void ShowFacebookSharePopup(GameCenterAchievements.AchievementType kAchievType)
	{
		// one share popup at a time: the others wait for HideFacebookSharePopup
		if (this.shareOnFBFlag)
		{
			this.shareOnFBList.Add(kAchievType);
			return;
		}
		base.StartCoroutine(this.ShareOnFacebookTask(kAchievType));
	}

	private IEnumerator ShareOnFacebookTask(GameCenterAchievements.AchievementType kAchievType)
	{
		Debug.Log("ShareOnFacebookTask");
		// Set before the first wait so requests made during the delay go to the queue.
		this.shareOnFBFlag = true;
		yield return new WaitForSeconds(1f);
		// After a 1-second delay this polls once per frame until CanOpen reports the UI idle.
		while (!this.CanOpen())
		{
			yield return new WaitForEndOfFrame();
		}
		this.ShareOnFBObj.SetActive(false);
		// Turning the popup off and on restarts it, and Start is re-sent so it reads the new
		// AchiToShare value.
		this.ShareOnFBObj.SetActive(true);
		UIShareOnFacebookMenu.AchiToShare = GameCenterAchievements.Instance.GetAchievement(kAchievType);
		this.ShareOnFBObj.SendMessage("Start");
		WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		yield break;
	}

	private bool CanOpen()
	{
		bool result;
		// True only with no fade running, the share popup closed, the HUD active, no popups, no
		// dialog, no cutscene and open-world gameplay.
		result = (!UIRoot.Instance.fader.fadeGo.activeSelf && !this.ShareOnFBObj.activeSelf && WorldGame.Instance.HUD.gameObject.activeSelf && !UIRoot.Instance.ThereAreActivePopups() && !DialogsManager.Instance.IsInDialog && GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld && !CutscenesManager.Instance.InCutscene());
		return result;
	}

	public void HideFacebookSharePopup()
	{
		this.shareOnFBFlag = false;
		this.ShareOnFBObj.SetActive(false);
		if (this.shareOnFBList.Count > 0)
		{
			// The flag has just been cleared, so this call starts a new task instead of queueing;
			// the entry it used is removed right after.
			this.ShowFacebookSharePopup(this.shareOnFBList[0]);
			this.shareOnFBList.RemoveAt(0);
		}
		else if (this.shareOnFBList.Count <= 0 && !this.ShareOnFBObj.gameObject.activeSelf)
		{
			// HUD buttons come back only when the queue is empty, since a queued popup hides them
			// again.
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
		}
	}

	public void ShowHelpNotice(HelpNotice.HelpNoticeTypes eType)
	{
		base.StartCoroutine(this.HelpNoticeTask(eType));
	}

	private IEnumerator HelpNoticeTask(HelpNotice.HelpNoticeTypes eType)
	{
		yield return new WaitForSeconds(1f);
		// The conditions are awaited one after another, so one checked earlier can turn false
		// again while a later one is being waited on.
		while (!WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			yield return new WaitForEndOfFrame();
		}
		while (UIRoot.Instance.ThereAreActivePopups())
		{
			yield return new WaitForEndOfFrame();
		}
		while (UIManager.Instance.FrontPopup != null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (!WorldGame.Instance.Cam.InputEnabled)
		{
			yield return new WaitForEndOfFrame();
		}
		while (DialogsManager.Instance.IsInDialog)
		{
			yield return new WaitForEndOfFrame();
		}
		this.HelpNoticeObj.SetActive(false);
		this.HelpNoticeObj.SetActive(true);
		foreach (Transform pChild in this.HelpNoticeIcons.transform)
		{
			// The icon shown is the child whose name equals the enum value's name; all others are
			// hidden.
			pChild.gameObject.SetActive(eType.ToString() == pChild.name);
		}
		// Types other than these three keep whatever title and description text was set before.
		if (eType == HelpNotice.HelpNoticeTypes.ShopQuest)
		{
			this.HelpNoticeTitle.text = LocalizationsManager.GetLocaleString("banner_Cartographer_title");
			this.HelpNoticeDesc.text = LocalizationsManager.GetLocaleString("banner_Cartographer_desc");
		}
		else if (eType == HelpNotice.HelpNoticeTypes.GoldProtection)
		{
			this.HelpNoticeTitle.text = LocalizationsManager.GetLocaleString("banner_GoldProtection_title");
			this.HelpNoticeDesc.text = LocalizationsManager.GetLocaleString("banner_GoldProtection_desc");
		}
		else if (eType == HelpNotice.HelpNoticeTypes.MoreGold)
		{
			this.HelpNoticeTitle.text = LocalizationsManager.GetLocaleString("banner_MoreGold_title");
			this.HelpNoticeDesc.text = LocalizationsManager.GetLocaleString("banner_MoreGold_desc");
		}
		this.HelpNoticeButtonText.text = LocalizationsManager.GetLocaleString("banner_Open_Store");
		yield break;
	}

	public void HideHelpNotice()
	{
		this.HelpNoticeObj.SetActive(false);
	}

	public void ShowQuestStep(string strText)
	{
		// The off/on toggle restarts the banner, and z is forced to 0 while x and y are kept.
		this.QuestStepObj.SetActive(false);
		this.QuestStepObj.SetActive(true);
		this.QuestStepObj.transform.position = new Vector3(this.QuestStepObj.transform.position.x, this.QuestStepObj.transform.position.y, 0f);
		this.QuestStepText.text = strText;
		if (WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			QuestManager.Instance.UpdateHUDQuestInfo();
		}
	}

	public void ShowAchievementNotice(AchievementData kData)
	{
	}

	public void ShowDailyChallengeNotice(string kData)
	{
		this.DailyChallengeNotice.SetActive(false);
		this.DailyChallengeNotice.SetActive(true);
		Transform pNameChild;
		// The notice needs a child named "tfName" carrying a UITextField for the text.
		pNameChild = this.DailyChallengeNotice.transform.FindChild("tfName");
		pNameChild.GetComponent<UITextField>().text = kData;
	}

	public void ShowPanoramaNotice(string strPanoramaName)
	{
		this.PanoramaNotice.SetActive(false);
		this.PanoramaNotice.SetActive(true);
		this.PanoramaNameText.text = strPanoramaName;
	}

	private void SkipTitleCutscene(UIButton pButton)
	{
		this.titleCutscene.Skip();
		this.SkipCutsceneButton.SetActive(false);
	}

	private void OpenStore(UIButton pButton)
	{
		this.HelpNoticeObj.SetActive(false);
		this.ShareOnFBObj.SetActive(false);
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		UIManager pUIManager;
		pUIManager = Manager<UIManager>.Get();
		pUIManager.PushPopup("StorePopup");
		// Relies on PushPopup making the store popup the FrontPopup before it is configured.
		pUIManager.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
		pUIManager.FrontPopup.GetComponent<UIStorePopup>().FixScroller();
	}

	private void Start()
	{
		// Runs after Awake, so DefaultStepPos already holds the banner's starting position.
		this.AlternateStepPos = new Vector3(this.DefaultStepPos.x, this.DefaultStepPos.y - 0.42f, this.DefaultStepPos.z);
	}

	private void Awake()
	{
		// Rest positions are taken from where the banner sits in the scene before anything moves
		// it.
		this.DefaultStepPos = this.QuestStepObj.transform.position;
		this.DefaultStepPos2 = this.QuestStepObj.transform.position + Vector3.down * 3.7f;
		this.HelpNoticeObj.SetActive(false);
		this.ShareOnFBObj.SetActive(false);
		this.shareOnFBList = new List<GameCenterAchievements.AchievementType>();
		UINineSlice pDialogBG;
		pDialogBG = this.transform.FindChild("AnimatedBottomCenterAnchor/DialogCharacter/animation/BG").GetComponent<UINineSlice>();
		UITextField pDialogText;
		pDialogText = this.transform.FindChild("AnimatedBottomCenterAnchor/DialogCharacter/animation/txtObj/tfDialogTextChar").GetComponent<UITextField>();
		Transform pTextObj;
		pTextObj = this.transform.FindChild("AnimatedBottomCenterAnchor/DialogCharacter/animation/txtObj");
		Transform pPortraits;
		pPortraits = this.transform.FindChild("AnimatedBottomCenterAnchor/DialogCharacter/animation/Portraits");
		BoxCollider2D pSkipCollider;
		pSkipCollider = this.transform.FindChild("AnimatedBottomCenterAnchor/DialogCharacter/animation/SkipButton").GetComponent<BoxCollider2D>();
		float fReferenceAspect;
		fReferenceAspect = 1.5f;
		float fScreenAspect;
		fScreenAspect = (float)Screen.width / (float)Screen.height;
		// Widths designed for a 1.5 aspect ratio are scaled to the screen; on a 16:9 screen
		// (≈1.778) a width of 10 becomes about 11.85.
		pDialogBG.width = pDialogBG.width / fReferenceAspect * fScreenAspect;
		pDialogBG.pivot = new Vector2(0f, pDialogBG.height * 0.5f);
		// With the pivot at the left middle, shifting left by half the width keeps the box centred
		// on its parent.
		pDialogBG.transform.localPosition = new Vector3(-pDialogBG.width * 0.5f, 0f, 0f);
		// Portraits sit 0.15 inside the box's left edge and the text 1.1 to the right of the
		// portraits.
		pPortraits.transform.localPosition = pDialogBG.transform.localPosition + Vector3.right * 0.15f;
		pDialogText.width = pDialogText.width / fReferenceAspect * fScreenAspect - 0.25f;
		pDialogText.ApplyParameters();
		pTextObj.transform.localPosition = pPortraits.transform.localPosition + Vector3.right * 1.1f;
		// Puts the skip button 0.5 inside the box's right edge.
		pSkipCollider.transform.localPosition = Vector3.right * (pDialogBG.width * 0.5f - 0.5f);
		this.skipDialogButton = pSkipCollider.GetComponent<UIButton>();
		this.skipTitleCutsceneButton = this.transform.FindChild("CenterAnchor/SkipTitleCutsceneButton").GetComponent<UIButton>();
	}
}
