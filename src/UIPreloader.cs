/*
 * Boots the game from the first scene. Awake keeps this object alive across loads, sets a 60 fps
 * target with no screen sleep, and creates the NorronorAPI object. Start reports the session and
 * runs LoadLevel. LoadLevel turns the loader animation into a progress bar fed by WorldLoader,
 * then waits a frame and waits for game data. It tracks the user, destroys this object and opens
 * pageToLoad.
 */
using UnityEngine;
using System.Collections;


/* *
    Initial level loaded at startup. Handles the loading of an actual initial level which loads the inner levels.
*/
public class UIPreloader : MonoBehaviour {

    public static bool isHighQuality = true;

    [System.NonSerialized]
    public string sceneToLoad;

    public string pageToLoad = "StartPage";

    public Animation loader;
    protected string loaderClip;	

    void Awake() {
        // Kept across scene loads so this object and its loading coroutine survive while the world
        // scene loads.
        DontDestroyOnLoad(gameObject);     
		Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;               

        PluginsUtils.ConsoleLog("Beast Quest - ver: " + PluginsUtils.GetVersionString());                			

        loaderClip = loader.clip.name;
        sceneToLoad = GetNameOfSceneToLoad();

        sceneToLoad = "Nanook_WEB";

		// A new object named and tagged NorronorAPI is created, carrying both API components.
		GameObject norronorAPIGO = new GameObject("NorronorAPI");
		norronorAPIGO.AddComponent<NorronorAPI>();
		norronorAPIGO.AddComponent<NorronorAPIManager>();
        norronorAPIGO.tag = "NorronorAPI";

        transform.FindChild("bar").gameObject.SetActive(false);
        transform.FindChild("gradient_half").gameObject.SetActive(false);       

        UIStartPage.ChangedScene = false;
    }

     /// <summary>
     /// Returns the last stage played, defaulting to "Nanook". "Sepron" also falls back to "Nanook"
     /// while DownloadedSepron is 0.
     /// </summary>
     public static string GetNameOfSceneToLoad(){
        if(PlayerPrefs.GetString("LastStagePlayed", "Nanook") == "Sepron" && 
            PlayerPrefs.GetInt("DownloadedSepron", 0) == 0) {
            return "Nanook";
        }

        return PlayerPrefs.GetString("LastStagePlayed", "Nanook");
    }

    void SetQualitySettings(){
        float frequency = 1;

        string processorType = SystemInfo.processorType;
        Debug.Log("### PROCESSOR TYPE: " + processorType);

        int idx = processorType.LastIndexOf("GHz");

        int freqIdx = (idx > 0) ? processorType.LastIndexOfAny(" @".ToCharArray(), idx) : -1;

        if (idx > -1 && 
            freqIdx > -1 &&
            !float.TryParse(processorType.Substring(freqIdx + 1, idx - freqIdx - 1), out frequency)){
            frequency = 1;
        }

        int cores = SystemInfo.processorCount;        
        Debug.Log("### CORES: " + cores + ", FREQ (GHz): " + frequency + ", MEMORY: " + SystemInfo.systemMemorySize);

        Debug.Log("### BEFORE CHANGES - Time.fixedDeltaTime: " + Time.fixedDeltaTime + 
            " - Time.maximumDeltaTime: " + Time.maximumDeltaTime);

        Application.targetFrameRate = 60;
        isHighQuality = true;

        Debug.Log("### AFTER CHANGES - Time.fixedDeltaTime: " + Time.fixedDeltaTime + 
            " - Time.maximumDeltaTime: " + Time.maximumDeltaTime);

        Debug.Log("### Using Quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
    }

    void Start() {
        if(BeastQuest_AppsFlyerManager.Instance != null) {
            BeastQuest_AppsFlyerManager.Instance.OnSessionBegin();
        }
        StartCoroutine(LoadLevel());
    }

    void OnDestroy() {
    }	

    /// <summary>
    /// The clip is played at speed 0, so it never advances on its own. Its normalizedTime follows
    /// the loader's progress from 0 to 1 and is set to 1 when loading ends.
    /// </summary>
    IEnumerator LoadLevel() {
        loader.Play(loaderClip);
        loader[loaderClip].speed = 0;
        loader[loaderClip].normalizedTime = 0;

        WorldLoader worldLoader = Manager<WorldLoader>.Get();
        yield return worldLoader.StartCoroutine(worldLoader.LoadLevel(sceneToLoad,
            (float progress, bool downloading, float dloadProgress) => {
                // The callback checks for a destroyed loader before writing to it.
                if (loader != null) {
                    loader[loaderClip].normalizedTime = progress;
                }
            })
        );        

        loader[loaderClip].normalizedTime = 1;

        // wait frame to let the WorldPlayerStart to reinit the level (looking to fix crash in shadow system) - 16/09/2014
        yield return new WaitForEndOfFrame();

        // Polls once per frame until game data reports loaded, so the target page never opens
        // before the data exists.
        while (!BeastQuestDataLoader.DataLoaded) {
            yield return new WaitForEndOfFrame();
        }
        
        // player registration
        if(BeastQuest_OmniataManager.Instance != null) {
            BeastQuest_OmniataManager.Instance.TrackUser("guest");
        }   

        // Destroy takes effect at the end of the frame, so the page switch on the next line still
        // runs.
        Destroy(this.gameObject);
        Manager<UIManager>.Get().GoToPage(pageToLoad);                        
    }
}
