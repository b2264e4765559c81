/*
 * Shows the reward popup after a free-gems video. Start fills the localized texts and the "+N"
 * amount from the coins service, and OnEnable plays a sound. OnCollectVideoReward grants the gems,
 * pops this popup and pushes AnotherVideoMenu.
 */
using UnityEngine;

public class UIVideoRewardMenu : MonoBehaviour
{
    public UITextField InfoText;
    public UITextField InfoText2;
    
    public UIBitmapTextField AmountText;
    
    // Use this for initialization
    void Start()
    {
        InfoText.text = LocalizationsManager.GetLocaleString("popup_free_coins_congrat");
        InfoText2.text = LocalizationsManager.GetLocaleString("popup_free_coins_text");

        AmountText.text = "+" + BeastQuest_CoinsServiceManager.Instance.NumGemsReward;
    }

    void OnEnable()
    {
        GameAudioManager.Instance.PlaySound("quest_completed", true);
    }

    void OnCollectVideoReward( UIButton pButton )
    {
        var rewardCoins = BeastQuest_CoinsServiceManager.Instance.NumGemsReward;
        
        GameData.AddGems( rewardCoins, true );
        UIManager.Instance.PopPopup();
        GameAudioManager.Instance.PlaySound("get_diamond", true);
        
        // Both branches push the same popup and differ only in the state sent to Initialize.
        // FrontPopup must be the popup just pushed when SendMessage runs.
        if(BeastQuest_CoinsServiceManager.Instance.IsFreeGemsVideoAvailable() == true )
        {
            UIManager.Instance.PushPopup( "AnotherVideoMenu" );
            UIManager.Instance.FrontPopup.SendMessage( "Initialize", UIAnotherVideoPopup.State.AnotherVideo );
        }
        else
        {
            UIManager.Instance.PushPopup( "AnotherVideoMenu" );
            UIManager.Instance.FrontPopup.SendMessage( "Initialize", UIAnotherVideoPopup.State.NoMoreVideos );
        }
    }
}
