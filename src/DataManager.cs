using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static void Clear()
    {
        Debug.LogWarning("[ CLEARED ALL GAME DATA ]\n");

        PlayerPrefs.DeleteAll();

        if (Application.isPlaying)
        {
            WorldGame.Instance.BeastQuestDB.ClearData();
        }
    }

    public static string GetGenericDataInternal(string strKey, object kDefaultValue)
    {
        return WorldGame.Instance.BeastQuestDB.GetGenericData(strKey, kDefaultValue);
    }

    public static string GetGenericData(string strKey, object kDefaultValue)
    {
        return PlayerPrefs.GetString(strKey, kDefaultValue.ToString());
    }

    public static bool HasGenericData(string strKey)
    {
        return WorldGame.Instance.BeastQuestDB.HasGenericData(strKey);
    }

    public static void SetGenericDataInternal(string strKey, object kInfo)
    {
        WorldGame.Instance.BeastQuestDB.SetGenericData(strKey, kInfo.ToString());
    }

    public static void SetGenericData(string strKey, object kInfo)
    {
        PlayerPrefs.SetString(strKey, kInfo.ToString());
        PlayerPrefs.Save();
    }


    //----------------------------------------------------------------
    // Save Delay
    //----------------------------------------------------------------

    public static void SaveGlobalData()
    {
        DelayedCallsManager.Call(WorldGame.Instance.BeastQuestDB.SaveGlobalData);
    }

    public static void SavePlayerData()
    {
        // the call may run after a level load (a save queued as the level unloads): it saves
        // through the database of the world loaded then, not the one unloaded with its old data
        DelayedCallsManager.Call(delegate { WorldGame.Instance.BeastQuestDB.SavePlayerData(); });
    }
}
