using UnityEngine;

public class BarrelToBuild : MonoBehaviour
{
    public GameObject BarrelModel;

    // Use this for initialization
    void Start()
    {
        // Check if already done
        if (bool.Parse(DataManager.GetGenericData("BarrelToBuildDone", false)))
        {            
            Destroy(gameObject);
            return;
        }

        // Barrel visible?
        bool bShow = bool.Parse(DataManager.GetGenericData("ShowBarrel", false));
        BarrelModel.SetActive(bShow);
    }

    // Called by anim
    void ShowBarrel()
    {        
        DataManager.SetGenericData("ShowBarrel", true);
        BarrelModel.SetActive(true);       

        // Notify the quests
        QuestManager.Instance.Notify("QuestMsgEvent", "BarrelDone", false);
        QuestManager.Instance.SaveActiveQuests();
    }

    // Called by anim
    void BarrelCompleted()
    {
        DataManager.SetGenericData("BarrelToBuildDone", true);
        Destroy(gameObject);
    }
}
