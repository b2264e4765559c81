/*
 * Asks the player to confirm deleting saved data. OnShow localizes the texts and puts the child
 * BlockButton on input layer 10. Confirming removes the options and pause popups from the stack,
 * pops this popup, clears the data and saves to the cloud; cancelling only pops.
 */
using UnityEngine;

public class UIWarningPopup : MonoBehaviour
{
    public UITextField tfText;
    public UITextField tfYes;
    public UITextField tfNo;
    public UIButton	btYes;
    public UIButton	btNo;

    protected UIButton blockButton = null;
    
    void OnShow(UIPopup popup)
    {
        tfText.text	= LocalizationsManager.GetLocaleString("delete_data_confirm");
        tfYes.text	= LocalizationsManager.GetLocaleString("yes");
        tfNo.text	= LocalizationsManager.GetLocaleString("no");

        if(blockButton == null)
        {
            blockButton = (transform.FindChild("BlockButton") as Transform).GetComponent<UIButton>();
        }

        blockButton.inputLayer = 10;
    }
	
	public void FreeTargetsFromEvents()
	{
		btYes.onReleaseEvent.RemoveAllTargets();
		btNo.onReleaseEvent.RemoveAllTargets();
	}
	
    void Signal_OnConfirmClearData( UIButton button )
    {
        GameAudioManager.Instance.PlaySound("Interface/click");

        // Both handlers remove every target from the yes and no release events before popping, so
        // those listeners must be added again the next time this popup is used.
        FreeTargetsFromEvents();
        
		UIManager uiManager = Manager<UIManager>.Get();
        if(uiManager.IsPopupInStack("OptionsPopup"))
        {
            uiManager.RemovePopupFromStack("OptionsPopup");
        }

        if(uiManager.IsPopupInStack("PausePopup"))
        {
            uiManager.RemovePopupFromStack("PausePopup");
        }
      
        uiManager.PopPopup();

        DataManager.Clear();
        
        WorldGame.Instance.BeastQuestDB.SaveToCloud();
    }

    void Signal_OnCancel( UIButton button )
    {
        GameAudioManager.Instance.PlaySound("Interface/click");

        FreeTargetsFromEvents();
        
        UIManager.Instance.PopPopup();
    }
}
