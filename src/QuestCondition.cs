/*
 * Waits each frame until QuestManager exists, then fires IfCompleted if IfCompletedQuest is
 * completed, or Else if not; unassigned signals are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using SBS.Core;
using UnityEngine;

public class QuestCondition : MonoBehaviour
{
    public Quest IfCompletedQuest;

    public Signal IfCompleted;
    public Signal Else;

    private IEnumerator Start()
    {
        while (QuestManager.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!QuestManager.Instance.HasCompleted(IfCompletedQuest))
        {
            if (Else != null)
            {
                Else.Invoke();
            }

            yield break;
        }

        if (IfCompleted != null)
        {
            IfCompleted.Invoke();
        }
    }
}
