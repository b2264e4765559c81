/*
 * The fishing page ("FishingHUD") and the fishing game it runs at the current FishingSpot. A round
 * goes: wait for a bite (a few seconds on the game clock); the fish bites and "Pull now" shows for
 * the spot's FishHookTimeWindow; the pull button hooks it (too late and it gets away). Then the
 * fish tugs left or right (GetFishDir, which the bobber follows) and each tap on the opposite
 * arrow reels it in a step, a tap on the same side lets it win a step back; enough steps (its
 * FishStrength) before its FishMaxTime runs out catch it. A caught fish is counted (FishData.Catch),
 * shown on the rod and its rewards go to the reward popup and to the spot's totals; every fish,
 * caught or lost, uses one of the spot's chances. The quit button (or back) ends the session.
 */
using UnityEngine;
using System.Collections;

public class UIFishingHUD : MonoBehaviour
{
	public enum FishMarkerDirection
	{
		NONE,
		LEFT,
		RIGHT,
		RETRIEVED
	}

	protected enum Phases
	{
		Waiting,
		Hooking,
		Fighting,
		Landing,
		Done
	}

	public GameObject PullNowText;
	public UIButton btPull;
	public UIButton btLeft;
	public UIButton btRight;
	public UIButton btQuit;

	[System.NonSerialized]
	public float animStartTime;

	protected Phases phase = Phases.Done;
	protected FishMarkerDirection fishDir = FishMarkerDirection.NONE;
	protected FishingSpot spot;
	protected FishData fish;
	protected float phaseEnd;
	protected float nextTurnTime;
	protected int reeled;

	private void Awake()
	{
		btPull.onReleaseEvent.AddTarget(gameObject, "OnPullButton");
		btLeft.onPressedEvent.AddTarget(gameObject, "OnLeftButton");
		btRight.onPressedEvent.AddTarget(gameObject, "OnRightButton");
		btQuit.onReleaseEvent.AddTarget(gameObject, "OnQuitButton");
	}

	private void OnShow(UIPage page)
	{
		spot = WorldGame.Instance.CurrentFishingSpot;
		if (spot != null)
		{
			StartWaiting();
		}
	}

	public FishMarkerDirection GetFishDir()
	{
		return fishDir;
	}

	private void StartWaiting()
	{
		phase = Phases.Waiting;
		fishDir = FishMarkerDirection.NONE;
		fish = null;
		phaseEnd = TimeManager.time + Random.Range(3f, 6f);
		PullNowText.SetActive(false);
		ShowButtons(false);
	}

	private void ShowButtons(bool fighting)
	{
		btPull.gameObject.SetActive(!fighting);
		btLeft.gameObject.SetActive(fighting);
		btRight.gameObject.SetActive(fighting);
	}

	private void Update()
	{
		float now = TimeManager.time;
		switch (phase)
		{
		case Phases.Waiting:
			// the spot's collider goes off once it has no fish left
			if (now >= phaseEnd && spot.GetComponent<BoxCollider>().enabled)
			{
				phase = Phases.Hooking;
				phaseEnd = now + spot.FishHookTimeWindow;
				animStartTime = now;
				PullNowText.SetActive(true);
				WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_HURRY;
			}
			break;
		case Phases.Hooking:
			if (now >= phaseEnd)
			{
				// too late: the fish swims off and the wait starts over
				WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
				StartWaiting();
			}
			break;
		case Phases.Fighting:
			if (now >= phaseEnd)
			{
				EndFight(false);
			}
			else if (now >= nextTurnTime)
			{
				fishDir = Random.Range(0, 2) == 0 ? FishMarkerDirection.LEFT : FishMarkerDirection.RIGHT;
				nextTurnTime = now + Random.Range(0.8f, 1.6f);
			}
			break;
		}
	}

