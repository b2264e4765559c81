/*
 * Popup that either offers another free-coins video or says that none are left, with localized
 * yes, no and ok buttons.
 */
using UnityEngine;


public class UIAnotherVideoPopup : MonoBehaviour 
{
    public enum State
    {
        AnotherVideo,
        NoMoreVideos
    }

    public static string headerText;
    public static string messageText;

    public UITextField InfoText;
    public UITextField ButtonNextText;
    public UITextField ButtonCancelText;
	public UITextField ButtonOkText;
	public GameObject anotherVideosGroup;
	public GameObject noMoreVideosGroup;

    private void Start()
    {
        ButtonNextText.text = LocalizationsManager.GetLocaleString("yes");
        ButtonCancelText.text = LocalizationsManager.GetLocaleString("no");
		ButtonOkText.text = LocalizationsManager.GetLocaleString("ok");
    }
    
    private void OnEnable()
	{
		GameAudioManager.Instance.PlaySound("Interface/popup_dialogue");
    }
	
    /// <summary>
    /// Exactly one of the two button groups is shown, and the info text matches the chosen state.
    /// </summary>
    private void Initialize(State popupState)
    {
		anotherVideosGroup.SetActive(popupState == State.AnotherVideo);
		noMoreVideosGroup.SetActive(popupState == State.NoMoreVideos);
		if (popupState == State.AnotherVideo)
		{
        	InfoText.text = LocalizationsManager.GetLocaleString("another_video_text");
		}
		else
		{
			InfoText.text = LocalizationsManager.GetLocaleString("no_more_videos_text");
		}
    }
    
    private void OnGoToNextVideo(UIButton pButton)
    {
        // Closes this popup first, then asks the coins service to start the free-coins flow again
        // with no source type.
        UIManager.Instance.PopPopup();
        BeastQuest_CoinsServiceManager.Instance.OnFreeCoinsSelected(BeastQuest_CoinsServiceManager.SourceType.None);
    }

    private void OnClosePopup(UIButton pButton)
    {
        // Declining or acknowledging only removes the front popup.
        UIManager.Instance.PopPopup();
    }
}
