/*
 * Holds one quest step's progress counters as a SimpleSQL row. Load asks the database for the
 * saved row, passing this instance along; Save defers the write through DelayedCallsManager.
 */
using UnityEngine;
using SimpleSQL;
using BlowFishCS;

public class QuestStepData 
{
	[PrimaryKey]
	public string StepID { get; set; }
	public bool IsCompleted  { get; set; }
	public int ItemsCollected { get; set; }
	public int CurrentKills  { get; set; }
	public int InteractedCount  { get; set; }	
	public int FishesCatched  { get; set; }
	public int RandomValue  { get; set; }
	public bool IsNew  { get; set; }

	public QuestStepData()
	{		

	}

	public void Load(string strID, QuestStep kStep)
	{				
		this.StepID = strID;			

		this.IsNew = true;
		bool isNew = false;
		QuestStepData SavedStepdata = WorldGame.Instance.BeastQuestDB.GetQuestStepData(this.StepID, this, ref isNew);
		// When the database reports the row as new, the step's counts are randomized instead of
		// RandomValue being copied from the saved row.
		if(isNew)
		{
			kStep.RandomizeCounts();			
		}
		else
		{
			this.RandomValue =  SavedStepdata.RandomValue;
		}
		//Fill in the data
		this.IsCompleted = SavedStepdata.IsCompleted;
		this.ItemsCollected = SavedStepdata.ItemsCollected;
		this.CurrentKills = SavedStepdata.CurrentKills;
		this.InteractedCount = SavedStepdata.InteractedCount;
		this.FishesCatched = SavedStepdata.FishesCatched;
		// IsNew is set true before the lookup and then replaced by the saved row's value.
		this.IsNew = SavedStepdata.IsNew;
	}
	
	public void Save()
	{		
		DelayedCallsManager.Call(this.SaveInternal);
	}

	void SaveInternal()
	{		
		WorldGame.Instance.BeastQuestDB.SetQuestStepData(this);
	}
}
