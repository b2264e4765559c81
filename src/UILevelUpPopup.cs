/*
 * Shows the level-up popup. OnShow sets the localized title and starts a two-second timer, and
 * plays the sound and player animation only while ShowAnim is set, clearing it. Update then closes
 * this popup and opens EquipmentPopup on its Equipment submenu.
 */
using UnityEngine;

public class UILevelUpPopup : MonoBehaviour
{

    public static bool ShowAnim = true;
    public static bool CanShowPausePopup = true;

    public UITextField tfLevelUpTitle;


    void OnShow(UIPopup popup)
    {
        tfLevelUpTitle.text = LocalizationsManager.GetLocaleString("level_up");

        timer = TimeManager.Instance.MasterSource.TotalTime;

        if (ShowAnim)
        {
            ShowAnim = false;
			 GameAudioManager.Instance.PlaySound("Interface/level_up",false);    
            WorldGame.Instance.Player.SendMessage("OnLevelUpAnim");

        }

    }

    protected float timer = -1;

    void Update()
    {
        // A timer of -1 means inactive; resetting it makes the switch happen only once.
        if (timer > 0 && TimeManager.Instance.MasterSource.TotalTime - timer >= 2)
        {
            timer = -1;
            UIRoot.Instance.ClosePopup("LevelUpPopup");
            CanShowPausePopup = true;
            UIEquipmentPopup.NextMenu = UIEquipmentPopup.SubMenus.Equipment;
            UIRoot.Instance.OpenPopup("EquipmentPopup");
        }
    }

}
