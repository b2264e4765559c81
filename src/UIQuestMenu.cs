/*
 * Controls the quest popup. On enable it picks the daily or normal layout from QuestManager, sets
 * the reward chest to ghost, closed or acquired, fills the rows and hides the HUD buttons;
 * OnDisable shows the buttons again. The Space key, the back action and the close buttons all lead
 * to OnCloseClick. That method closes the popup and may open a tutorial popup half a second later.
 */
using System.Collections;
using UnityEngine;

public class UIQuestMenu : MonoBehaviour
{
    public UIQuestItem[] QuestItems;

    public UIDailyQuestItem[] DailyQuestItems; //Daily Quests Support

    [HideInInspector]
    public bool NewQuests;

    //Daily Quests Support
    public GameObject NormalMenu;
    public GameObject DailyMenu;
    public GameObject RewardGhost;
    public GameObject RewardAcquired;
    public GameObject RewardClosed;
    public GameObject CollectEffect;
    public UIBitmapTextField RewardGhostRewardValueText;
    public UIBitmapTextField GemsCollectAnimationText;
    public UITextField DailyQuestTimeText;

    //Daily Quests Support
    void Awake()
    {
        CollectEffect.SetActive(false);
        RewardAcquired.SetActive(false);
        RewardClosed.SetActive(false);
        RewardGhost.SetActive(true);
    }

