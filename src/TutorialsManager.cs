/*
 * Keeps a name-keyed catalogue of tutorial prefabs, spawns at most one tutorial instance at a time
 * when a gameplay event asks for one by name, and restores the UI page, camera input and game
 * clock when it is closed. A named request goes through several gates in order: the global enable
 * flag, the lookup, the world filter, the one-at-a-time rule and the watched flag. Only then does
 * it instantiate the tutorial and push it on a stack. The instance name becomes the tutorial's key
 * for later NotifyTutorial messages, and CloseTutorial pops and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialsManager : MonoBehaviour {
    public static TutorialsManager Instance;

    public static bool TutorialsEnabled = true;

    [HideInInspector]
    public bool InTutorial;
    [HideInInspector]
    public bool HasNext;
    [HideInInspector]
    public string ActiveTutorialName;

    private UIPage m_pOldPage = null;

    [SerializeField]
    private Tutorial[] m_Tutorials;
    /// <summary>
    /// Filled once in Start from the serialized array, keyed by the prefab's object name with
    /// exact, case-sensitive matching.
    /// </summary>
    private Dictionary<string, Tutorial> m_kTutorials = new Dictionary<string, Tutorial>(StringComparer.Ordinal);
    /// <summary>
    /// Holds the spawned instances, not the prefabs. While it is non-empty, ShowTutorial(string)
    /// refuses to open another tutorial.
    /// </summary>
    private Stack<Tutorial> m_kActiveTutorials = new Stack<Tutorial>();

    private void Start() {
        Instance = this;

        foreach (Tutorial pTut in m_Tutorials) {
            // Dictionary.Add throws on a repeated name, so two serialized tutorials must never
            // share an object name.
            m_kTutorials.Add(pTut.name, pTut);
        }

        m_Tutorials = null;

        // Volvemos a desactivar el manager
        TutorialsEnabled = false;

    }

    public void ShowTutorial(Tutorial pTutorial) {
        // The page is captured only when no tutorial is showing, so CloseTutorial returns to the
        // page from before the first tutorial.
        if (!InTutorial) {
            m_pOldPage = UIManager.Instance.ActivePage;
        }
        Tutorial pTut = (Instantiate(pTutorial.gameObject) as GameObject).GetComponent<Tutorial>();
        // Instantiate gives the copy a "(Clone)" suffix; restoring the prefab name lets
        // NotifyTutorial find the instance by its catalogue key.
        pTut.name = pTutorial.name;
        InTutorial = true;
        ActiveTutorialName = pTutorial.name;
        HasNext = false;

        m_kActiveTutorials.Push(pTut);
    }

    public void ShowTutorialDelayed( string strTutorialName, float fDelay, int iFrames = 0 ) {
        if( fDelay <= 0 && iFrames <= 0 ) {
            ShowTutorial(strTutorialName);
         } else {
               StartCoroutine( ShowTutorialDelayedTask( strTutorialName, fDelay, iFrames ) );
        }
    }

    /// <summary>
    /// The frame wait and the seconds wait add up. For example, iFrames 2 and fDelay 0.5 wait two
    /// end-of-frames and then half a second.
    /// </summary>
    private IEnumerator ShowTutorialDelayedTask( string strTutorialName, float fDelay, int iFrames ) {
        if( iFrames > 0 ) {
            for(int iSkipFrames = iFrames; iSkipFrames > 0; iSkipFrames--) {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForSeconds( fDelay );
        ShowTutorial(strTutorialName);
    }

    public void ShowTutorial(string strTutorialName) {
        if (!TutorialsEnabled) {
            return;
        }

        Tutorial pTut = null;
        m_kTutorials.TryGetValue(strTutorialName, out pTut);

        if (pTut == null) {
            Debug.LogWarning("TutorialsManager::ShowTutorial -> Tutorial (" + strTutorialName + ") not found !");
            return;
        }

        // Comprobamos si podemos mostrarlo en el mundo actual
        string worldID = Application.loadedLevelName;
        // Every level whose name starts with "Nanook" counts as the single world "Nanook". A level
        // named "Nanook2" therefore passes for a tutorial whose WorldID is "Nanook".
        if (worldID.StartsWith("Nanook")) {
            worldID = "Nanook";
        }
        if (pTut.WorldID != "Any" && pTut.WorldID != worldID) {
            return;
        }

        // No hay más de uno a la vez
        if (m_kActiveTutorials.Count > 0) {
            return;
        }

        // Checamos el booleano que marca si se ha visto alguna vez o no
        if (pTut.Watched) {
            return;
        }

        Debug.LogWarning("TutorialsManager::ShowTutorial ->" + strTutorialName);
        ShowTutorial(pTut);

        // Every tutorial shown through this path is reported as a tracking step, except the one
        // named "TutorialComplete".
        if (BeastQuest_OmniataManager.Instance != null && (!strTutorialName.Equals("TutorialComplete"))) {
            BeastQuest_OmniataManager.Instance.TrackTutorialStep(strTutorialName);
        }
    }

    public void CloseTutorial(Tutorial pTut) {

        // Pops the stack, which throws if no tutorial is active, so CloseTutorial must only follow
        // a successful ShowTutorial.
        RemoveTutorial(pTut);

        //No more tutorials, just reload old page, close.
        InTutorial = false;
        HasNext = false;
        // Returns to the page captured when the first tutorial opened.
        UIManager.Instance.GoToPage(m_pOldPage);

        WorldGame.Instance.Cam.InputEnabled = true;

        // Resumes the master time source only if it is paused, so a tutorial that never paused the
        // clock leaves it untouched.
        if (TimeManager.Instance.MasterSource.IsPaused) {
            TimeManager.Instance.MasterSource.Resume();
        }
    }

    public void RemoveTutorial(Tutorial pTut) {
        //Destroy current tutorial object.
        Destroy(m_kActiveTutorials.Pop().gameObject);
    }

    public bool HasWatched(string strTut) {
        Tutorial pTut = null;
        m_kTutorials.TryGetValue(strTut, out pTut);

        if (pTut == null) {
            // An unknown name reports true, so callers treat a missing tutorial as already seen
            // and skip it.
            return true;
        }

        return pTut.Watched;
    }

    public void NotifyTutorial(string strTutorial, string strMessage) {
        if (!InTutorial) {
            return;
        }
        if (!TutorialsEnabled) {
            return;
        }
        // Only the first active, enabled instance whose name matches receives the message.
        foreach (var tut in m_kActiveTutorials) {
            if (tut != null) {
                if (tut.gameObject.activeSelf) {
                    if (tut.name == strTutorial) {
                        tut.SendMessage(strMessage);
                        return;
                    }
                }
            }
        }
    }
}
