/*
 * Teaches the charged attack. A press sends only a sword request, so the charge lasts as long as
 * the button is held, and ChargedAttackedInTutorial marks the step complete and forces the
 * release. One second after completion, Update plays a sound, starts ReactivateFight and calls
 * Next. That coroutine waits for the tutorial to end before telling the battle to resume beast
 * attacks.
 */
using System.Collections;
using UnityEngine;

public class UIChargedAttackTutorial : Tutorial
{
	public UITextField Text;
	public GameObject HelpObject;
	
	private float m_fTimeSpentIdle;
	private float m_fTimeSpentAfter;
	private bool m_bComplete;

	void Start()
	{
		Text.text = LocalizationsManager.GetLocaleString("tutorial_charged_attack");
		HelpObject.SetActive(false);
	}

	private void TutorialChargedAttackPress(UIButton pButton)
	{
		// Once the step is complete, further presses are ignored so no new charge begins.
		if (m_bComplete)
		{
			return;
		}
		m_fTimeSpentIdle = 0;
		HelpObject.SetActive(false);
		WorldGame.Instance.PlayerChar.SendMessage("OnSwordRequest");
	}

	private void TutorialChargedAttackRelease(UIButton pButton)
	{
		WorldGame.Instance.PlayerChar.SendMessage("OnSwordRelease");
	}

	private void ChargedAttackedInTutorial()
	{
		m_bComplete = true;
		WorldGame.Instance.PlayerChar.SendMessage("OnSwordRelease");
	}

	void Update()
	{
		if (m_bComplete)
		{
			m_fTimeSpentAfter += TimeManager.deltaTime;
			if (m_fTimeSpentAfter > 1f)
			{
				m_fTimeSpentAfter = -1;
				GameAudioManager.Instance.PlaySound("Interface/snowball_tap", false);
				// Hosting the coroutine on TutorialsManager ties its life to that object rather
				// than to this tutorial.
				TutorialsManager.Instance.StartCoroutine(ReactivateFight());
				Next();
			}
		}
		m_fTimeSpentIdle += TimeManager.deltaTime;
	}

	private IEnumerator ReactivateFight()
	{
		UITutorialComplete.CompleteText = LocalizationsManager.GetLocaleString("tutorial_ready_to_fight");
		// After one frame it polls every frame until TutorialsManager reports no tutorial, then
		// reverses the OnStopBeastAttacking broadcast that UIAttackTutorial sends in Start.
		yield return new WaitForEndOfFrame();

		// Wait until the tutorial is gone
		while (TutorialsManager.Instance.InTutorial)
		{
			yield return new WaitForEndOfFrame();
		}

		// Continue Fight!
		GameManager.Instance.currentBattleGO.BroadcastMessage("OnRestartBeastAttacking");
	}

}
