/*
 * Runs the loading scene. It shows a random localized tip, asks the WorldLoader to load
 * LevelToLoad and turns each progress callback into the label and bar, switching to a download
 * percentage while assets download. A coroutine pings a server every few seconds to keep
 * thereIsConnection current. Update turns a long connection loss during download into the error
 * object. The object survives the level change and destroys itself once both load and download
 * progress reach 1; Awake resets the static flags each time the scene opens.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadingScreen : MonoBehaviour 
{
    /// <summary>
    /// The scene to load next; GameManager sets it before quitting, and a null value falls back to
    /// Nanook in Start.
    /// </summary>
    public static string LevelToLoad = null;
    public static bool IsDownloadingAssets = false;
    public static bool ShowError = false;


    public TextMesh LoadingText;
    public TextMesh TipText;


    public UIBar LoadingBar;

    private float m_fStartLoadingTime;
    private int m_iOldPercent;
    private int m_iCurrentPercent;


    /// <summary>
    /// Start overwrites all seven entries with the localized tips_1 to tips_7 strings, so the array
    /// length must match those keys.
    /// </summary>
    string[] m_aTips = new string[]
	{
		"Hold the sword button to charge the attack!",
		"Secret treasures lie buried in hidden places...",
		"Press the button at the very last moment to execute a Perfect Block!",
		"Make sure to repair your shield before dangerous battles",
		"Upgrade your equipment so that you're a match for any foe",
		"If your Quest proves too hard, check out the Aduro's Magic Shop!",
		"Tap on the minimap to expand it"
	};

    public LoadingScreenErrorObject ErrorObj;
    /// <summary>
    /// Highest download percentage seen so far; any rise counts as proof of a working connection.
    /// </summary>
    int m_iLastProgress= 0;
    /// <summary>
    /// Seconds of continuous connection loss during download, set to -1 once the error is shown.
    /// </summary>
    float m_fConnectionLostTime = 0;
    WWW ping = null;

    void Awake()
    {
        ShowError = false;
        IsDownloadingAssets = false;
        WorldLoader.DownloadProgress = 0f;
        m_fStartLoadingTime = Time.time;
    }

    // Use this for initialization
    void Start ()
    {
        LoadingText.text = LocalizationsManager.GetLocaleString("loading") + " ";
        if (LevelToLoad == null)
        {
            LevelToLoad = "Nanook";
        }

        m_aTips[0] = LocalizationsManager.GetLocaleString("tips_1");
        m_aTips[1] = LocalizationsManager.GetLocaleString("tips_2");
        m_aTips[2] = LocalizationsManager.GetLocaleString("tips_3");
        m_aTips[3] = LocalizationsManager.GetLocaleString("tips_4");
        m_aTips[4] = LocalizationsManager.GetLocaleString("tips_5");
        m_aTips[5] = LocalizationsManager.GetLocaleString("tips_6");
        m_aTips[6] = LocalizationsManager.GetLocaleString("tips_7");

        LoadingBar.Init(0, 100);

        // A tip is picked, but the tip text and its label are then hidden.
        TipText.text = m_aTips[UnityEngine.Random.Range(0, m_aTips.Length)];
        TipText.gameObject.SetActive(false);
        TipText.transform.parent.FindChild("TipLabel").gameObject.SetActive(false);

        var loader = Manager<WorldLoader>.Get();

        ConnectionTest();

        // Kept alive through the level load so the progress callback can keep updating the screen
        // until it destroys this object.
        DontDestroyOnLoad(this.gameObject);
        loader.StartCoroutine(loader.LoadLevel(LevelToLoad, (progress, download, dloadProgress) =>
             {
                 // The screen finishes only when both the level load and the asset download report
                 // 1.
                 if ((progress >= 1f && dloadProgress >= 1f))
                 {
                     Debug.LogWarning("asdasd");
                     DestroyImmediate(this.gameObject);
                 }

                 // For example, progress 0.456 becomes 46%.
                 var percent = Mathf.RoundToInt(progress * 100);
                 m_iCurrentPercent = percent;

                 if (LoadingText != null)
                 {
                     if (IsDownloadingAssets)
                     {
                         // The download percentage is truncated rather than rounded, so 0.999
                         // shows 99%.
                         int percentDownload = (int)(WorldLoader.DownloadProgress * 100);
                         if (percentDownload > m_iLastProgress)
                         {
                             thereIsConnection = true;
                             m_iLastProgress = percentDownload;
                         }

                         if (percentDownload > 0)
                         {
                             LoadingText.text = LocalizationsManager.GetLocaleString("downloading") + " " + percentDownload + "%";
                             LoadingBar.SetValue(percentDownload, 100f);
                         }
                         else
                         {
                             LoadingText.text = LocalizationsManager.GetLocaleString("loading") + "...";
                         }
                     }
                     else
                     {
                         LoadingText.text = LocalizationsManager.GetLocaleString("loading") + " " + percent + "%";
                         LoadingBar.SetValue(progress * 100f, 100f);
                     }
                 }

                 if (m_iCurrentPercent > m_iOldPercent)
                 {
                     m_iOldPercent = m_iCurrentPercent;
                 }
             }));
    }

    void ConnectionTest()
    {
        StartCoroutine("TestConnection");
    }

    void OnDestroy()
    {
        StopCoroutine("TestConnection");
        if (ping != null)
        {
            ping.Dispose();
            ping = null;
        }
    }

    /// <summary>
    /// Each cycle requests a timestamp and waits up to 1.5 s; a timeout or an error marks the
    /// connection lost, and a reply marks it present. The next ping comes after 5 s minus the time
    /// spent, but never under 2 s. For example, a 1.5 s timeout leads to a 3.5 s pause.
    /// </summary>
    IEnumerator TestConnection()
    {
        ping = null;
        float timeTaken = 0;
        while (true)
        {
            timeTaken = 0;
            using (ping = new WWW("http://api.gameportal.example/v1/timestamp"))
            {
                while (!ping.isDone && timeTaken < 1.5f)
                {
                    yield return 0;
                    timeTaken += Time.deltaTime;
                }

                if(!ping.isDone || !string.IsNullOrEmpty(ping.error))
                {
                    thereIsConnection = false;
                }
                else
                {
                    thereIsConnection = true;
                }
            }
            ping = null;
            yield return new WaitForSeconds(Mathf.Max(2,5-timeTaken));
        }
    }
    bool thereIsConnection = true;
	// Update is called once per frame
    void Update()
    {
        // Once ShowError is set, here or elsewhere, the error object stays visible and the timers
        // stop.
        if (ShowError)
        {
            m_fConnectionLostTime = -1;
            thereIsConnection = false;
            m_fStartLoadingTime = -1;
            ErrorObj.gameObject.SetActive(true);
            return;
        }

        if (IsDownloadingAssets == false)
            return;

        else if ((Time.time - m_fStartLoadingTime) >= 10)
        {
            if (!thereIsConnection)
            {                
                m_fConnectionLostTime += Time.deltaTime;
            }
            else
            {
                m_fConnectionLostTime = 0;
            }

            if (m_fConnectionLostTime >= 10)
            {
                ShowError = true;
            }
        }
    }

    protected bool wasLoadingLevel;
    protected bool wasDownloading;
    protected int m_iCurrPercentBeforePause = 0;
    /// <summary>
    /// On pause it records whether a level load or a download was running. On resume the loader is
    /// stopped and the loading scene restarts with the same LevelToLoad, except when a download
    /// alone was running.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            wasLoadingLevel = Application.isLoadingLevel;
            wasDownloading = IsDownloadingAssets;
            m_iCurrPercentBeforePause = m_iCurrentPercent;
        }
        else
        {
            if (wasLoadingLevel || !wasDownloading)
            {
                var loader = Manager<WorldLoader>.Get();
                loader.StopAllCoroutines();
                DestroyImmediate(this.gameObject);
                UIStartPage.ChangedScene = false;
                Application.LoadLevel("loading");
            }
        }
    }
}
