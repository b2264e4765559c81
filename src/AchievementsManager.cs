/*
 * Keeps the per-world achievement tables and moves step progress between gameplay, the HUD and the
 * save database. Awake sets Instance before CreateAchievements runs, because each world's Create
 * method reads the manager through Instance and calls AddAchievement to fill its own map.
 * LoadAllAchievements then swaps each step for the copy the database returns. AddStep advances a
 * step in the current world, and the remaining queries read the same nested dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsManager : MonoBehaviour 
{
	/// <summary>
	/// Every step of every world is keyed here by its step ID, so step IDs must be unique across
	/// all worlds, not just within one.
	/// </summary>
	private Dictionary<string, AchievementData> m_kAchievementsDatas = null;
	private Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> m_kWorldAchievements = null;
	
	public static AchievementsManager Instance = null;

	public static bool WriteToFile = false;

	private void Awake()
	{
		AchievementsManager.Instance = this;
		this.CreateAchievements();
	}

	private void CreateAchievements()
	{
		m_kAchievementsDatas = new Dictionary<string, AchievementData>();
		m_kWorldAchievements = new Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>>();
	
		Achievements_Nanook.Create(ref m_kWorldAchievements);
		Achievements_Sepron.Create(ref m_kWorldAchievements);
		Achievements_Epos.Create(ref m_kWorldAchievements);
	}

	public void LoadAllAchievements()
	{
		LoadAchievements(WorldGame.WorldType.NANOOK);
		LoadAchievements(WorldGame.WorldType.SEPRON);
		LoadAchievements(WorldGame.WorldType.EPOS);
	}

	private void LoadAchievements(WorldGame.WorldType eWorld)
	{
		Dictionary<string, Achievement> kAchievements = this.GetWorldAchievements(eWorld);
		BeastQuestDBManager kDBMgr = WorldGame.Instance.BeastQuestDB;

		foreach(KeyValuePair<string, Achievement> kAchiPair in kAchievements)
		{
			List<AchievementData> kSteps = kAchiPair.Value.Steps;
			int iStepCount = kSteps.Count;
			for(int iStep = 0; iStep < iStepCount; iStep++)
			{
				// The returned object replaces the step in the list, so RelatedAchi is set again
				// on it to keep the back-link to its achievement.
				kSteps[iStep] = kDBMgr.GetAchievementDataPlayerPrefs(kSteps[iStep]);
				kSteps[iStep].RelatedAchi = kAchiPair.Value;
			}
		}
	}

	public void SaveInternal()
	{
		Dictionary<string, Achievement> kAchievements = Instance.GetWorldAchievements(WorldGame.Instance.CurrentWorld);

		foreach(KeyValuePair<string, Achievement> kAchiPair in kAchievements)
		{
			int iStepCount = kAchiPair.Value.Steps.Count;
			for(int iStep = 0; iStep < iStepCount; iStep++)
			{
				AchievementData kData = kAchiPair.Value.Steps[iStep];
				WorldGame.Instance.BeastQuestDB.SaveAchievementData(kData);
			}	
		}
	}

	public void AddAchievement(string strGeneralID, WorldGame.WorldType eWorld, params AchievementData[] aSteps)
	{
		Achievement kAchi = new Achievement();
		// Dictionary.Add throws if this world already has strGeneralID. The indexer also needs the
		// world's map to exist already, which is why each Create method assigns it before adding.
		m_kWorldAchievements[eWorld].Add(strGeneralID, kAchi);
		
		int iCount = aSteps.Length;
		for(int i = 0; i < iCount; i++)
		{
			AchievementData kAchiData = aSteps[i];
			kAchiData.RelatedAchi = kAchi;
			kAchi.Steps.Add(kAchiData);
		}
		
		foreach(AchievementData data in kAchi.Steps)
			m_kAchievementsDatas.Add(data.ID, data);
	}

	public void AddStep(string strID, int iStepCount)
	{
		//find the achievement
		Dictionary<string, Achievement> kWorldMap = null;
		// strID is the general ID given to AddAchievement, such as KillBats, not a step ID, and
		// only the current world's table is searched.
		m_kWorldAchievements.TryGetValue(WorldGame.Instance.CurrentWorld, out kWorldMap);

		if(kWorldMap == null || kWorldMap.Count == 0)
		{
			Debug.LogWarning("Achievement List not present for world ["+WorldGame.Instance.CurrentWorld+"]");
			return;
		}

		Achievement kAchi = null;
		kWorldMap.TryGetValue(strID, out kAchi);

		if(kAchi == null)
			return;

		//get the step
		AchievementData kData = kAchi.GetCurrentStep();

		//if not found return
		if(kData == null)
		{
			Debug.LogWarning("Achievement ["+ strID +"] not found!");
			return;
		}

		//if it has already have some steps to be collected, just exit
		if(kData.CanCollect)
			return;

		// Example: KillBats needs 15. With CurrentStep at 14, AddStep("KillBats", 3) gives 17, so
		// the step becomes collectible and the notice shows; further calls return early while
		// CanCollect stays true.
		kData.CurrentStep += iStepCount;
		
		if(kData.CurrentStep >= kData.TotalSteps && !kData.IsCompleted) // it is complete
		{
			Debug.LogWarning("Completed achievement [ "+ strID +" ]");
			kData.CanCollect = true;
			WorldGame.Instance.GenericHUD.ShowAchievementNotice(kData);
		}

		// This is saved even below the threshold, so partial counts persist.
		kData.Save();
	}
	
	public Dictionary<string, Achievement> GetWorldAchievements(WorldGame.WorldType eWorld)
	{
		return m_kWorldAchievements[eWorld];
	}

	public int GetCompletedAchievementsPercent(WorldGame.WorldType eWorld)
	{
		Dictionary<string, Achievement> kCurrent = m_kWorldAchievements[eWorld];
		float iAchievementsCount = kCurrent.Count;
		float fPercent = 0;

		foreach(KeyValuePair<string, Achievement> kAchiPair in kCurrent)
		{
			var steps = kAchiPair.Value.Steps;
			float iStepPercent = 0.0f;
			// Each completed step earns a third of the achievement's equal share. With the five
			// EPOS achievements, 100/5/3 is 6.667, plus 0.01 gives 6.677; a completed single-step
			// achievement earns three times that, 20.03, so all five done sum to 100.15.
			float iAchievementPercent = (100f/iAchievementsCount/3)+0.01f; //FLOAT ERROR

			if(steps.Count == 1 && steps[0].IsCompleted)
			{
				iStepPercent += iAchievementPercent * 3;
			}
			else
			{
				foreach(AchievementData kData in steps)
				{
					if(kData.IsCompleted)
						iStepPercent += iAchievementPercent;
				}
			}
			fPercent += iStepPercent;
		}

		// The clamp absorbs that excess, and the cast truncates, so 99.9 becomes 99. A world with
		// no achievements returns 0.
		return (int) Mathf.Min(fPercent, 100f);
	}

	public bool HasSomethingToCollect(WorldGame.WorldType eWorld)
	{
		Dictionary<string, Achievement> kCurrent = m_kWorldAchievements[eWorld];
			
		foreach(KeyValuePair<string, Achievement> kAchiPair in kCurrent)
		{
			if(kAchiPair.Value.GetCurrentStep().CanCollect)
			{
				// Side effect: stores the first collectible achievement the enumeration yields,
				// for the achievements menu to snap to.
				UIAchievementsMenu.AchiToSnap = kAchiPair.Value;
				return true;
			}
		}

		return false;
	}

	public void UnlockAll()
	{
		Dictionary<string, Achievement> kCurrent = m_kWorldAchievements[WorldGame.Instance.CurrentWorld];

		foreach(KeyValuePair<string, Achievement> kAchiPair in kCurrent)
		{
			if(!kAchiPair.Value.IsCompleted())
				kAchiPair.Value.GetCurrentStep().CanCollect = true;
		}

		Debug.LogWarning("Unlocked all Achievements!");
	}
}
