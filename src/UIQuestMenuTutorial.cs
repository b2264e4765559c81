/*
 * Tutorial step that re-shows a help object every five seconds of idle time, and advances once the
 * quest menu closed handler runs.
 */
using UnityEngine;

public class UIQuestMenuTutorial : Tutorial
{
    public GameObject HelpObject;

    float m_fTimeSpentIdle = 0f;

	void Start()
    {
        // Starting at 4.2 brings the first prompt about 0.8 seconds after start.
        m_fTimeSpentIdle = 4.2f;
        HelpObject.SetActive(false);
	}

    private void TutorialQuestMenuClosed()
    {
        m_fTimeSpentIdle = 0f;
        HelpObject.SetActive(false);
        Next();
    }
	
	// Update is called once per frame
	void Update()
    {
        if (m_fTimeSpentIdle > 5f)
        {
            m_fTimeSpentIdle = 0f;
            HelpObject.SetActive(false);
            HelpObject.SetActive(true);
        }
         m_fTimeSpentIdle += m_pTimeSource.DeltaTime;
	}
}
