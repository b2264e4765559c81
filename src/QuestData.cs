/*
 * Holds a quest's completion state as a SimpleSQL row synced with the quest database. Load builds
 * the ID, fills fields from the live Quest, then overwrites them with what GetQuestData returns;
 * Save defers the write through DelayedCallsManager.
 */
using UnityEngine;
using SimpleSQL;

public class QuestData 
{
	[PrimaryKey]
	public string QuestID { get; set; }
	public bool IsCompleted  { get; set; }
	public int TotalSteps { get; set; }
	public int StepsCompleted  { get; set; }

	public QuestData()
	{
		
		

	}

	public void Load(Quest pQuest)
	{
		
		string WorldName = Application.loadedLevelName;

		// Every level whose name starts with Nanook shares one prefix, so quest X gets ID Nanook_X
		// in any of them.
		if(WorldName.StartsWith("Nanook"))
			WorldName = "Nanook";

		QuestID = WorldName + "_" + pQuest.gameObject.name; //use quest name (+ world name to be unique) for unique ID
		this.TotalSteps = pQuest.TotalSteps;
		this.IsCompleted = pQuest.IsCompleted;
		this.StepsCompleted = pQuest.StepsCompleted;
		
		QuestData savedData = WorldGame.Instance.BeastQuestDB.GetQuestData(this.QuestID, this);
		this.IsCompleted = savedData.IsCompleted;
		this.TotalSteps = savedData.TotalSteps;
		this.StepsCompleted = savedData.StepsCompleted;
	}
	
	public void Save()
	{		
		DelayedCallsManager.Call(this.SaveInternal);
	}

	void SaveInternal()
	{		
		WorldGame.Instance.BeastQuestDB.SetQuestData(this);
	}
}
