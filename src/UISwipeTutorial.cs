/*
 * Tutorial step for swiping: it enables battle HUD input, re-shows a help object every four idle
 * seconds, and when the swipe completes it resumes paused master time and advances.
 */
using UnityEngine;

public class UISwipeTutorial : Tutorial
{

	public GameObject HelpObject;

    float m_fTimeSpentIdle = 0f;

	void Start()
    {
        // Starting at 3.5 brings the first prompt about half a second after start.
        m_fTimeSpentIdle = 3.5f;
        HelpObject.SetActive(false);

        WorldGame.Instance.BattleHUD.EnableInput();
        HelpObject.SetActive(false);
	}

    private void TutorialSwipeComplete()
    {
        m_fTimeSpentIdle = 0f;
        HelpObject.SetActive(false);
        // Time is resumed before Next(), so the following step starts with the master source
        // running.
        Unfreeze();
        Next();
    }

    //different from normal Unfreeze, don't call Next()
    private void Unfreeze()
    {
        if (TimeManager.Instance.MasterSource.IsPaused)
        {
            TimeManager.Instance.MasterSource.Resume();
        }
        HelpObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update()
    {
        if (m_fTimeSpentIdle > 4f)
        {
            m_fTimeSpentIdle = 0f;
            HelpObject.SetActive(false);
            HelpObject.SetActive(true);
        }
		m_fTimeSpentIdle += m_pTimeSource.DeltaTime;
	}
}
