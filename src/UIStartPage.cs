/*
 * Drives the title screen: the version label, the "Moar" side panel of extra links with its news
 * badge, and the play and clear-data buttons. OnEnable freezes the page's intro animation on its
 * first frame until PlayAnimation sets its speed. Update waits for that clip to end before it
 * shows the badges and accepts Space as a play press. Play runs StartGameWebPlayer, which fades to
 * black, opens the world HUD, may start the Nanook prologue, then fades back in; meanwhile the
 * static IsFading flag blocks further clicks. When the static ChangedScene flag is set, Start
 * skips the title and plays a level's intro once or enters the open world directly.
 */
using UnityEngine;
using System.Collections;
using static GameCenterAchievements;

public class UIStartPage : MonoBehaviour
{
    /// <summary>
    /// Shown as "V." followed by this value in tfVersion, which OnShow keeps hidden.
    /// </summary>
    public static readonly string VERSION = "390"; 
    [System.NonSerialized]
    public TitleCutscene titleCutscene;
    public Cutscene PrologueCutscene;
    public UIButton btPlay;
    public UIButton btClearData;
    public UIButton btCloudRestore;
    protected CutscenesManager cutscenesManager;
    protected GameplaysManager gameplaysManager;
    protected UITextField tfStart;
    protected GameObject player;
    protected float tapToPlayScale = 1f;
    protected float startTextScaleTime;

    public GameObject alertIcon;
    protected UIBitmapTextField newsBadgeText;
    protected GameObject newsButton;
    protected GameObject newsBadge;
    protected UIBitmapTextField newBigsBadgeText;
    /// <summary>
    /// Read from the PlayerPrefs key m_defaultNewsVisibility, and only on the refresh made from
    /// Awake.
    /// </summary>
    protected bool defaultNewsVisibility;
    
    protected string animClip;

    public UITextField tfVersion;
    public GameObject MoarPanel;
    public GameObject MoarButtonOpened;
    public GameObject MoarButtonClosed;
    public UIButton NorronorButton;
    public UIButton NewsButton;
    public UIButton AchievementsButton;
    public UIButton HelpButton;
    /// <summary>
    /// Set by ToggleMoarPanel; it picks which Moar button sprite shows and hides the big news alert
    /// while the panel is open.
    /// </summary>
    private bool m_bMoarPanelOpened;

    void OnMoarClick(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);

