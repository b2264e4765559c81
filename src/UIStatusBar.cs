/*
 * Shows a HUD strip with the player's HP, level, experience, gold, gems and potions, plus brief
 * notices for gold gained or lost. OnEnable hides the notices, refreshes, then caches the player's
 * Character and initializes the bars, and RefreshData is called again whenever these values
 * change. At the level cap the level number, experience text and experience bar are hidden and
 * blanked. Both plus buttons are hidden on enable, so the store handlers only run if something
 * reactivates them.
 */
using UnityEngine;

public class UIStatusBar : MonoBehaviour
{
    public UIBar 	        HpBar;
    public UIBar 	        ExpBar;
    public UIBitmapTextField LevelText;
    public UIBitmapTextField XPText;
    public UIBitmapTextField HpValueText;
    public UIBitmapTextField GoldText;
    public UIBitmapTextField GemsText;
    public GameObject		BarOutline; 
    public GameObject		LVL;
	public GameObject		Max;
    public GameObject       GoldFeedback;
    public UIBitmapTextField GoldFeedbackText;
    public GameObject       GoldLoss;
    public UITextField      GoldLossText;
    public GameObject       GoldLossNearCoins;
    public UITextField      GoldLossNearCoinsText;
    public ParticleSystem   FxAddGold;
    public ParticleSystem   FxAddGems;
    public UIPotions        Potions;

    private Character       m_pPlayer = null;

    void OnEnable()
    {
        GoldFeedback.SetActive(false);
        GoldLoss.SetActive(false);
        GoldLossNearCoins.SetActive(false);
        RefreshData();
       
        m_pPlayer = WorldGame.Instance.PlayerChar;

       
        if(HpBar != null)
        {
        HpBar.Init(m_pPlayer.Hp, m_pPlayer.HpMax);
        }
        
        if(ExpBar != null)
        {
            ExpBar.Init(GameData.PlayerExp, GameData.PlayerExpNext);
        }

        transform.FindChild("Stuff/Gems/PlusButton").gameObject.SetActive( false );
        transform.FindChild("Stuff/Gold/PlusButton").gameObject.SetActive( false );
    }

    public void RefreshData()
    {
        // The whole HP and level block is keyed on HpBar; a layout without one updates only gold,
        // gems and potions. On the first enable m_pPlayer is still null here, so the HP text waits
        // for a later refresh.
        if(HpBar != null)
        {
            LevelText.gameObject.SetActive(!GameData.HasHitLevelCap());

            if(null != Max)
            {
                Max.SetActive(false);
            }

            LVL.SetActive(!GameData.HasHitLevelCap());
            BarOutline.SetActive(!GameData.HasHitLevelCap());
            ExpBar.gameObject.SetActive(!GameData.HasHitLevelCap());
            
            if (m_pPlayer != null && HpBar != null)
            {
                // Shown as current over maximum, for example "35/50".
                HpValueText.text = m_pPlayer.Hp + "/" + m_pPlayer.HpMax;
                HpBar.SetValue( m_pPlayer.Hp, m_pPlayer.HpMax );//Total endurance
            }
			if (GameData.HasHitLevelCap()) {
				LevelText.text = string.Empty;
				XPText.text = string.Empty;
			} else {
				// Concatenating with "" turns the numbers into text, for example "120/300" for
				// experience.
				LevelText.text = "" + GameData.PlayerLevel;
				XPText.text = "" + GameData.PlayerExp + "/" + GameData.PlayerExpNext;
				ExpBar.SetValue( GameData.PlayerExp, GameData.PlayerExpNext );
			}
        }

        GoldText.text = "" + GameData.Gold;
        GemsText.text = "" + GameData.Gems;

        if (Potions != null)
        {
            Potions.UpdatePotions();
        }
    }

    public void ShowGoldFeedback(int iValue)
    {
        // Turned off and on so a new gain re-enables the notice even while it is already showing.
        GoldFeedback.SetActive(false);
        GoldFeedback.SetActive(true);
        GoldFeedbackText.text = "+" + iValue;
    }

    public void ShowGoldLoss(int iCoins, bool bShowInCenter = false)
    {
        GoldLoss.SetActive(false);
        // The centered message appears only when bShowInCenter is set, while the notice near the
        // coins is always restarted and reads, for example, "- 30".
        GoldLoss.SetActive(bShowInCenter);

        GoldLossText.text = LocalizationsManager.GetLocaleString("lost_coins") + " " + iCoins;
        GoldLossNearCoins.SetActive(false);
        GoldLossNearCoins.SetActive(true);
        GoldLossNearCoinsText.text = "- " + iCoins;
    }

    void Signal_PlusGoldRelease( UIButton button )
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);
        UIManager uiman = Manager<UIManager>.Get();
        // After the push the store popup is taken to be the front popup, and SetStoreType picks
        // its coins or gems listing.
        uiman.PushPopup("StorePopup");

        uiman.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
    }

    void Signal_PlusGemsRelease( UIButton button )
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);
        UIManager uiman = Manager<UIManager>.Get();
        uiman.PushPopup("StorePopup");

        uiman.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
    }
}
