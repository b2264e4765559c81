/* Stand-in for the game's wrapper around the Omniata analytics SDK, which is not here: each event
 * is written to the log with its parameters instead of being sent. */
using UnityEngine;

/// <summary>
/// Keeps the most recently awakened instance in Instance, cleared on destroy only while it still
/// points at this one; each tracking call joins its arguments into one line of text under a fixed
/// event name and hands it to Track, which only logs it.
/// </summary>
public class BeastQuest_OmniataManager : MonoBehaviour
{
	public static BeastQuest_OmniataManager Instance = null;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Track(string strEvent, string strParams)
	{
		Debug.Log("Analytics event " + strEvent + ": " + strParams);
	}

	public void TrackUser(string strUser)
	{
		Track("user", strUser);
	}

	public void TrackSoftPurchase(string strItem, int iLevel, string strCurrency, int iAmount)
	{
		Track("soft_purchase", strItem + " level " + iLevel + ", " + iAmount + " " + strCurrency);
	}

	public void TrackQuestStarted(string strQuest)
	{
		Track("quest_started", strQuest);
	}

	public void TrackQuestFinished(string strQuest)
	{
		Track("quest_finished", strQuest);
	}

	public void TrackBattleFinished(string strBattle, string strType, int iNum, bool bWin, int iDeaths, int iBlessings, int iPotions, int iBlocks, int iEvades, int iDamage, int iShieldDamage, int iStreak)
	{
		Track("battle_finished", strBattle + " (" + strType + " " + iNum + ") win " + bWin + ", deaths " + iDeaths + ", blessings " + iBlessings
			+ ", potions " + iPotions + ", blocks " + iBlocks + ", evades " + iEvades + ", damage " + iDamage + ", shield damage " + iShieldDamage + ", streak " + iStreak);
	}

	public void TrackMinigameCompleted(string strGame, int iGems, int iCoins, int iPotions, int iXp, int iSeconds)
	{
		Track("minigame_completed", strGame + ": gems " + iGems + ", coins " + iCoins + ", potions " + iPotions + ", xp " + iXp + ", " + iSeconds + " s");
	}

	public void TrackMagicChestOpened(string strChest, int iGems, int iCoins, int iPotions, string strArtifact)
	{
		Track("chest_opened", strChest + ": gems " + iGems + ", coins " + iCoins + ", potions " + iPotions + ", artifact " + strArtifact);
	}

	public void TrackItemCompleted(string strItem, int iLevel)
	{
		Track("item_completed", strItem + " level " + iLevel);
	}

	public void TrackItemCompleted(string strItem, int iLevel, int iCost)
	{
		Track("item_completed", strItem + " level " + iLevel + ", cost " + iCost);
	}

	public void TrackMapClosed(float fSecondsOpen)
	{
		Track("map_closed", fSecondsOpen + " s open");
	}

	public void TrackExitWorld()
	{
		Track("exit_world", string.Empty);
	}

	public void TrackTutorialStep(string strStep)
	{
		Track("tutorial_step", strStep);
	}

	public void TrackVideoAdWatched(bool bSuccess, string strSource)
	{
		Track("video_ad", strSource + " success " + bSuccess);
	}

	public void TrackFacebookShare(bool bSuccess, string strAchievement)
	{
		Track("facebook_share", strAchievement + " success " + bSuccess);
	}
}
