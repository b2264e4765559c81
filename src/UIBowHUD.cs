/*
 * Manages the bow-shooting HUD. On enable it hides the challenge reward panels, shows the
 * challenge info only while BowChallengesManager reports an active challenge, and picks the Elenna
 * widgets by whether the player controls her. Button handlers forward to WorldGame to shoot or to
 * close the bow session. The challenge methods toggle the info panel, its timer text and the
 * result panels, and hide the top-left arrows and icon while challenge info is up.
 */
using UnityEngine;

public class UIBowHUD : MonoBehaviour
{
    public GameObject ElennaStuff;
    public GameObject ElennaStuffWhenControlled;
    public GameObject ShootButton;
    public GameObject RunButton;
    public GameObject ChallengeRewardCompleteObj;
    public GameObject ChallengeRewardFailObj;
    public GameObject ChallengeInfoObj;
    public UITextField ChallengeInfoTitle;
    public UITextField ChallengeInfoDesc;
    public UITextField ChallengeInfoStatus;
    public UIStatusBar TopStatusBar;
    public GameObject ArrowsAndIcon;

    //-------------------------------------------------------------------------
    private void OnEnable()
    {
        ChallengeRewardCompleteObj.SetActive(false);
        ChallengeRewardFailObj.SetActive(false);
        
        // With no challenge manager present the info panel stays hidden.
        if(BowChallengesManager.Instance != null)
        {
            ChallengeInfoObj.SetActive(BowChallengesManager.Instance.IsInChallenge);
        }
        else
        {
            ChallengeInfoObj.SetActive(false);
        }

        ShootButton.SetActive(true);
        ShowTopLeft();

        // Exactly one of the two Elenna groups is active, depending on whether the player controls
        // her.
        ElennaStuff.SetActive(WorldGame.Instance.ElennaNPC.IsControlledByPlayer() == false);
        ElennaStuffWhenControlled.SetActive(WorldGame.Instance.ElennaNPC.IsControlledByPlayer());
    }

    //-------------------------------------------------------------------------
    private void ShootArrow(UIButton pButton)
    {
        WorldGame.Instance.ElennaNPC.ShootArrow();
    }

    //-------------------------------------------------------------------------
    private void OnTomIconClick( UIButton pButton )
    {
        WorldGame.Instance.CloseBowSession();
    }
    
    //-------------------------------------------------------------------------
    private void OnElennaIconClick( UIButton pButton )
    {
        WorldGame.Instance.CloseBowSession();
    }
 
    //-------------------------------------------------------------------------
    private void OnContinueAfterChallengeClick( UIButton pButton )
    {
        // Ends the bow session, reactivates the player object, then closes the challenge on the
        // manager.
        WorldGame.Instance.CloseBowSession();

        WorldGame.Instance.Player.gameObject.SetActive(true);

        BowChallengesManager.Instance.CloseChallenge();
    }


    /// <summary>
    /// true shows the run button in place of the shoot button; false does the reverse.
    /// </summary>
    public void SetAsWorldHUD(bool bValue)
    {
        if(bValue)
        {
            ShootButton.SetActive(false);
            RunButton.SetActive(true);
        }
        else
        {
            ShootButton.SetActive(true);
            RunButton.SetActive(false);
        }
    }

    public void HideTopLeft()
    {
        ArrowsAndIcon.SetActive(false);
    }

    public void ShowTopLeft()
    {
        ArrowsAndIcon.SetActive(true);
    }

    public void ShowChallengeInfo(string strTitle, string strDesc)
    {
        HideTopLeft();

        ChallengeInfoObj.SetActive(false); // To force the animation to be played from start
        ChallengeInfoObj.SetActive(true);

        ChallengeInfoTitle.text = strTitle;
        ChallengeInfoDesc.text = strDesc;
    }

    //-------------------------------------------------------------------------
    public void HideChallengeInfo()
    {
        ShowTopLeft();

        ChallengeInfoObj.SetActive(false);
    }

    //-------------------------------------------------------------------------
    public void UpdateChallengeInfo(float fTime, float fTotTime, string strInfo2)
    {
        // Remaining time is the total minus the time elapsed since fTime: a start of 5000, a total
        // of 60000 and a TimeManager.time of 20000 give 45000. That value is formatted and
        // followed by strInfo2.
        string strTime = StringUtils.MillisecondsToTime( fTotTime - (TimeManager.time - fTime), false );
        
        ChallengeInfoStatus.text = strTime + strInfo2;
    }
    
    //-------------------------------------------------------------------------
    public void ShowChallengeReward( bool bCompleted )
    {
        // Hides the info panel and the shoot button, then shows exactly one of the complete or
        // fail panels.
        ChallengeInfoObj.SetActive(false);

        ShootButton.SetActive(false);

        ChallengeRewardCompleteObj.SetActive(bCompleted);
        ChallengeRewardFailObj.SetActive(bCompleted == false);
    }

}
