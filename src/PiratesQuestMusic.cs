/*
 * In the Sepron level, plays pirate battle music two seconds after start if theQuest is active;
 * both music methods do nothing in other levels.
 */
using UnityEngine;
using System.Collections;

public class PiratesQuestMusic : MonoBehaviour {
		
	public Quest theQuest;

    IEnumerator Start()
    {
        if (Application.loadedLevelName != "Sepron")
        {
            yield break;
        }

		yield return new WaitForSeconds(2);
		
		if(QuestManager.Instance.IsActive(theQuest))
		{
			PlayPiratesMusic();
		}
    }
	
	void PlayPiratesMusic() {

        if(Application.loadedLevelName != "Sepron") {
            return;
        }

        GameAudioManager.Instance.PlayTemporaryMusic("music_pirates_battle", 0.71f);
    }
    void StopPiratesMusic() {

        if (Application.loadedLevelName != "Sepron")
        {
            return;
        }

        GameAudioManager.Instance.StopTemporaryMusic();
    }
}
