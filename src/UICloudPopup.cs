/*
 * Popup that lets the player choose between the local save and the cloud save, showing the play
 * time of each. Choosing either one closes the popup and sets the cdb preference to 0. Choosing
 * the cloud also replaces the database and the play-time counter with the cloud values.
 */
using UnityEngine;

public class UICloudPopup : MonoBehaviour 
{

	public UITextField tfTitle;
	public UITextField tfText;
	public UITextField tfLocal;
	public UITextField tfCloud;
    public UITextField tfLocalPlaytime;
    public UITextField tfCloudPlaytime;
    public UIButton btUseMine;
	public UIButton btUseCloud;

    protected UIButton blockButton;

    void OnShow( UIPopup popup )
	{
		tfTitle.text = LocalizationsManager.GetLocaleString("icloud_load_title");
		tfText.text = LocalizationsManager.GetLocaleString("icloud_load_text");
		tfLocal.text = LocalizationsManager.GetLocaleString("icloud_load_local");
		tfCloud.text = LocalizationsManager.GetLocaleString("icloud_load_cloud");

        string txtPlaytime = LocalizationsManager.GetLocaleString("icloud_play_time");

        // Play time is divided into whole minutes, then split into hours and leftover minutes:
        // 7530 becomes 125 minutes and shows as 2h : 5m.
        int local_playTimeMinutes = Mathf.FloorToInt(BeastQuest_PlayTimeCounter.Instance.GetPlayTime() / 60);
        int local_hours = Mathf.FloorToInt(local_playTimeMinutes / 60);
        int local_mins = local_playTimeMinutes % 60;
        string locallbl = " " + local_hours + "h : " + local_mins + "m";

        int cloud_playTimeMinutes = Mathf.FloorToInt(WorldGame.Instance.BeastQuestDB.LoadFromCloudTime() / 60);
        int cloud_hours = Mathf.FloorToInt(cloud_playTimeMinutes / 60);
        int cloud_mins = cloud_playTimeMinutes % 60;
        string cloudlbl = " " + cloud_hours + "h : " + cloud_mins + "m";

        tfLocalPlaytime.text = txtPlaytime + locallbl;
        tfCloudPlaytime.text = txtPlaytime + cloudlbl;

        // The block button is looked up once and cached, but its input layer is set on every show.
        if (null == blockButton)
        {
            blockButton = transform.FindChild("BlockButton").GetComponent<UIButton>();
        }

        blockButton.inputLayer = 10;
	}

	/// <summary>
	/// Detaches every listener from both buttons' release events.
	/// </summary>
	public void FreeTargetsFromEvents()
	{
		btUseMine.onReleaseEvent.RemoveAllTargets();
		btUseCloud.onReleaseEvent.RemoveAllTargets();
	}

	private void Signal_OnUseMine( UIButton button )
	{
		GameAudioManager.Instance.PlaySound("Interface/click");

		UIRoot.Instance.ClosePopup("CloudPopup");

		// Clear the flag cdb to prevent next call to the popup
		PlayerPrefs.SetInt( "cdb", 0 );

	}

	void Signal_OnUseCloud( UIButton button )
	{
		GameAudioManager.Instance.PlaySound("Interface/click");

		UIRoot.Instance.ClosePopup("CloudPopup");
		// Clear the flag cdb to prevent next call to the popup
		PlayerPrefs.SetInt("cdb", 0);

		// replace db with the one from the cloud
		WorldGame.Instance.BeastQuestDB.LoadFromCloud();

        // Runs after LoadFromCloud so the counter takes the cloud save's play time.
        BeastQuest_PlayTimeCounter.Instance.OverridePlayTime(WorldGame.Instance.BeastQuestDB.LoadFromCloudTime());
	}
}
