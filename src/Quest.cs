/*
 * Holds one quest's settings, its ordered QuestStep components and its saved progress. Awake
 * counts the steps, keeps StepsBackup as a fixed list of all of them, and loads saved state
 * through QuestData when QuestManager.SaveAndLoad is on. Steps shrinks as steps are removed, while
 * StepsBackup keeps every step and is used for completion checks, daily quests and AnnulQuest. The
 * editor helpers add, remove, clear and reorder step components on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest : MonoBehaviour
{
    // Make this quest available only when a previous quest is completed
    public List<Quest> QuestRequirements;

    // Cutscene to be played before objective is reachable.
    public Cutscene CutsceneIntro;

    // Cutscene to be played after the objective is reached.
    public Cutscene CutsceneOutro;

    // Makes this quest unavailable by default.
    public bool IsLocked;

    // Can this quest be skip to unlock quests depending on it.
    public bool IsSkippable;

    // If it can be skippable and the player doesnt have enough money, make it disappear
    public bool IsNullable;
    public int SkipCost;

    public bool DontDestroySteps;
    public bool ElennaOnlyQuest;

    public bool IsCompleted;
    public bool IsDailyQuest;

    public int StepIndex;
    public int TotalSteps;
    public int StepsCompleted;


    public bool OnComplete;

    public GameObject OnQuestCompleteTarget;
    public string OnQuestCompleteFunction;

    public string DailySlot;
	
	public bool SaveSingleSteps = true;

    private QuestData m_kSavedData;

    public List<QuestStep> Steps = new List<QuestStep>();


    [System.NonSerialized]
    public List<QuestStep> StepsBackup = new List<QuestStep>();




    private void Awake()
    {
        // Any quest whose object name contains "Daily_" becomes a daily quest: requirements are
        // dropped and steps are never destroyed.
        if (name.Contains("Daily_"))
        {
            QuestRequirements.Clear();
            IsDailyQuest    = true;
            DontDestroySteps = true;
        }

        TotalSteps = Steps.Count;


        // ToArray copies the current steps, so removing steps from Steps later does not shrink
        // this list.
        StepsBackup = Steps.ToArray().ToDynList();

        LoadQuestData();
    }

    /// <summary>
    /// Checks StepsBackup, so steps already removed from Steps still count. An empty list returns
    /// true.
    /// </summary>
    public bool CanComplete()
    {
        for (int i = 0, limit = StepsBackup.Count; i < limit; ++i)
        {
            if (!StepsBackup[i].IsCompleted)
            {
                return false;
            }
        }

        return true;
    }

    public void Complete()
    {
        Debug.LogWarning("QUEST COMPLETED !!!!");

		// Completion is tracked only when saved data exists, since it needs the quest ID.
		if(BeastQuest_OmniataManager.Instance != null && m_kSavedData != null)
		{
			BeastQuest_OmniataManager.Instance.TrackQuestFinished(m_kSavedData.QuestID);
		}

		AchievementsManager.Instance.AddStep("CompleteQuests", 1);

        IsCompleted = true;
        SaveQuestData();

        // The callback needs OnComplete plus a target and a method name. With DontRequireReceiver,
        // a missing method is skipped silently.
        if (OnComplete)
        {
            if (OnQuestCompleteTarget != null && !string.IsNullOrEmpty(OnQuestCompleteFunction))
            {
                OnQuestCompleteTarget.SendMessage(OnQuestCompleteFunction, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public string GetQuestId()
    {
        // Null when SaveAndLoad was off during Awake.
        return m_kSavedData != null ? m_kSavedData.QuestID : null;
    }

    public bool IsChain()
    {
        return TotalSteps > 1;
    }

    public bool HasLoadedData()
    {
        return (m_kSavedData != null);
    }

    

    public void RandomizeCounts()
    {
        for (int i = 0; i < Steps.Count; ++i )
        {
            Steps[i].RandomizeCounts();
        }
    }


    /// <summary>
    /// With saving off, m_kSavedData stays null. Otherwise the saved values overwrite the inspector
    /// values, each step loads its own data, and a completed quest removes all its steps.
    /// </summary>
    private void LoadQuestData()
    {
        if (!QuestManager.SaveAndLoad)
        {
            return;
        }

        m_kSavedData = new QuestData();
        m_kSavedData.Load(this);

        IsCompleted    = m_kSavedData.IsCompleted;
        TotalSteps     = m_kSavedData.TotalSteps;
        StepsCompleted = m_kSavedData.StepsCompleted;

        for (int i = 0; i < Steps.Count; ++i )
        {
            Steps[i].LoadStepData();
        }

        // Steps to remove are collected first, because RemoveStep changes Steps and would break
        // indexing if called inside the loop.
        List<QuestStep> l_kToRemove = new List<QuestStep>();
        for (int i = 0; i < Steps.Count; ++i )
        {
            QuestStep l_kStep = Steps[i];
            if (IsCompleted)
            {
                l_kStep.Deactivate();
                l_kToRemove.Add(l_kStep);
            }
        }

        foreach (QuestStep l_pStep in l_kToRemove)
        {
            RemoveStep(l_pStep);
        }
    }

    /// <summary>
    /// Rebuilds Steps from StepsBackup, resets every step's data, activates only the first step and
    /// saves.
    /// </summary>
    public void AnnulQuest()
    {
        IsCompleted    = false;
        StepsCompleted = 0;

        for (int i = 0; i < StepsBackup.Count; ++i)
        {
            Debug.LogWarning("Annuling Step .... " + StepsBackup[i].name);
            StepsBackup[i].ResetStepData();
        }


        Steps.Clear();
        Steps = StepsBackup.ToDynList();


        for (int i = 0; i < Steps.Count; ++i)
        {
            if (i == 0)
            {
                Steps[i].Activate();
            }
            else
            {
                Steps[i].Deactivate();
            }
        }

        TotalSteps = StepsBackup.Count;
        StepIndex  = 0;
        
        SaveQuestData();
    }

    public void ResetQuest()
    {
        AnnulQuest();
    }

    /// <summary>
    /// Relies on m_kSavedData created by LoadQuestData; both are gated by the same flag.
    /// </summary>
    public void SaveQuestData()
    {
        if (!QuestManager.SaveAndLoad)
        {
            return;
        }

        m_kSavedData.IsCompleted    = IsCompleted;
        m_kSavedData.TotalSteps     = TotalSteps;
        m_kSavedData.StepsCompleted = StepsCompleted;
        m_kSavedData.Save();
    }

    /// <summary>
    /// A daily quest is available only while QuestManager lists it among today's quests. Otherwise
    /// it must be incomplete with every requirement met; an empty requirement list passes.
    /// </summary>
    public bool IsAvailable()
    {
        if (IsDailyQuest)
        {
            return QuestManager.Instance.CurrentDailyQuests.Contains(this);
        }

        bool l_bReqCompleted = true;
		int l_iCount = QuestRequirements.Count;
        for(int i = 0; i < l_iCount; ++i)
        {
            if (!QuestManager.Instance.HasCompleted(QuestRequirements[i]))
            {
                l_bReqCompleted = false;
            }
        }

        return !IsCompleted && l_bReqCompleted;
    }

    public QuestStep GetBackupStep()
    {
        return StepsBackup[0];
    }

    /// <summary>
    /// Returns the front of Steps, not Steps[StepIndex]; StepIndex only acts as a bound. Daily
    /// quests return the first backup step.
    /// </summary>
    public QuestStep GetCurrentStep()
    {
        if (StepIndex >= Steps.Count)
        {
            return null;
        }


        if (Steps.Count == 0)
        {
            return null;
        }

        // Daily quests are special... they will return StepsBackup[0]
        if (IsDailyQuest)
        {
            return GetBackupStep();
        }

        return Steps[0];
    }

    public void CheckIfCompleted()
    {
        for (int i = 0, limit = Steps.Count; i < limit; ++i)
        {
            Steps[i].CheckIfCompleted();
        }
    }



#region ========================== EDITOR STUFF ================================
    public QuestStep AddStep()
    {
        QuestStep pStep = gameObject.AddComponent<QuestStep>();
        
        // Keep hidden in inspector.
        pStep.hideFlags = HideFlags.HideInInspector;

        Steps.Add(pStep);

        return pStep;
    }

    /// <summary>
    /// Steps kept with DontDestroySteps stay as components, so StepsBackup can still use them.
    /// </summary>
    public void RemoveStep(QuestStep pStep)
    {
        Steps.Remove(pStep);
        if (!DontDestroySteps)
        {
            DestroyImmediate(pStep);
        }
    }

    /// <summary>
    /// Destroys every QuestStep on the GameObject, including any not listed in Steps.
    /// </summary>
    public void Clear()
    {
        QuestStep[] l_pSteps = gameObject.GetComponents<QuestStep>();

        for (int i = 0, limit = l_pSteps.Length; i < limit; ++i)
        {
            DestroyImmediate(l_pSteps[i]);
        }

        Steps.Clear();
    }

    /// <summary>
    /// Swaps pStep with the step before it; passing the first step gives index -1 and throws.
    /// </summary>
    public void MoveUp(QuestStep pStep)
    {
        int idx  = Steps.IndexOf(pStep);
        int idx2 = Steps.IndexOf(Steps[idx - 1]);

        QuestStep pTmp = Steps[idx - 1];
        Steps[idx2] = pStep;
        Steps[idx]  = pTmp;
    }

    /// <summary>
    /// Swaps pStep with the step after it; passing the last step indexes past the end and throws.
    /// </summary>
    public void MoveDown(QuestStep pStep)
    {
        int idx  = Steps.IndexOf(pStep);
        int idx2 = Steps.IndexOf(Steps[idx + 1]);

        QuestStep pTmp = Steps[idx + 1];
        Steps[idx2] = pStep;
        Steps[idx]  = pTmp;
    }
#endregion
}
