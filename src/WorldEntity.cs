/*
 * Shows or hides a scene object according to quest state. Start registers the entity with the
 * quest manager, which presumably calls CheckActivation. That method evaluates the entity's main
 * requirement, then folds any extra requirements into the result with AND or OR. It then activates
 * the object, or deactivates it unless the quest-manager exemption applies. Each check also
 * refreshes the cartographer icons, and each successful check fires the activation signal.
 */
using UnityEngine;

public class WorldEntity : MonoBehaviour
{
	public enum QuestRequirementForEntity
	{
		Completed,
		NotCompleted,
		QuestActive,
		NotQuestActive,
		None,
		CompletedAllQuests
	}
	
	public QuestRequirementForEntity questRequirement;
	public Quest[] questIDs;

	public SBS.Core.Signal OnEntityActivation;
	
	public bool dontDeactivate;
	public QuestRequirement[] OtherRequirements;
	public enum RequirementOperationType
	{
		AND,
		OR
	}
	
	[System.Serializable]
	public class QuestRequirement
	{
		public QuestRequirementForEntity RequirementType;
		public Quest[] QuestIDs;
		public RequirementOperationType OperationType;
	}

    protected float lastBattleSuccessTime = -1f;
	
	public bool checkDeactivationAfterQuest = true;
	
	bool CheckRequirementBase(QuestRequirementForEntity eReq)
	{
		// The argument is not read; the requirement is always built from the questRequirement and
		// questIDs fields.
		QuestRequirement req = new QuestRequirement();
		req.RequirementType = questRequirement;
		req.QuestIDs = questIDs;
		return CheckRequirement(req);
	}
	
	bool CheckRequirement(QuestRequirement kReq)
	{
		bool bActivate = false;
		
		if (kReq.RequirementType == QuestRequirementForEntity.None)
			bActivate = true;
		
		// QuestIDs must not be null, even for None and CompletedAllQuests, because its length is
		// read first.
		int iArraySize = kReq.QuestIDs.Length;
		switch (kReq.RequirementType)
		{	
			// The per-quest cases pass if any listed quest satisfies them. An empty list therefore
			// fails every case except None and CompletedAllQuests.
			case QuestRequirementForEntity.QuestActive:
				for (int i=0;i<iArraySize;i++)
					if (QuestManager.Instance.IsActive(kReq.QuestIDs[i]))
						bActivate = true;
			break;
			
			case QuestRequirementForEntity.NotQuestActive:
				bool bOk = false;
				for (int i=0;i<iArraySize;i++)
					if (!QuestManager.Instance.IsActive(kReq.QuestIDs[i]))
						bOk = true;
				
				if (bOk)
					bActivate = true;
				
			break;
		
			case QuestRequirementForEntity.Completed:
				for (int i=0;i<iArraySize;i++)
					if (QuestManager.Instance.HasCompleted(kReq.QuestIDs[i]))
						bActivate = true;
			break;
			
			case QuestRequirementForEntity.CompletedAllQuests:
				bActivate = QuestManager.Instance.HasCompletedAllNormalQuests();
			break;

			case QuestRequirementForEntity.NotCompleted:
				for (int i=0;i<iArraySize;i++)
					if (!QuestManager.Instance.HasCompleted(kReq.QuestIDs[i]))
						bActivate = true;
			break;
		}


		return bActivate;
	}
	
	public void CheckActivation(bool isQuestManager)
	{
		if (this.enabled == false)
			return;
		
		bool bRes = CheckRequirementBase(questRequirement);
		
		if (OtherRequirements.Length > 0)
		{
			bool bOtherResult = bRes;
			// Terms fold left to right with no precedence. For example, a false base followed by
			// "AND a" and then "OR b" gives (false && a) || b, and CheckRequirement for a is not
			// called because && short-circuits.
			for (int i = 0; i < OtherRequirements.Length; i++)
			{
				if (OtherRequirements[i].OperationType == RequirementOperationType.AND)
					bOtherResult = bOtherResult && CheckRequirement(OtherRequirements[i]);
				else if (OtherRequirements[i].OperationType == RequirementOperationType.OR)
					bOtherResult = bOtherResult || CheckRequirement(OtherRequirements[i]);
			}
			
			bRes = bOtherResult;
		}
		
		if (bRes)
		{
			gameObject.SetActive(true);
		}
		else
		{
			// When the quest manager triggers the check and checkDeactivationAfterQuest is off, a
			// failing check leaves the object as it is. dontDeactivate is not consulted here.
			bool bDeactivateSafe = (isQuestManager && (!checkDeactivationAfterQuest));
			if (!bDeactivateSafe)
				gameObject.SetActive(false);
		}
		
		// Fires on every passing check, even when the object was already active.
		if( bRes && OnEntityActivation != null ) {
			OnEntityActivation.Invoke();
		}

		MasterCartographerIcon.RefreshMasterCartographerIcons();
	}
	
	public void Deactivate()
	{
		// Unlike CheckActivation, this respects dontDeactivate.
		if (!dontDeactivate)
			gameObject.SetActive(false);
	}

    private void OnBattleSuccess()
    {
        // Records the master clock's total time; -1 means no battle success has been recorded yet.
        lastBattleSuccessTime = TimeManager.Instance.MasterSource.TotalTime;
    }

	// Use this for initialization
	void Start ()
	{
		QuestManager.Instance.AddQuestEntity(this);
	}
}
