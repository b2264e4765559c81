/*
 * Holds one achievement's progress and reward as a database row keyed by ID. Save defers the write
 * through DelayedCallsManager; an achievement with more than one step writes every step object of
 * RelatedAchi instead of itself, skipping a missing RelatedAchi or a null step with a warning.
 */
using UnityEngine;
using SimpleSQL;

public class AchievementData
{
	[PrimaryKey]
	public string ID{get;set;}
	public bool CanCollect{get;set;}
	
	public bool IsCompleted{get;set;}
	public int CurrentStep{get;set;}

	public int CarryOver{get;set;}
	public Item.ItemID RewardType;
	public int RewardAmount;
	public int TotalSteps;

	public Achievement RelatedAchi;

	public string DebugName;
	public string DebugDescription;

	public AchievementData(string strID, string strName, string strDescription, Item.ItemID eRewardType, int iRewardAmount, int iTotalSteps = 0)
	{
		ID = strID;

		DebugName = "(Debug) " + strName;
		// '$' in the description is replaced by the step count, so "Win $ fights" with iTotalSteps
		// 3 reads "(Debug) Win 3 fights".
		DebugDescription = "(Debug) " + strDescription.Replace("$", iTotalSteps.ToString());
		TotalSteps = iTotalSteps;
		RewardType = eRewardType;
		RewardAmount = iRewardAmount;

		CanCollect = false;
		IsCompleted = false;
		CurrentStep = 0;
		CarryOver = 0;
	}

	/// <summary>
	/// Parameterless constructor meets the new() constraint of DBManager's Load and InsertOnce.
	/// </summary>
	public AchievementData()
	{
	}
	
	public string GetLocalizedDescription()
	{
		string strDescription = LocalizationsManager.GetLocaleString("achievement_desc_" + ID);
		strDescription = strDescription.Replace("$", TotalSteps.ToString());
		return strDescription;
	}

	// Save to DB
	public void Save()
	{
		// TotalSteps of 0 or 1 counts as a single-step achievement and saves only this row.
		if(TotalSteps <= 1)
		{
			DelayedCallsManager.Call(SaveSelf);
		}
		else
		{
			// Save all steps, since rec achi has no DB idea
			DelayedCallsManager.Call(SaveRelated);
		}
	}

	private void SaveRelated()
	{
		if(RelatedAchi == null)
		{
			Debug.LogWarning("SaveRelated , Related achi not found!");
			return;
		}

		var steps = RelatedAchi.Steps;
		for(int i = 0, len = steps.Count; i < len; i++)
		{
			if(steps[i] == null)
			{
				Debug.LogWarning("SaveRelated , Related achi STEP not found!");
				continue;
			}
			WorldGame.Instance.BeastQuestDB.SaveAchievementData(steps[i]);
		}
	}

	private void SaveSelf()
	{
		WorldGame.Instance.BeastQuestDB.SaveAchievementData(this);
	}
}