	private void OnPullButton(UIButton button)
	{
		if (phase != Phases.Hooking)
		{
			return;
		}
		PullNowText.SetActive(false);
		fish = spot.GetFish();
		phase = Phases.Fighting;
		phaseEnd = TimeManager.time + fish.FishMaxTime;
		nextTurnTime = TimeManager.time;
		reeled = 0;
		ShowButtons(true);
		spot.SetActiveCam();
	}

	private void OnLeftButton(UIButton button)
	{
		Reel(FishMarkerDirection.LEFT, WorldPlayer.States.FISHING_LEFT);
	}

	private void OnRightButton(UIButton button)
	{
		Reel(FishMarkerDirection.RIGHT, WorldPlayer.States.FISHING_RIGHT);
	}

	// A pull to one side: against the fish it gains a step, with it the fish gains one.
	private void Reel(FishMarkerDirection side, WorldPlayer.States pose)
	{
		if (phase != Phases.Fighting || fishDir == FishMarkerDirection.NONE)
		{
			return;
		}
		WorldGame.Instance.Player.State = pose;
		reeled = side != fishDir ? reeled + 1 : Mathf.Max(0, reeled - 1);
		if (reeled >= Mathf.Max(1, Mathf.CeilToInt(fish.FishStrength)))
		{
			EndFight(true);
		}
	}

	private void EndFight(bool caught)
	{
		phase = Phases.Landing;
		ShowButtons(false);
		btPull.gameObject.SetActive(false);
		if (caught)
		{
			StartCoroutine(Land());
		}
		else
		{
			spot.RemoveChance();
			spot.SetIdleCam();
			WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
			StartWaiting();
		}
	}

	private IEnumerator Land()
	{
		fishDir = FishMarkerDirection.RETRIEVED;
		fish.Catch();
		spot.RetrieveBobber();
		spot.AddFish(fish.gameObject);
		WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_RETRIEVE;
		yield return new WaitForSeconds(1.5f);
		WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_REWARD;
		yield return new WaitForSeconds(2.5f);

		int coins = 0, gems = 0, potions = 0, xp = 0;
		for (int i = 0; fish.FishRewards != null && i < fish.FishRewards.Count; i++)
		{
			FishData.FishReward reward = fish.FishRewards[i];
			if (reward.FishRewardType == Item.ItemID.Gold)
			{
				coins += GameData.ApplyCoinsMultiplier(reward.FishRewardAmount);
			}
			else if (reward.FishRewardType == Item.ItemID.Gem)
			{
				gems += reward.FishRewardAmount;
			}
			else if (reward.FishRewardType == Item.ItemID.Potion)
			{
				potions += reward.FishRewardAmount;
			}
			else if (reward.FishRewardType == Item.ItemID.Xp)
			{
				xp += reward.FishRewardAmount;
			}
		}
		spot.totalCoinsEarned += coins;
		spot.totalGemsEarned += gems;
		spot.totalPotionsEarned += potions;
		spot.totalXpEarned += xp;
		WorldGame.Instance.RewardPopup.PushRewardDatas(Artifact.ArtifactTypes.None, coins, gems, potions, xp, UIRewardPage.RewardTypes.Treasure, fish.GetFishName() + " " + fish.FishPounds + " lb");
		UIRoot.Instance.OpenPopup("RewardPage");
		yield return null;
		while (UIRoot.Instance.IsOpen("RewardPage"))
		{
			yield return null;
		}

		spot.RemoveFish();
		spot.RemoveChance();
		spot.SetIdleCam();
		WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
		StartWaiting();
	}

	private void OnQuitButton(UIButton button)
	{
		if (phase == Phases.Done || phase == Phases.Landing)
		{
			return;
		}
		phase = Phases.Done;
		fishDir = FishMarkerDirection.NONE;
		PullNowText.SetActive(false);
		spot.QuitFishingSession();
	}

	private void OnBackButtonAction()
	{
		if (btQuit.gameObject.activeInHierarchy && btQuit.State == UIButton.StateType.Normal)
		{
			OnQuitButton(btQuit);
		}
	}

	private void OnDisable()
	{
		phase = Phases.Done;
		fishDir = FishMarkerDirection.NONE;
	}
}
