/*
 * Shows a popup that offers to post an achievement to the player's Facebook feed. Start fills the
 * labels from localized strings and the static AchiToShare, then positions the Facebook icon
 * against the button's collider. A share click logs in first if needed, and the login success
 * callback continues into ShareOnFacebook. ShareOnFacebook posts a message built from a localized
 * template, and only a successful post is tracked as shared and closes the popup. Closing the
 * popup tracks a declined share. AchiToShare is static and shared by every instance, so it has to
 * be set before the popup is shown.
 */
using UnityEngine;
using static GameCenterAchievements;

public class UIShareOnFacebookMenu : MonoBehaviour {

	private const bool LOGS_ARE_ENABLED = false;

    public UITextField InfoText;
    public UITextField InfoText2;
    public UITextField InfoText3;
	public UITextField shareText;
    public GameObject IconFB;
    public GameObject ButtonFB;
    static System.Action<bool> ic;
    public static GameCenterAchievement AchiToShare = null;

    void OnEnable()
    {
        GameAudioManager.Instance.PlaySound("Interface/popup_dialogue",0.5f);
    }


	void Start()
	{
		InfoText.text = LocalizationsManager.GetLocaleString("share_on_facebook_info1");
		if (AchiToShare != null) {
			InfoText2.text = AchiToShare.LocalizedTitle;
		} else {
			InfoText2.text = string.Empty;
		}

        InfoText3.text = LocalizationsManager.GetLocaleString("share_on_facebook_info2");
		shareText.text = LocalizationsManager.GetLocaleString("share");

		shareText.ApplyParameters();

	    // The icon sits left of the button's x by 28% of the collider width; with x = 1 and width
	    // 2 it lands at 1 - 0.56 = 0.44.
	    float XVar = ButtonFB.transform.position.x - ( ButtonFB.GetComponent<BoxCollider2D>().size.x * 0.28f );
        Vector3 position = new Vector3(XVar, 0.06f, IconFB.transform.localPosition.z);
		IconFB.transform.localPosition = position; 
	}

    void OnShareClick(UIButton pButton)
    {
		// Stops here because the message builder and the tracking call both dereference
		// AchiToShare.
		if(AchiToShare == null)
		{
			Debug.LogWarning ("No achievement has been set , check your code!");
			return;
		}

        GameAudioManager.Instance.PlaySound("Interface/click",false);
		Log("OnShareClick - FB is logged in: " + BeastQuest_FacebookManager.Instance.IsLoggedIn);
        if(!BeastQuest_FacebookManager.Instance.IsLoggedIn)
        {
            // The same handler is passed for both failure callbacks, so either failure only logs
            // and the popup stays open.
            BeastQuest_FacebookManager.Instance.LogIn(OnFacebookLoginSuccess, OnFacebookLoginFail,OnFacebookLoginFail);
        }
        else
        {
            ShareOnFacebook();
        }
    }

	void OnFacebookLoginSuccess()
	{
		Log("OnFacebookLoginSuccess - sharing now...");
		ShareOnFacebook();        
	}

    void OnFacebookLoginFail()
    {
		Log("OnFacebookLoginFail");
    }

    void ShareOnFacebook()
    {
		Log("ShareOnFacebook");
        // Checked again because this method is also reached from the login success callback.
        if(BeastQuest_FacebookManager.Instance.IsLoggedIn)
        {
			BeastQuest_FacebookManager.Instance.Feed(GetLocalizedAchievementMessaege(),new System.Action<bool>(delegate(bool success)
            {
                // A failed post is not tracked and leaves the popup open so the player can retry.
                if(success)
                {
                    BeastQuest_OmniataManager.Instance.TrackFacebookShare(true, AchiToShare.id);
                    WorldGame.Instance.GenericHUD.HideFacebookSharePopup();
                }
            }));
        }
    }

	string GetLocalizedAchievementMessaege()
	{
		string fbLocMsg = LocalizationsManager.GetLocaleString("facebook_feed_message");
		// Every "$achievement$" token in the localized template is replaced by the achievement's
		// localized title.
		string result = fbLocMsg.Replace("$achievement$",AchiToShare.LocalizedTitle);
		return result;
	}

    void OnCloseClick(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click",false);

		WorldGame.Instance.GenericHUD.HideFacebookSharePopup();
        if(AchiToShare != null)
        {
            // Closing is recorded as a share that did not happen, but only when an achievement was
            // set.
            BeastQuest_OmniataManager.Instance.TrackFacebookShare(false, AchiToShare.id);
        }
    }

	void Log(string logStr)
	{
		// LOGS_ARE_ENABLED is a compile-time false, so Log writes nothing unless that constant is
		// changed.
		if (LOGS_ARE_ENABLED)
		{
			Debug.Log ("[UIShareOnFacebookMenu] " + logStr);
		}
	}

}
