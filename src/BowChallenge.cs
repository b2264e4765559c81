/*
 * Base for bow challenges: BowChallengesManager calls StartChallenge on start, UpdateChallenge
 * every frame while IsInChallenge holds, and ShowRewardCam when the challenge ends.
 */
using UnityEngine;

public abstract class BowChallenge : MonoBehaviour {

	public float AvailableTime = -1; //-1 infinitely
	/// <summary>
	/// The number of seconds RespawnTask keeps a challenge inactive before turning it back on.
	/// </summary>
	public float RespawnTime = 30;

	public string ChallengeTitle;

	//Objects for the challenge
	public GameObject ChallengeObjects;

	public GameObject ChallengeIcon; //Whenever the icon is available we activate this

	//Here we store our position for elenna
	public Transform ElennaPos;

	//This is our reward camera
	public GameObject RewardCam;

	public abstract void StartChallenge();
	public abstract void CompleteChallenge();
	public abstract void FailedChallenge();

	public abstract void UpdateChallenge();

	public abstract void ShowRewardCam(bool bCompleted);
}
