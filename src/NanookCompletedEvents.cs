/*
 * When all normal quests are complete, opens a door and removes a spawner found by name. The
 * component destroys its own object in both cases.
 */
using UnityEngine;

public class NanookCompletedEvents : MonoBehaviour
{
    public GameObject nanook_first_battle;
    public GameObject nanook_second_battle;


    public GameObject brendan_battle;
    public GameObject brendan_tosave;
    public GameObject elennaBaseCamp;
    public GameObject wolf_for_bow;
    public GameObject elennaHowling;


	void Start ()
    {
        bool mainQuestsCompleted = QuestManager.Instance.HasCompletedAllNormalQuests();

        Debug.Log("FINISHED " + mainQuestsCompleted);

        if (!mainQuestsCompleted)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        

        ExecuteEvent();

        
        GameObject.Destroy(gameObject);
	}

    /// <summary>
    /// Static, so it needs no instance; both objects are looked up by exact name.
    /// </summary>
    public static void ExecuteEvent()
    {
        GameObject cave = GameObject.Find("MonsterSpawner(nanook 4)");
        GameObject door = GameObject.Find("nan_door");
        // Only the cave is null-checked; the door must exist with an Animator and BoxCollider.
        door.GetComponent<Animator>().Play("open");
        door.GetComponent<BoxCollider>().enabled = false;

        if (cave != null)
        {
            GameObject.Destroy(cave);
        }
    }

   
}
