/*
 * Runs one bow challenge at a time. StartBowChallenge records the challenge and fades into its
 * scene, Update ticks it each frame, EndBowChallenge destroys it and shows its reward, and
 * CloseChallenge hides the reward camera and clears it. Target hits reach the running challenge
 * through NotifyTargetHit.
 */
using UnityEngine;
using System.Collections;

public class BowChallengesManager : MonoBehaviour {

	public static BowChallengesManager Instance = null;

	public bool IsInChallenge;

	private BowChallenge m_pCurrentChallenge;

	private void Awake() {

		// The last instance to wake becomes Instance.
		Instance = this;
	}

	private void Update() {

		if(m_pCurrentChallenge == null) { return; }

		if(IsInChallenge) {
			m_pCurrentChallenge.UpdateChallenge();
		}
	}

	//Some coliders start an event, this will start it
	public void StartBowChallenge(BowChallenge pChallenge) {

		m_pCurrentChallenge = pChallenge;

		// The coroutine runs on GameManager, so it is tied to that object rather than this one.
		GameManager.Instance.StartCoroutine(EnableChallenge(pChallenge));

		pChallenge.StartChallenge();

		// This is set right away, so UpdateChallenge starts ticking during the half-second fade.
		IsInChallenge = true;
	}

	//Send me the curent challenge
	private IEnumerator EnableChallenge(BowChallenge pChallenge) {

		//Disable the icon
		pChallenge.ChallengeIcon.SetActive(false);
		WorldGame.Instance.HUD.gameObject.SetActive(false);

		UIRoot.Instance.FadeToBlack(0.5f);
		yield return new WaitForSeconds(0.5f);
		WorldGame.Instance.HUD.gameObject.SetActive(true);

		//Disable the player
		WorldGame.Instance.Player.gameObject.SetActive(false);

		//Enable objects
		pChallenge.ChallengeObjects.SetActive(true);

		//Move Elenna into position
		WorldGame.Instance.ElennaNPC.transform.position = pChallenge.ElennaPos.position;
		WorldGame.Instance.ElennaNPC.transform.rotation = pChallenge.ElennaPos.rotation;

		UIRoot.Instance.FadeToTransparent(0.5f);

		WorldGame.Instance.OpenBowSession();

		//Start the bow challenge
		pChallenge.StartChallenge();
	}

	//Challenge has ended, what now? show the reward please!
	public void EndBowChallenge(bool bCompleted) {

		if(bCompleted) {

            GameAudioManager.Instance.PlaySound("quest_complete", false);

			// Destroy waits until the end of the frame, so ShowRewardCam below still reaches the
			// challenge.
			Destroy(m_pCurrentChallenge.gameObject);
		}
		else {

			//Destroy the current challenge so we can start again on respawn
			Destroy(m_pCurrentChallenge.gameObject);
		}

		//Show the card with the stuff
		m_pCurrentChallenge.ShowRewardCam(bCompleted);

		// Clearing this stops Update from ticking the challenge, while m_pCurrentChallenge stays
		// set until CloseChallenge.
		IsInChallenge = false;
	}

	//Callback from the reward button
	public void CloseChallenge() {

		//We need to close the cam
		m_pCurrentChallenge.RewardCam.SetActive(false);

		m_pCurrentChallenge = null;
	}

	public void NotifyTargetHit(string strTargetName) {

		// Hits outside a challenge are dropped; otherwise the name goes by SendMessage to
		// OnTargetHit, and challenges without that method are skipped without error.
		if(m_pCurrentChallenge == null) { return; }

		//Notify the current challenge if there is one
		m_pCurrentChallenge.SendMessage("OnTargetHit", strTargetName, SendMessageOptions.DontRequireReceiver);
	}

	//Private functions

	//We destroy the challenge and respawn it in a bit
	private void RespawnChallenge(BowChallenge pChallenge) {

		// The coroutine runs on the manager, so it keeps going while the challenge object is
		// inactive.
		StartCoroutine(RespawnTask(pChallenge));
	}

	//Coroutine
	private IEnumerator RespawnTask(BowChallenge pChallenge) {

		// An inactive object's trigger doesn't fire, so the challenge can't start again until it
		// comes back after RespawnTime.
		pChallenge.gameObject.SetActive(false);

		yield return new WaitForSeconds(pChallenge.RespawnTime);

		pChallenge.gameObject.SetActive(true);
	}
}
