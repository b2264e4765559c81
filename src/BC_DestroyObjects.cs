/*
 * A timed challenge to destroy a number of named objects. Entering its trigger asks
 * BowChallengesManager to start it, and hits arrive as the manager's OnTargetHit message.
 * UpdateChallenge runs every frame while the challenge is on, updates the HUD, and ends the
 * challenge on timeout or once the count is reached. Both endings show the icon, hide the objects
 * and pass the result to the manager.
 */
using UnityEngine;

public class BC_DestroyObjects : BowChallenge {

	public string ObjectToDestroy;
	public int DestroyCount;

	private int m_iDestroyedObjects = 0;

	private float m_fCurrentTimer;

	//Bow Challenge coliders for starting events
	private void OnTriggerEnter(Collider kCollider) {

		//We want elenna, if she doesn't exist we want the player
		//She/He can be disabled if we're on a map where we don't have online play
		if(kCollider.gameObject.name.Contains("Player") || (kCollider.gameObject.name.Contains("Elenna") && WorldGame.Instance.ElennaNPC.IsControlledByPlayer())) {
			// Either the player object or a player-controlled Elenna can start the challenge.
			BowChallengesManager.Instance.StartBowChallenge(this);
		}
	}

	/// <summary>
	/// The target's name must appear inside ObjectToDestroy: with ObjectToDestroy "Jars", a target
	/// named "Jar" counts but "Jar (1)" does not.
	/// </summary>
	private void OnTargetHit(string strTargetName) {

		if(ObjectToDestroy.Contains(strTargetName)) {
			m_iDestroyedObjects++;
		}
	}

	public override void UpdateChallenge () {

		WorldGame.Instance.BowHUD.UpdateChallengeInfo(m_fCurrentTimer, AvailableTime, "\n \nJars " + m_iDestroyedObjects + "/" + DestroyCount);

		// m_fCurrentTimer holds the start time: if the challenge starts at 100 with AvailableTime
		// 30, it fails once TimeManager.time passes 130 (an AvailableTime of -1 never runs out).
		// The timeout is checked first, so it wins if the last jar falls on the same frame.
		if(AvailableTime >= 0 && TimeManager.time - m_fCurrentTimer > AvailableTime) {
			FailedChallenge();
		}
		else if(m_iDestroyedObjects >= DestroyCount) {

			CompleteChallenge();
		}
	}

	public override void StartChallenge() {

		// The manager calls StartChallenge at once and again after its fade, so the clock counts
		// from the second call.
		m_fCurrentTimer = TimeManager.time;
		WorldGame.Instance.BowHUD.ShowChallengeInfo(ChallengeTitle, "Destroy " + DestroyCount + " " + ObjectToDestroy + " in " + AvailableTime + " seconds");
	}

	public override void CompleteChallenge() {

		//enable the icon
		ChallengeIcon.SetActive(true);

		//Hide the objects
		ChallengeObjects.SetActive(false);
		BowChallengesManager.Instance.EndBowChallenge(true);
	}

	public override void FailedChallenge() {

		//enable the icon
		ChallengeIcon.SetActive(true);

		//Hide the objects
		ChallengeObjects.SetActive(false);
		BowChallengesManager.Instance.EndBowChallenge(false);
	}

	public override void ShowRewardCam(bool bCompleted) {

		WorldGame.Instance.BowHUD.ShowChallengeReward(bCompleted);
		WorldGame.Instance.ElennaNPC.RewardBowChallenge(bCompleted);

		//Activate the cam first
		RewardCam.SetActive(true);
	}
}
