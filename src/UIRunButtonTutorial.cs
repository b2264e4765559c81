/*
 * Tutorial step for the run button. It fixes the camera look every frame, counts idle time only
 * while not running and re-shows help after four idle seconds. It counts held-run time, and once
 * more than 1.5 seconds have built up it stops the player and advances.
 */
using UnityEngine;

public class UIRunButtonTutorial : Tutorial
{
    public UITextField Text;
    public GameObject HelpObject;

    private float m_fTimeSpentRunning = 0f;
    private float m_fTimeSpentIdle = 0f;

    bool m_bRunning  = false;


    private void Start()
    {
        Text.text = LocalizationsManager.GetLocaleString("tutorial_run_button");
        HelpObject.SetActive(false);
    }

    private void TutorialRun(UIButton pButton)
    {
        WorldGame.Instance.Player.Run(true );
		m_bRunning = true;
        // Pressing resets the idle timer, so help does not reappear while the player is running.
        m_fTimeSpentIdle = 0f;
    }

    private void TutorialRunRelease(UIButton pButton)
    {
        WorldGame.Instance.Player.Stop();
		m_bRunning = false;
    }

    private void Update()
    {
        WorldGame.Instance.Cam.SetLook( 80f, 20f );

        if(m_fTimeSpentIdle > 4f)
        {
            m_fTimeSpentIdle = 0f;
            HelpObject.SetActive(false);
            HelpObject.SetActive(true);
        }

        if (!m_bRunning)
        {
            m_fTimeSpentIdle += TimeManager.deltaTime;
        }

        if(m_bRunning)
        {
            m_fTimeSpentRunning += TimeManager.deltaTime;
        }

        // Run time is not reset on release, so separate presses add up: holding twice for 0.8
        // seconds passes 1.5.
        if(m_fTimeSpentRunning > 1.5f)
        {
            // Setting the total to -1 stops the threshold from passing again on the next frame.
            m_fTimeSpentRunning = -1f;

            WorldGame.Instance.Player.Stop();
            m_bRunning = false;
            Next();
        }
    }
}
