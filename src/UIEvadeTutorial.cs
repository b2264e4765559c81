/*
 * Teaches evading left and right while time is frozen. Each FreezeWarnEvade method pauses the
 * master time source, swaps the prompt and enables only the arrows to use. A press resumes time,
 * sends OnEvadeRequest and records the time; Update sends the matching OnEvadeRelease 0.65 s
 * later, so one tap gives a held evade. Each EvadedInTutorial call lights a step icon and locks
 * the arrows. After the third evade and a further 1.2 s, an optional forced move sequence goes to
 * the battle before Next.
 */
using UnityEngine;

public class UIEvadeTutorial : Tutorial
{
	public UITextField Text;
	public GameObject HelpObject;
	public UIButton ArrowLeftButton;
	public GameObject ArrowLeftHelp;
	public UIButton ArrowRightButton;
	public GameObject ArrowRightHelp;

	public GameObject TutorialStep_0;
	public GameObject TutorialStep_1;
	public GameObject TutorialStep_2;

	public MoveSequence[] forcedMoveSequence;
	
	private float m_fTimeSpentIdle;
	private float m_fTimeSpentAfter;
	
	/// <summary>
	/// None means no evade is waiting for its automatic release.
	/// </summary>
	private Character.EvadeDirections m_eEvadeDir = Character.EvadeDirections.None;

	private float m_fReleaseTime;
	private int m_iTimesEvaded;

	void Start()
	{
		m_fTimeSpentIdle = 3;
		Text.text = LocalizationsManager.GetLocaleString("tutorial_evade_tutorial1");
		HelpObject.SetActive(false);
		UpdateStepsIcons();
		// Both arrows start disabled; only the FreezeWarn methods enable them.
		ArrowLeftButton.State = UIButton.StateType.Disabled;
		ArrowRightButton.State = UIButton.StateType.Disabled;
		ArrowLeftHelp.SetActive(false);
		ArrowRightHelp.SetActive(false);
	}

	private void UpdateStepsIcons()
	{
		TutorialStep_0.SetActive((m_iTimesEvaded > 0));
		TutorialStep_1.SetActive((m_iTimesEvaded > 1));
		TutorialStep_2.SetActive((m_iTimesEvaded > 2));
	}
	
	private void Unfreeze()
	{
		if (TimeManager.Instance.MasterSource.IsPaused)
		{
			TimeManager.Instance.MasterSource.Resume();
		}

		ArrowRightButton.State = UIButton.StateType.Disabled;
		ArrowLeftButton.State = UIButton.StateType.Disabled;
		// Switches this tutorial's clock to the master source, so press timestamps and Update
		// timing read the same clock that was just resumed.
		m_pTimeSource = TimeManager.Instance.MasterSource;
		HelpObject.SetActive(false);
	}

	private void TutorialEvadeLeftPress(UIButton pButton)
	{
		// Unfreeze runs first so m_fReleaseTime is read from the master source that Update later
		// compares against.
		Unfreeze();
		m_fTimeSpentIdle = 0;
		HelpObject.SetActive(false);
		m_eEvadeDir = Character.EvadeDirections.Left;
		m_fReleaseTime = m_pTimeSource.TotalTime;

		WorldGame.Instance.PlayerChar.SendMessage("OnEvadeRequest", Character.EvadeDirections.Left);
	}

	private void TutorialEvadeRightPress(UIButton pButton)
	{
		Unfreeze();
		m_fTimeSpentIdle = 0;
		HelpObject.SetActive(false);
		m_eEvadeDir = Character.EvadeDirections.Right;
		m_fReleaseTime = m_pTimeSource.TotalTime;
		
		WorldGame.Instance.PlayerChar.SendMessage("OnEvadeRequest", Character.EvadeDirections.Right);
	}
	
	private void FreezeWarnEvadeCenter()
	{
		if (!TimeManager.Instance.MasterSource.IsPaused)
		{
			TimeManager.Instance.MasterSource.Pause();
		}
		Text.text = LocalizationsManager.GetLocaleString("tutorial_evade_tutorial2");
		WarnEvadeCenter();
	}

	private void FreezeWarnEvadeLeft()
	{
		if (!TimeManager.Instance.MasterSource.IsPaused)
		{
			TimeManager.Instance.MasterSource.Pause();
		}
		Text.text = LocalizationsManager.GetLocaleString("tutorial_evade_tutorial3");
		WarnEvadeLeft();
	}
	
	private void FreezeWarnEvadeRight()
	{
		if (!TimeManager.Instance.MasterSource.IsPaused)
		{
			TimeManager.Instance.MasterSource.Pause();
		}
		Text.text = LocalizationsManager.GetLocaleString("tutorial_evade_tutorial4");
		WarnEvadeRight();
	}

	private void WarnEvadeCenter()
	{
		ArrowRightHelp.SetActive(false);
		// Toggling off and then on re-enables each arrow hint, so it restarts even if it was
		// already visible.
		ArrowRightHelp.SetActive(true);
		
		ArrowLeftHelp.SetActive(false);
		ArrowLeftHelp.SetActive(true);

		ArrowLeftButton.State = UIButton.StateType.Normal;
		ArrowRightButton.State = UIButton.StateType.Normal;
	}

	private void WarnEvadeRight()
	{
		ArrowRightHelp.SetActive(false);
		ArrowRightHelp.SetActive(true);
		
		// Only the direction being taught stays pressable.
		ArrowLeftButton.State = UIButton.StateType.Disabled;
		ArrowRightButton.State = UIButton.StateType.Normal;
	}

	private void WarnEvadeLeft()
	{
		ArrowLeftHelp.SetActive(false);
		ArrowLeftHelp.SetActive(true);

		ArrowLeftButton.State = UIButton.StateType.Normal;
		ArrowRightButton.State = UIButton.StateType.Disabled;
	}
	

	private void EvadedInTutorial()
	{
		m_iTimesEvaded++;
		GameAudioManager.Instance.PlaySound("Interface/snowball_tap", false);
		UpdateStepsIcons();
		// Only the third evade starts the closing timer.
		if (m_iTimesEvaded == 3)
		{
			m_fTimeSpentAfter = 0;
		}
		// Both arrows stay locked until the next FreezeWarn call opens them again.
		ArrowLeftButton.State = UIButton.StateType.Disabled;
		ArrowRightButton.State = UIButton.StateType.Disabled;

		HelpObject.SetActive(false);
	}

	void Update()
	{
		// Example: a press at total time 10.0 means the first frame past 10.65 sends the release
		// with the stored direction; the direction is then cleared so the release is sent once.
		if (m_eEvadeDir != Character.EvadeDirections.None && m_pTimeSource.TotalTime - m_fReleaseTime > 0.65f)
		{
			WorldGame.Instance.PlayerChar.SendMessage("OnEvadeRelease", m_eEvadeDir);
			m_eEvadeDir = Character.EvadeDirections.None;
			m_fReleaseTime = -1;
		}
		m_fTimeSpentIdle += m_pTimeSource.DeltaTime;

		if (m_iTimesEvaded >= 3)
		{
			m_fTimeSpentAfter += m_pTimeSource.DeltaTime;
			if (m_fTimeSpentAfter > 1.2f)
			{
				m_fTimeSpentAfter = -1;

				// The configured array is passed to the current battle data by message; a null
				// field skips it.
				if (forcedMoveSequence != null)
				{
					GameplaysManager.Instance.CurrentBattleData.SendMessage ("OnForceSliceMoveSequence", forcedMoveSequence);
				}

				Next();
			}
		}
	}

}
