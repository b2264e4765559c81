/*
 * At scene start, if BlackfangQuest is complete, plays the Animator's open state and disables the
 * BoxCollider so the way is passable.
 */
using UnityEngine;

public class OpenIfCompleted : MonoBehaviour {

    public Quest BlackfangQuest;
    
	// Use this for initialization
	void Start () {

        if (!QuestManager.Instance.HasCompleted(BlackfangQuest))
        {
            return;
        }

        
        GetComponent<Animator>().Play("open");
        GetComponent<BoxCollider>().enabled = false;
	}
}