        // The toggle runs first so the refresh below shows the panel's new state.
        ToggleMoarPanel();
        RefreshMoarButton();
    }

    void OnMoarNorronor(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);

        PluginsUtils.ShowMoreGames();
    }

    void OnMoarAchi(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);

        BeastQuest_Social.Instance.ShowAchievements();
    }

    void OnMoarNews(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);

        if (NorronorNewsManager.Instance != null)
        {
            NorronorNewsManager.Instance.ShowNews();
        }

        // Refreshed after showing the news, because viewing it can change the unread count.
        UpdateNewsfeedButton();
    }

    void OnMoarHelp(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);

        Manager<UIManager>.Get().PushPopup("HelpWebPopup");
    }

    void ToggleMoarPanel()
    {
        // Activated for both opening and closing so the close animation can play; Awake leaves the
        // panel inactive with zero scale.
        MoarPanel.SetActive(true);
        if (!m_bMoarPanelOpened)
        {
            m_bMoarPanelOpened = true;
            MoarPanel.animation.Play("MoarPanelOpen@");
        }
        else
        {
            m_bMoarPanelOpened = false;
            MoarPanel.animation.Play("MoarPanelClose@");
        }
    }

    void RefreshMoarButton(bool isFromAwake = false)
    {
        UpdateNewsfeedButton(isFromAwake);
        
        //  Animate the button 
        MoarButtonOpened.SetActive(  m_bMoarPanelOpened );
        MoarButtonClosed.SetActive( !m_bMoarPanelOpened );
    }

    public void UpdateNewsfeedButton(bool isFromAwake = false)
    {
        // The badge references are looked up on the first call only, which happens from Awake
        // through RefreshMoarButton.
        if (newsButton == null)
        {
            newsButton = MoarPanel.transform.FindChild("MoarNews").gameObject;
            newsBadge = MoarPanel.transform.FindChild("MoarNews/numBadge").gameObject;
            newsBadgeText = MoarPanel.transform.FindChild("MoarNews/numBadge/numTextfield").GetComponent<UIBitmapTextField>();
            newBigsBadgeText = alertIcon.transform.FindChild("numTextfield").GetComponent<UIBitmapTextField>();
        }

        int totalNews = 0;
        int unreadNews = 0;
        if (NorronorNewsManager.Instance != null)
        {
            unreadNews = NorronorNewsManager.Instance.UnreadNews;
            totalNews = NorronorNewsManager.Instance.TotalNews;
        }

        // With 5 news items and 0 unread, the text is set to "0" but the badge is then hidden;
        // with no news at all it is hidden directly.
        if (totalNews > 0)
        {
            newsBadge.SetActive(true);
            newsBadgeText.text = unreadNews.ToString();
            newBigsBadgeText.text = unreadNews.ToString();
            newsBadge.SetActive(unreadNews > 0);
        }
        else
        {
            newsBadge.SetActive(false);
        }

        // The big alert appears only when there is unread news and the panel is closed.
        bool showBigAlert = unreadNews > 0 && !m_bMoarPanelOpened;
        alertIcon.SetActive(showBigAlert);

        // From Awake the news button uses the visibility saved last time, hidden by default;
        // otherwise it shows only if there is at least one news item. Either way the result is
        // saved for the next Awake.
        bool wantsNews = true;
        if (isFromAwake)
        {
            defaultNewsVisibility = PlayerPrefs.GetInt("m_defaultNewsVisibility", 0) == 1;
            wantsNews = defaultNewsVisibility;
        }
        else
        {
            wantsNews = totalNews > 0;
        }

        newsButton.GetComponent<UIButton>().State = (wantsNews) ? UIButton.StateType.Normal : UIButton.StateType.Hidden;

        PlayerPrefs.SetInt("m_defaultNewsVisibility", wantsNews ? 1 : 0);
        PlayerPrefs.Save();
    }

    void OnShow(UIPage page)
    {
        // Unlike the panel refresh, this ignores whether the Moar panel is open.
        bool showBigAlert = NorronorNewsManager.Instance.UnreadNews > 0;
        alertIcon.SetActive(showBigAlert);

        if (!ChangedScene)
        {
            GameAudioManager.Instance.PlayOffgameMusic();
        }
        Debug.Log("TIME TO START" + Time.realtimeSinceStartup);
        if (titleCutscene != null)
        {
            titleCutscene.gameObject.SetActive(true);

        }

        tfVersion.gameObject.SetActive(false);
        tfVersion.text = "V." + VERSION;

        AchievementsButton.gameObject.SetActive(false);
        NewsButton.transform.localPosition = AchievementsButton.transform.localPosition;
        // The badges stay hidden until Update sees the intro clip reach its end.
        transform.FindChild("Badges").gameObject.SetActive(false);
        HelpButton.gameObject.SetActive(true);
        NewsButton.gameObject.SetActive(false);

        transform.FindChild("Badges/windowsPhone/disabled/comingsoon").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("coming_soon");
    }

    void Awake()
    {
        MoarPanel.SetActive(false);
        MoarPanel.transform.localScale = Vector3.zero;

        RefreshMoarButton(isFromAwake: true);

        GameObject managers = GameObject.FindGameObjectWithTag("GameManagers");
        cutscenesManager = managers.GetComponent<CutscenesManager>();
        gameplaysManager = managers.GetComponent<GameplaysManager>();
    }
    
    void Update()
    {
        // normalizedTime reaches 1 at the end of the clip, which cannot happen while OnEnable's
        // zero speed holds and PlayAnimation has not run.
        if(animation[animClip].normalizedTime >= 1f)
        {
            GameObject badges = transform.FindChild("Badges").gameObject;
            if (!badges.activeInHierarchy)
            {
                badges.SetActive(true);
            }

            // Ha terminado de hacerse el fade
            if (Input.GetKeyDown(KeyCode.Space) && Manager<UIManager>.Get().FrontPopup == null && btPlay.State != UIButton.StateType.Hidden && btPlay.gameObject.activeInHierarchy)
            {
                //Si se clicka a espacio, simula hacer el click en el boton
                Signal_OnPlayRelease(btPlay);
            }
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // ChangedScene is static and cleared at the end of this block, so the skip applies once
        // per scene change.
        if (ChangedScene)
        {
            // Stop open world theme and play title theme.           
            GameAudioManager.Instance.StopMusic();
            GameAudioManager.Instance.PlayOpenWorldMusic();
            titleCutscene.gameObject.SetActive(false);

            // Nanook levels match by name prefix and the others by exact name. Each started flag
            // is saved before the cutscene so that level's intro plays only once; Epos is only
            // marked as started, with no cutscene and no switch to the world HUD.
            if (Application.loadedLevelName.StartsWith("Nanook") && !GameData.NanookStarted)
            {
                GameData.NanookStarted = true;
                DataManager.SaveGlobalData();
                CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
                Debug.LogError("UISTARTPAGE START OnPlayCutscene");
            }
            else if (Application.loadedLevelName == "Sepron" && !GameData.SepronStarted)
            {
                GameData.SepronStarted = true;
                DataManager.SaveGlobalData();
                CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
                
            }
            else if (Application.loadedLevelName == "Epos" && !GameData.EposStarted)
            {
                GameData.EposStarted = true;
                DataManager.SaveGlobalData();
            }
            else
            {
                // Any other case goes straight to the world HUD in open-world gameplay.
                UIManager.Instance.GoToPage("WorldHUD");
                gameplaysManager.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);
            }
            ChangedScene = false;
        }
    }

    public static bool IsFading;
    public static bool ChangedScene;
    public static bool ShowPrologue;

    void OnEnable()
    {
        RefreshMoarButton();

        btClearData.transform.FindChild("tfClear").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("clear_data");
        
        btPlay.transform.FindChild("tfPlay").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("play");
        
        // Sets the clip to time 0 with speed 0, and Sample applies that first frame immediately,
        // so the page waits on its opening pose.
        animClip = animation.clip.name;
        animation[animClip].time = 0f;
        animation[animClip].speed = 0f;
        animation.Sample();
    }

    public void PlayAnimation()
    {
        animation[animClip].speed = 1f;
    }

    public void OnClearClick(UIButton button)
    {
        // Clicks are ignored while a fade is running.
        if (IsFading) return;

        GameAudioManager.Instance.PlaySound("Interface/click",false);
        DataManager.Clear();
    }

    void OnCloudDebug1Click(UIButton button)
    {
    }

    void OnCloudDebug2Click(UIButton button)
    {
    }

    void Signal_OnAppleRelease(UIButton button)
    {
        GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.APPLE_STORE);
    }

    void Signal_OnGoogleRelease(UIButton button)
    {
        GameManager.Instance.OnDownloadVersionRelease(GameManager.StoreVersion.GOOGLE_STORE);
    }

    void Signal_OnPlayRelease(UIButton button)
    {
        if (IsFading) return;
        GameAudioManager.Instance.PlaySound("Interface/click",false);

        // The coroutine runs on the gameplays manager, so it does not depend on this page's
        // GameObject staying active once the HUD page opens.
        gameplaysManager.StartCoroutine(StartGameWebPlayer());
    }

    /// <summary>
    /// Fades to black over 0.5 s, opens WorldMapPage, waits 0.5 s, then fades in over 1 s; IsFading
    /// stays true for the whole two seconds.
    /// </summary>
    IEnumerator StartGame()
    {
        IsFading = true;

        Manager<UIRoot>.Get().FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.5f);

        UIRoot.Instance.OpenPage("WorldMapPage");

        yield return new WaitForSeconds(0.5f);
        Manager<UIRoot>.Get().FadeToTransparent(1);

        yield return new WaitForSeconds(1f);

        IsFading = false;
    }

    /// <summary>
    /// Fades out over 0.5 s, switches to the world HUD and open-world gameplay while the screen is
    /// black, then fades back in over 0.5 s before releasing IsFading.
    /// </summary>
    IEnumerator StartGameWebPlayer()
    {
        IsFading = true;

        Manager<UIRoot>.Get().FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.5f);

        UIRoot.Instance.OpenPage("WorldHUD");
        gameplaysManager.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);

        GameAudioManager.Instance.PlayOpenWorldMusic();

        // The title cutscene object is destroyed if one is tagged in the scene.
        if (GameObject.FindGameObjectWithTag("TitleCutscene") != null)
        {
            TitleCutscene titleCutscene = GameObject.FindGameObjectWithTag("TitleCutscene").GetComponent<TitleCutscene>();
            Destroy(titleCutscene.gameObject);
        }

        // The prologue quest is found by its object name, so that object must exist in the loaded
        // scene.
        Quest PrologueQuest = GameObject.Find("00_FollowNanookFootprints").GetComponent<Quest>();

        // On Nanook levels the prologue cutscene plays until its quest is completed; the quest is
        // annulled and the started flag saved first.
        if (Application.loadedLevelName.StartsWith("Nanook") && !QuestManager.Instance.HasCompleted(PrologueQuest))
        {
            PrologueQuest.AnnulQuest();
            GameData.NanookStarted = true;
            DataManager.SaveGlobalData();
            CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
        }
        WorldGame.Instance.Cam.Restore(0f, true);
        Manager<UIRoot>.Get().FadeToTransparent(0.5f);
        yield return new WaitForSeconds(0.5f);

        IsFading = false;
    }
}
