using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class WorldLoader : Manager<WorldLoader>
{
    public static readonly string url = "http://assets.game-cdn.example/";
    public static readonly bool USE_BUNDLE_LOADING = true;

    private const bool LOAD_FROM_BUNDLES = false;

    private string currentURL = string.Empty;

    string [] names;
    AssetBundle[] bundles;

    public static float DownloadProgress;

    public void ClearBundles()
    {
        if (bundles == null)
            return;

        int size = bundles.Length;

        for(int i = 0;i < size; i++)
        {
            if (bundles[i] != null)
            {
                bundles[i].Unload(true);
                bundles[i] = null;
            }
        }

        Array.Clear(bundles, 0, size);
        PlayerPrefs.SetInt("DownloadedSepron", 0);
        PlayerPrefs.Save();
        Debug.LogWarning("Cleared all the asset bundles");
    }

    void Awake()
    {
        currentURL = url;
        if (!currentURL.EndsWith("/"))
            currentURL += "/";
#if UNITY_IOS
        var iosurlsuffix = "iphone";       
#else
        string iosurlsuffix = string.Empty;
#endif
        currentURL += iosurlsuffix;
        currentURL = currentURL + PluginsUtils.GetVersionString() + "/";

        string[] enumNames = Enum.GetNames(typeof(WorldGame.WorldType));
        names = new string[enumNames.Length];
        bundles =  new AssetBundle[enumNames.Length];
        int counter = 0;
        foreach (string enumName in enumNames)
            names[counter++] = enumName.ToLowerInvariant();
    }
    
    public IEnumerator LoadLevel(string levelName, System.Action<float, bool, float> progress)
    {
        string levelNameLo = levelName.ToLowerInvariant();
        int    levelIndex = Array.IndexOf(names, levelNameLo);
        bool   bundleDownload = false;

        progress(0.0f, bundleDownload, 0);

        if (levelIndex == 0 || !LOAD_FROM_BUNDLES)
        {
            while (!Application.CanStreamedLevelBeLoaded(levelName))
                yield return new WaitForEndOfFrame();
            
            //wait for everything to be set for loading or you will trigger remote calls during the loading process
            var norronorAPIManagerGo = GameObject.FindGameObjectWithTag("NorronorAPI");
            if (norronorAPIManagerGo != null)
            {
                NorronorAPIManager norronorAPIManager = norronorAPIManagerGo.GetComponent<NorronorAPIManager>();
                while (!norronorAPIManager.ApiReady || !norronorAPIManager.LanguageSet)
                    yield return new WaitForEndOfFrame();
            }

            AsyncOperation levelLoadAsync = Application.LoadLevelAsync(levelName);
            while (!levelLoadAsync.isDone)
            {
                progress(levelLoadAsync.progress, bundleDownload, 1.0f);
                yield return null;
            }

            progress(1.0f, bundleDownload, 1.0f);
        }
        else
        {
            AssetBundle bundle = bundles[levelIndex];

            if ( null == bundle )
            {
                int bundleVersion = BeastQuestDataLoader.GetBundleVersion(names[levelIndex]);
                Debug.LogWarning("Loading bundle @ path ---> " + currentURL + levelName + ".unity3d");
                using (WWW dloadAsync = WWW.LoadFromCacheOrDownload(currentURL + levelName + ".unity3d", bundleVersion))
                {
                    LoadingScreen.IsDownloadingAssets = true;
                    DownloadProgress = 0.0f; //keep 0% for 5 frames to let UI show

                    for (int i = 0; i < 5; i++)
                        yield return null;

                    if (!dloadAsync.isDone)
                    {
                        bundleDownload = true;
                        progress(0.0f, bundleDownload, 0.0f);

                        DownloadProgress = dloadAsync.progress;

                        while (!dloadAsync.isDone)
                        {
                            DownloadProgress = dloadAsync.progress;
                            progress(0.0f, bundleDownload, dloadAsync.progress);
                            yield return null;
                        }

                        LoadingScreen.IsDownloadingAssets = false;

                        if (String.IsNullOrEmpty(dloadAsync.error))
                        {
                            DownloadProgress = 100.0f;
                            PlayerPrefs.SetInt("Downloaded" + levelName, 1);
                            PlayerPrefs.Save();
                          
                            progress(0.0f, bundleDownload, 1.0f);
                        }
                    }

                    bundle = bundles[levelIndex] = dloadAsync.assetBundle;

                       
                }
           }

            if (bundle != null)
            {
                /*non streamed scenes*/
                UnityEngine.Object scene = bundle.mainAsset;
                AsyncOperation levelLoadAsync = Application.LoadLevelAsync(levelName);
                
                while (!levelLoadAsync.isDone)
                {
                    progress(levelLoadAsync.progress, bundleDownload, 1.0f);
                    yield return null;
                }
                
                Debug.Log("unloading bundle , loading complete");
                bundle.Unload(false);

                progress(1.0f, bundleDownload, 1.0f);
            }
            else
            {
                if (GameObject.Find("ShowStuff") != null) 
                {
                    Debug.Log("some network error!");
                    GameObject.Find("ShowStuff").SetActive(false);

                    LoadingScreen.ShowError = true;
                }
            }
        }
    }
}
