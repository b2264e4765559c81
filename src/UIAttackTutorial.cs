/*
 * Drives the basic attack step of a tutorial. Start stops the beast's attacks and shows the
 * prompt. Each press sends a full sword request-and-release pair to the player character, and each
 * AttackedInTutorial call lights one more step icon. Once five attacks are counted and a further
 * 1.2 s pass, Update calls Next.
 */
using UnityEngine;

public class UIAttackTutorial : Tutorial
{
	public UITextField Text;
	public GameObject HelpObject;

	public GameObject TutorialStep_0;
	public GameObject TutorialStep_1;
	public GameObject TutorialStep_2;
	public GameObject TutorialStep_3;
	public GameObject TutorialStep_4;
	
	private float m_fTimeSpentIdle;

	private float m_fTimeSpentAfter;
	private int m_iUsedAttackTimes;

	void Start()
	{
		GameManager.Instance.currentBattleGO.BroadcastMessage("OnStopBeastAttacking");
		Text.text = LocalizationsManager.GetLocaleString("tutorial_attack");
		HelpObject.SetActive(false);
		UpdateStepsIcons();
	}

	void UpdateStepsIcons()
	{
		// Icons fill in order: after three attacks, steps 0–2 are on and steps 3–4 are off.
		TutorialStep_0.SetActive((m_iUsedAttackTimes > 0));
		TutorialStep_1.SetActive((m_iUsedAttackTimes > 1));
		TutorialStep_2.SetActive((m_iUsedAttackTimes > 2));
		TutorialStep_3.SetActive((m_iUsedAttackTimes > 3));
		TutorialStep_4.SetActive((m_iUsedAttackTimes > 4));
	}

	private void TutorialAttackPress(UIButton pButton)
	{
		m_fTimeSpentIdle = 0;
		HelpObject.SetActive(false);
		// Sending the release straight after the request makes one tap a complete
		// press-and-release.
		WorldGame.Instance.PlayerChar.SendMessage("OnSwordRequest");
		WorldGame.Instance.PlayerChar.SendMessage("OnSwordRelease");
	}

	private void TutorialAttackRelease(UIButton pButton)
	{
		WorldGame.Instance.PlayerChar.SendMessage("OnSwordRelease");
	}

	private void AttackedInTutorial()
	{
		m_iUsedAttackTimes++;
		GameAudioManager.Instance.PlaySound("Interface/snowball_tap", false);
		UpdateStepsIcons();
		// Only the fifth hit restarts the after-timer; later hits keep counting without resetting
		// it.
		if (m_iUsedAttackTimes == 5)
		{
			m_fTimeSpentAfter = 0;
		}
	}

	void Update()
	{
		// After more than 4 s without a press, toggling the help off and then on re-enables it, so
		// whatever runs on enable starts again.
		if (m_fTimeSpentIdle > 4)
		{
			m_fTimeSpentIdle = 0;
			HelpObject.SetActive(false);
			HelpObject.SetActive(true);
		}
		m_fTimeSpentIdle += TimeManager.deltaTime;

		if (m_iUsedAttackTimes >= 5)
		{
			m_fTimeSpentAfter += TimeManager.deltaTime;
			if (m_fTimeSpentAfter > 1.2f)
			{
				// From -1 the timer needs more than 2.2 s to pass 1.2 again while the attack count
				// stays at five or more.
				m_fTimeSpentAfter = -1;
				Next();
			}
		}

	}

}