    void OnEnable()
    {
        // Returning early leaves the chest objects as Awake or the last enable left them.
        if(GameAudioManager.Instance == null)
        {
            return;
        }

        if (QuestManager.Instance == null)
        {
            return;
        }

        CollectEffect.SetActive(false);
        // Chest states: all done but not collected shows the closed chest with a sound, collected
        // shows the acquired chest, and neither shows the ghost chest.
        bool rewardClosedActive = QuestManager.Instance.HasCompletedAllDailyQuests() && !QuestManager.Instance.HasCollectedDailyReward();

        if (rewardClosedActive)
        {
            GameAudioManager.Instance.PlaySound("quest_completed", 1);
        }

        RewardClosed.SetActive(rewardClosedActive);

        RewardAcquired.SetActive(QuestManager.Instance.HasCollectedDailyReward());
        RewardGhost.SetActive(!QuestManager.Instance.HasCompletedAllDailyQuests() && !QuestManager.Instance.HasCollectedDailyReward());

        RewardGhostRewardValueText.text = BeastQuestDataLoader.Instance.GetConfigValue("Daily_Gems_Prize").ToString();
        // The same configured daily gem prize feeds both the ghost label and the "+N" collect
        // animation text.
        GemsCollectAnimationText.text = "+" + BeastQuestDataLoader.Instance.GetConfigValue("Daily_Gems_Prize").ToString();


        if(QuestManager.Instance.HasActiveDailyQuests())
        {
            NormalMenu.SetActive(false);
            DailyMenu.SetActive(true);

            DailyMenu.transform.FindChild("Title/tfTitle").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("daily_challenges");
            DailyMenu.transform.FindChild("Reward/TreasureChest_Closed/tfRewardLabel").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("daily_reward_closed");
            DailyMenu.transform.FindChild("Reward/TreasureChest_Ghost/tfRewardLabel").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("complete_all");
            DailyMenu.transform.FindChild("Reward/TreasureChest_Opened/tfRewardLabelAcquired").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("daily_reward_opened");
        }
        else
        {
            NormalMenu.SetActive(true);
            DailyMenu.SetActive(false);
        }


        if (WorldGame.Instance != null)
        {
            LoadQuestItems();
            WorldGame.Instance.HUD.SetQuestIconOpened(true);

            // NewQuests is cleared after the sound, so the sound plays only once per batch of new
            // quests.
            if (NewQuests)
            {
                GameAudioManager.Instance.PlaySound("World/new_quest", 0.5f);
                NewQuests = false;
            }

            //Disable HUD's buttons
            if (WorldGame.Instance.HUD.gameObject.activeSelf)
                WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);


            GameAudioManager.Instance.PlaySound("Interface/open_quest_popup", false);

            if (TutorialsManager.Instance != null)
                TutorialsManager.Instance.ShowTutorial("QuestMenu_Tutorial");
        }
    }

    void OnDisable()
    {
        if (WorldGame.Instance != null)
        {
            WorldGame.Instance.HUD.SetQuestIconOpened(false);

            //Enable HUD's buttons
            if (WorldGame.Instance.HUD.gameObject.activeSelf)
                WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space closes the menu only when the close button is in its Normal state and visible.
            GameObject close = transform.FindChild("AnimatedObj/Menu/btClose").gameObject;

            if (close != null)
            {
                UIButton closeButton = close.GetComponent<UIButton>();
                if (closeButton.State == UIButton.StateType.Normal && close.activeInHierarchy)
                    OnCloseClick(closeButton);
            }
        }
    }

    void OnCollectDailyQuestsReward(UIButton pButton)
    {
        CollectDailyQuestsReward();
    }

    void CollectDailyQuestsReward()
    {
        string level = Application.loadedLevelName;

        // Every level whose name starts with "Nanook" shares one key, so they all use
        // "NanookDailyRewardCollected".
        if (level.StartsWith("Nanook"))
            level = "Nanook";

        DataManager.SetGenericData(level + "DailyRewardCollected", true);
        // Turning the effect off and then on makes it go through enable again, so it restarts even
        // if it was already showing.
        CollectEffect.SetActive(false);
        CollectEffect.SetActive(true);
        RewardGhost.SetActive(false);
        RewardClosed.SetActive(false);
        RewardAcquired.SetActive(true);
        QuestManager.Instance.CompletedDailyQuests();
    }

    void OnCloseClick(UIButton pButton)
    {
        UIRoot.Instance.ClosePopup("QuestMenu");
        GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", false);

        // New flags are cleared and completion is checked after the popup is closed, before the
        // tutorial is notified.
        QuestManager.Instance.DisableNewStatus();
        QuestManager.Instance.CheckIfCompleted();

        TutorialsManager.Instance.NotifyTutorial("QuestMenu_Tutorial", "TutorialQuestMenuClosed");

        if (QuestManager.Instance != null) 
        {
            //show collect tutorial web popup
            GameObject collect = QuestManager.Instance.transform.FindChild("01_CollectArcticHerbs").gameObject;
            Quest collectQuest = collect.GetComponent<Quest>();
            if (QuestManager.Instance.IsActive(collectQuest)) {
                // The stored value defaults to false, so the web popup is shown until the watched
                // flag has been saved.
                if (!bool.Parse(DataManager.GetGenericData("Collect_TutorialWebPopupWatched", false))) {
                    // The coroutine runs on WorldGame.Instance rather than on this menu, so the
                    // delayed popup does not depend on the closed menu staying active.
                    WorldGame.Instance.StartCoroutine(ShowCollectablesTutorialWebCoroutine());
                    
                }        
            }

        } 
    }

    IEnumerator ShowCollectablesTutorialWebCoroutine() 
    {
        yield return new WaitForSeconds(0.5f);
        UIRoot.Instance.OpenPopup("Collect_TutorialWebPopup"); 
    }

    void LoadQuestItems()
    {
        if (QuestManager.Instance == null || QuestManager.Instance.ActiveQuests == null)
            return;

        //Daily Quests Support
        if(QuestManager.Instance.HasActiveDailyQuests())
        {
            // Daily row i reads CurrentDailyQuests[i], so that list must have at least as many
            // entries as DailyQuestItems.
            for (int i = 0, iMax = DailyQuestItems.Length; i < iMax; i++)
            {
				QuestStep step = QuestManager.Instance.CurrentDailyQuests[i].GetBackupStep();
                DailyQuestItems[i].Setup(step);
            }
        }
        else
        {
            for (int i = 0, iMax = QuestItems.Length; i < iMax; i++)
            {
                // Rows beyond the active quest count are hidden; with 5 rows and 3 quests, rows 3
                // and 4 are hidden.
                if (i >= QuestManager.Instance.ActiveQuests.Count)
                {
                    QuestItems[i].gameObject.SetActive(false);
                    continue;
                }
                QuestItems[i].gameObject.SetActive(true);
                QuestStep step = QuestManager.Instance.ActiveQuests[i].GetCurrentStep();
                QuestItems[i].Setup(step);
            }
        }
    }

    void OnBackButtonAction()
    {
         UIButton button = transform.FindChild("AnimatedObj/Menu/btClose").GetComponent<UIButton>();
         UIButton buttonDaily = transform.FindChild("AnimatedObj/MenuDaily/btClose").GetComponent<UIButton>();

        // The normal menu's close button is tried first, then the daily menu's; each must be
        // visible and in its Normal state.
        if (button != null && button.gameObject.activeInHierarchy && button.State == UIButton.StateType.Normal)
        {
            OnCloseClick(button);
        }
        else if (buttonDaily != null && buttonDaily.gameObject.activeInHierarchy && buttonDaily.State == UIButton.StateType.Normal)
        {
            OnCloseClick(buttonDaily);
        }
    }
}
