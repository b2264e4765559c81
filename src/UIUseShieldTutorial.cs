/*
 * Tutorial step that needs three shield uses. Pressing sends a block request and resumes paused
 * time. Releasing schedules a block release after a short delay. Each use counted by
 * UsedShieldInTutorial lights one step icon. After the third use and 1.2 more seconds, the step
 * releases the block, can force a slice move sequence on the battle data, and advances. While the
 * shield is not held, idle time brings back the help prompt.
 */
using UnityEngine;

public class UIUseShieldTutorial : Tutorial
{
    public UITextField Text;


    public GameObject HelpObject;
    public GameObject TutorialStep_0;
    public GameObject TutorialStep_1;
    public GameObject TutorialStep_2;


    public MoveSequence[] forcedMoveSequence;

    float m_fTimeSpentIdle = 0f;
    float m_fTimeSpentAfter;
    int m_iUsedShieldTimes = 0;


    bool m_bOk = false;


    /// <summary>
    /// A value of -1 means no release is pending; Update checks for a value above 0.
    /// </summary>
    float m_fReleaseTime = -1f;

    private void Start()
    {
        Text.text = LocalizationsManager.GetLocaleString("tutorial_use_shield");
        HelpObject.SetActive(false);
        UpdateStepsIcons();

        WorldGame.Instance.BattleHUD.EnableInput();
    }

    private void UpdateStepsIcons()
    {
        // Icons light cumulatively: after two uses, steps 0 and 1 show.
        TutorialStep_0.SetActive(m_iUsedShieldTimes > 0);
        TutorialStep_1.SetActive(m_iUsedShieldTimes > 1);
        TutorialStep_2.SetActive(m_iUsedShieldTimes > 2);
    }


    private void TutorialShieldPress(UIButton pButton)
    {
        m_fTimeSpentIdle = 0f;
        HelpObject.SetActive(false);

        // While this is true, idle time stops counting, so help does not reappear during a hold.
        m_bOk = true;

        WorldGame.Instance.PlayerChar.SendMessage("OnBlockRequest");

        Unfreeze();
    }

    private void TutorialShieldRelease(UIButton pButton)
    {
        m_bOk = false;
        // Stores the release moment instead of releasing at once; Update sends the release after
        // the delay.
        m_fReleaseTime = m_pTimeSource.TotalTime;
    }

    private void UsedShieldInTutorial()
    {
        m_iUsedShieldTimes++;

        GameAudioManager.Instance.PlaySound("Interface/snowball_tap", false);
        UpdateStepsIcons();

        // The third use starts the closing timer that Update counts toward 1.2 seconds.
        if (m_iUsedShieldTimes == 3)
        {
            m_fTimeSpentAfter = 0;
        }
        Unfreeze();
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
        // Before any use the release waits 0.65 seconds, then 0.2. A release at total time 10.0
        // with no uses yet fires on the first frame after 10.65.
        float releaseSeconds = 0.65f;
        if (m_iUsedShieldTimes > 0)
        {
            releaseSeconds = 0.2f;
        }

        if (m_fReleaseTime > 0 && m_pTimeSource.TotalTime - m_fReleaseTime > releaseSeconds)
        {
            m_fReleaseTime = -1f;
            WorldGame.Instance.PlayerChar.SendMessage("OnBlockRelease");
        }

        if (m_fTimeSpentIdle > 4f)
        {
            m_fTimeSpentIdle = 0f;
            HelpObject.SetActive(false);
            HelpObject.SetActive(true);
        }

        if (!m_bOk)
        {
            m_fTimeSpentIdle += m_pTimeSource.DeltaTime;
        }

        if (m_iUsedShieldTimes >= 3)
        {
            m_fTimeSpentAfter += m_pTimeSource.DeltaTime;

            if (m_fTimeSpentAfter > 1.2f)
            {
                // Setting the timer to -1 keeps the next frame from passing the check again.
                m_fTimeSpentAfter = -1f;

                WorldGame.Instance.PlayerChar.SendMessage("OnBlockRelease");

                // The forced sequence is sent only when the array is set.
                if (forcedMoveSequence != null)
                {
                    GameplaysManager.Instance.CurrentBattleData.SendMessage("OnForceSliceMoveSequence", forcedMoveSequence);
                }

                Next();
            }
        }
	}
}
