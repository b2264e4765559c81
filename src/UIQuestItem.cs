/*
 * Fills one quest row from a QuestStep. A null step hides the row; otherwise the step's name,
 * description, status, "new" badge, footer and skip button are written into named child objects.
 */
using UnityEngine;

public class UIQuestItem : MonoBehaviour
{
    [HideInInspector]
    public QuestStep.StepType IconType;
    [HideInInspector]
    public string QuestName;
    [HideInInspector]
    public string QuestDescription;

    public void Setup(QuestStep pStep)
    {
        if (pStep == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);
        
        // Tracking only fires for steps still flagged new, and only when the tracking manager
        // exists.
        if (pStep.IsNew && BeastQuest_OmniataManager.Instance != null)
        {
            BeastQuest_OmniataManager.Instance.TrackQuestStarted(pStep.GetQuest().name);
        }

        //Disables all Quest Icons
        transform.FindChild("QuestIcons").gameObject.SetActive(false);

        transform.FindChild("tfQuestName").GetComponent<UITextField>().text = pStep.StepName;
        transform.FindChild("tfQuestDescription").GetComponent<UITextField>().text = pStep.StepDescription;

        transform.FindChild("tfQuestStatus").GetComponent<UITextField>().text = pStep.GetStatus() + " ";

        // For plain quests the badge shows only on a new first step. Chain quests instead show it
        // while the step is new and no steps have been completed.
        bool showNewLabelCondition = pStep.GetQuest().Steps.IndexOf(pStep) == 0 && pStep.IsNew && !pStep.GetQuest().IsChain();
        if (pStep.GetQuest().IsChain())
        {
            showNewLabelCondition = pStep.IsNew && pStep.GetQuest().StepsCompleted == 0;
        }
        transform.FindChild("NewObj/NewIcon").gameObject.SetActive(showNewLabelCondition);

        transform.FindChild("NewObj/NewIcon/tfNew").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("new_label");

        //Sets bg footer as active if the step has status
        transform.FindChild("BGFooter").gameObject.SetActive(!pStep.GetStatus().Equals(string.Empty));

        transform.FindChild("SkipQuestButton/tfSkip").GetComponent<UITextField>().text = "SKIP " + pStep.GetQuest().SkipCost;
        // The skip button is shown only for skippable quests; its label shows the quest's
        // SkipCost.
        transform.FindChild("SkipQuestButton").gameObject.SetActive(pStep.GetQuest().IsSkippable);
    }
}
