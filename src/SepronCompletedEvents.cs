/*
 * Runs once when the scene starts. If every normal quest is done, ExecuteEvent removes the Sepron
 * spawners, the magic stones door and the totem activator. In either case the object then destroys
 * itself. ExecuteEvent is static, so it can also run without an instance.
 */
using UnityEngine;

public class SepronCompletedEvents : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
        bool bCompleted = QuestManager.Instance.HasCompletedAllNormalQuests();

        Debug.Log("FINISHED SEPRON STAGE " + bCompleted);

        if(!bCompleted)
        {
            Destroy(this.gameObject);
            return;
        }

        ExecuteEvent();
        Destroy(this.gameObject); //Work is done.
	}

    public static void ExecuteEvent()
    {
        //Kill sepron
        GameObject lSepron4Spawner = GameObject.Find("MonsterSpawner(sepron 4)");
        if (lSepron4Spawner != null)
            Destroy(lSepron4Spawner);
    
            //close sepron's cave exit.
        Destroy(GameObject.Find("magicStonesDoor"));

        //close totems.
        Destroy(GameObject.Find("ActivateTotems(Explore)"));

        Destroy(GameObject.Find("Habitats").transform.FindChild("3_OpenSea/MonsterSpawn(sepron2)").gameObject);
    }
}
