/*
 * One achievement of a world: an ordered list of steps (AchievementData), each with its own goal and
 * reward. The current step is the first one not completed yet; once all are completed it stays on
 * the last one, so callers always get an element of Steps.
 */
using System.Collections.Generic;

public class Achievement
{
	public List<AchievementData> Steps = new List<AchievementData>();

	public AchievementData GetCurrentStep()
	{
		if (Steps.Count == 0)
		{
			return null;
		}
		for (int i = 0; i < Steps.Count; i++)
		{
			if (!Steps[i].IsCompleted)
			{
				return Steps[i];
			}
		}
		return Steps[Steps.Count - 1];
	}

	public bool IsCompleted()
	{
		for (int i = 0; i < Steps.Count; i++)
		{
			if (!Steps[i].IsCompleted)
			{
				return false;
			}
		}
		return Steps.Count > 0;
	}
}
