/*
 * Lets the player pay to rest at a tent and restore their health. Update watches for a click on
 * this tent, picks a gold price from the player's level, and opens a confirmation popup that names
 * Rest and OnClose on this object. Rest charges gold or gems, then starts the Sleep coroutine.
 * Sleep fades to black, restores and saves health and shield, then fades back. Resting blocks
 * clicks on the tent while a rest is underway, and Sleeping stops Rest from starting a second
 * sleep before the first ends.
 */
using UnityEngine;
using System.Collections;

public class RestTent : MonoBehaviour
{
    /// <summary>
    /// Sleep also uses this as a health threshold: a rest counts toward the "Rest" achievement only
    /// when health before resting was below 15.
    /// </summary>
    private static readonly int BASE_COST = 15;

    public LayerMask Mask;
    bool Resting, Sleeping;

    /// <summary>
    /// Seconds for each fade. A whole rest takes 1.8 + 0.9 + 1.8 = 4.5 seconds from the fade to
    /// black until the HUD returns.
    /// </summary>
    float WaitTime = 1.8f;

    /// <summary>
    /// Callback for the confirmation popup. pSender must carry the UIConfirmPopup, because its
    /// CostType and Cost decide what is charged.
    /// </summary>
    public void Rest(GameObject pSender)
    {
        // Ignores another confirm while a sleep is still running.
        if (Sleeping)
            return;

        Resting = true;

        UIConfirmPopup lPopup = pSender.GetComponent<UIConfirmPopup>();

        if (lPopup.CostType == Item.ItemID.Gold)
        {
            if (GameData.Gold >= lPopup.Cost)
            {
                GameData.RemoveGold(lPopup.Cost);
                GameAudioManager.Instance.PlaySound("Interface/cash", false);

                if (BeastQuest_OmniataManager.Instance != null)
                {
                    BeastQuest_OmniataManager.Instance.TrackSoftPurchase("rest", 0, "coins", lPopup.Cost);
                }
            }
            else //Not enough gold, show feedback.
            {
                // The confirm popup is swapped for a feedback message, and clearing Resting below
                // lets Update react to the next click on the tent.
                UIRoot.Instance.ClosePopup("ConfirmPopup");
                GameObject lFeedbackPopup = UIRoot.Instance.OpenPopup("FeedbackPopup");
                lFeedbackPopup.GetComponent<UIFeedbackPopup>().Setup(LocalizationsManager.GetLocaleString("web_not_enough_gold"), true);

                //We need to disable the resting flag. 
                Resting = false;

                return;
            }
        }
        else if (lPopup.CostType == Item.ItemID.Gem)
        {
            if (GameData.Gems >= lPopup.Cost)
            {
                GameData.RemoveGems(lPopup.Cost, true);

                if (BeastQuest_OmniataManager.Instance != null)
                {
                    BeastQuest_OmniataManager.Instance.TrackSoftPurchase("rest", 0, "gems", lPopup.Cost);
                }
            }
            else
            {
                // Without enough gems the store opens on its gem page and no sleep starts.
                UIManager.Instance.PushPopup("StorePopup");
                UIManager.Instance.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
                return;
            }
        }

        // Reached only after either currency has been paid.
        UIRoot.Instance.ClosePopup("ConfirmPopup");
        StartCoroutine(Sleep());
    }

    /// <summary>
    /// Named as the popup's close callback in Update, so cancelling the popup clears Resting.
    /// </summary>
    void OnClose()
    {
        Resting = false;
    }

    IEnumerator Sleep()
    {
        WorldGame.Instance.HUD.gameObject.SetActive(false);
        Sleeping = true;

        UIRoot.Instance.FadeToBlack(WaitTime);

        yield return new WaitForSeconds(WaitTime);

        // Health is sampled before it is restored so the achievement check at the end sees the
        // pre-rest value. For example, 10 HP qualifies and 20 HP does not.
        int iHpWas = WorldGame.Instance.Player.Character.Hp;

        WorldGame.Instance.Player.Character.OnRestoreHealth();
        // Restored health and shield are copied into GameData and saved while the screen is black.
        GameData.CurrentHP = WorldGame.Instance.Player.Character.Hp;
        GameData.CurrentShieldEnergy = WorldGame.Instance.Player.Character.ShieldEnergy;
        DataManager.SavePlayerData();

        yield return new WaitForSeconds(WaitTime / 2f);

        UIRoot.Instance.FadeToTransparent(WaitTime);

        yield return new WaitForSeconds(WaitTime);

        Resting = false;
        Sleeping = false;

        if (iHpWas < BASE_COST)
        {
            AchievementsManager.Instance.AddStep("Rest", 1);
        }

        WorldGame.Instance.HUD.gameObject.SetActive(true);
    }

    void Update()
    {
        if (Resting)
            return;

        // These guards skip click handling while input is off or while a popup, menu, magic chest
        // HUD, fade or the bow is active.
        if (!WorldGame.Instance.Cam.InputEnabled)
            return;

        if (UIRoot.Instance.IsActive("ConfirmPopup"))
            return;

        if (WorldGame.Instance.AchievementMenu.gameObject.activeSelf)
            return;

        if (WorldGame.Instance.MagicChestHUD.gameObject.activeSelf || UIRoot.Instance.fader.fadeGo.activeSelf)
            return;

        if (Elenna.BowEnabled)
            return;

        if (Input.GetMouseButtonUp(0) && !TimeManager.Instance.MasterSource.IsPaused)
        {
            Ray lRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit lHit;
            // Every tent runs this Update, so the hit is compared with this instance and only the
            // tent that was clicked responds.
            if (Physics.Raycast(lRay, out lHit, Collectable.COLLECT_DISTANCE * 2f, Mask))
            {
                RestTent lRest = lHit.collider.gameObject.GetComponent<RestTent>();
                if (lRest != null && lRest == this)
                {
                    if (WorldGame.Instance.PlayerChar.Hp >= WorldGame.Instance.PlayerChar.HpMax)
                    {
                        DialogsManager.Instance.ShowDialog("FullHealth", this.gameObject);
                        return;
                    }

                    // Price tiers by player level: below 3 uses Rest_Cost_Level1, 3 to 6 uses
                    // Rest_Cost_Level3, and 7 and up uses Rest_Cost_Level7. For example, level 5
                    // pays the Level3 value.
                    int lCost = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level1"));

                    if(GameData.PlayerLevel >= 3)
                        lCost = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level3"));

                    if (GameData.PlayerLevel >= 7)
                        lCost = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level7"));

                    // The popup is always priced in gold here, although Rest can also handle a gem
                    // price.
                    UIConfirmPopup lPopup = UIRoot.Instance.OpenPopup("ConfirmPopup").GetComponent<UIConfirmPopup>();
                    lPopup.Setup(LocalizationsManager.GetLocaleString("popup_rest_tent"), Item.ItemID.Gold, lCost,
                        "Rest", "OnClose", this.gameObject);
                }
            } 
        }
    }
}
