/*
 * A one-time pickup that Start destroys if its name-keyed Taken flag is saved. Collecting it
 * notifies CollectItem, saves the flag and destroys it.
 */
using UnityEngine;

public class RelicAmulet : MonoBehaviour
{
    void Start()
    {
        if (bool.Parse(DataManager.GetGenericData(name + "Taken", false)))
        {
            GameObject.Destroy(gameObject);
            return;
        }
    }

    void RelicAmuletCollected()
    {
        QuestManager.Instance.Notify("CollectItem", Item.ItemID.RelicAmulet);
        DataManager.SetGenericData(name + "Taken", true);
        Destroy(gameObject);
    }
}
