/*
 * Describes one kind of catch set up in the inspector and tracks a single catch of it. Reset
 * clears the caught flag and weight. Catch marks the fish caught and reports achievement steps and
 * quest notifications. GetFishSize turns the weight into a uniform display scale. Catch and
 * GetFishSize both read FishPounds, which this class only ever zeroes.
 */
using UnityEngine;
using System.Collections.Generic;


public class FishData : MonoBehaviour {

    public enum FishTypes
    {
        WornBoot,
        GorgedSalmon,
        RiverTuna,
        SummerBass,
        AnyFish,
        StormscaleTrout,
        RainbowSeabass,
        Terrorfish
    };

    public FishTypes FishType;
    public string FishName;
    public float FishMaxTime;
    public float FishStrength;
    public bool IsJunk;

    [HideInInspector] public List<FishReward> FishRewards;
    [HideInInspector] public bool Caught;
    [HideInInspector] public float FishPounds;

    [System.Serializable]
    public class FishReward
    {
        public Item.ItemID FishRewardType;
        public int FishRewardAmount;
    }

    /// <summary>
    /// The enum member's name, such as "RiverTuna", is used as the localization key.
    /// </summary>
    public static string GetLocaleString(FishTypes eType)
    {
        return LocalizationsManager.GetLocaleString(eType.ToString());
    }

    public string GetFishName()
    {
        return GetLocaleString(FishType);
    }

    public void Reset()
    {
        Caught = false;
        FishPounds = 0f;
    }

    public void Catch()
    {
        Caught = true;

        // Junk counts only toward FishJunk and returns early, so no CatchFish step or quest
        // notification follows.
        if (this.IsJunk)
        {
            AchievementsManager.Instance.AddStep("FishJunk", 1);
            return;
        } else if (this.FishType == FishTypes.GorgedSalmon)
        {
            AchievementsManager.Instance.AddStep("FishGorgedSalmon", 1);
        }
        else if (this.FishType == FishTypes.RainbowSeabass)
        {
            AchievementsManager.Instance.AddStep("FishRainbowSeabass", 1);
        }
        else if (this.FishType == FishTypes.Terrorfish)
        {
            AchievementsManager.Instance.AddStep("FishTerrorfish", 1);
        }

        QuestManager.Instance.Notify("CatchFish", FishType);
        AchievementsManager.Instance.AddStep("CatchFish", 1);

        QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.Fishing);
        // The two thresholds are inclusive and independent. A 26 lb fish triggers both FishingBig
        // and HeavyFish, while a 20 lb fish triggers only FishingBig.
        if (FishPounds >= 20f)
        {
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.FishingBig);
        }
        if (FishPounds >= 25f)
        {
            AchievementsManager.Instance.AddStep("HeavyFish", 1);
        }
    }

    public Vector3 GetFishSize()
    {
        // Junk is always shown at unit scale, whatever its weight.
        if (this.IsJunk)
        {
            return Vector3.one;
        }

        // Scale is pounds / 16 clamped to [0.65, 1.2]. For example, 8 lb gives 0.5, raised to
        // 0.65; 16 lb gives 1.0; 24 lb gives 1.5, capped at 1.2.
        float fValue = this.FishPounds / 16f;
        if (fValue >= 1.2f)
        {
            fValue = 1.2f;
        }
        if (fValue <= 0.65f)
        {
            fValue = 0.65f;
        }
        Vector3 kFisHSize = new Vector3(fValue, fValue, fValue);
        return kFisHSize;
    }
}
