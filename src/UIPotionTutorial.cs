/*
 * Tutorial step that makes the first potion free and shows the health bar and name background. It
 * prompts with a help object on an idle timer. When the potion button handler runs, it resumes
 * paused time, starts a coroutine that drinks the potion once the battle HUD is active, and
 * advances.
 */
using System.Collections;
using UnityEngine;

public class UIPotionTutorial : Tutorial
{
    public UITextField Text;
    public GameObject HelpObject;
    public UIHealthBar HealthBar;
    public GameObject PlayerNameBG;
    public UIPotions Pots;

    float m_fTimeSpentIdle = 0f;

    private void Start()
    {
        HealthBar.InitBar( WorldGame.Instance.PlayerChar, true );
        PlayerNameBG.SetActive (true);
        Pots.FreePot = true;
        // Starting at 3 shows the first prompt once the timer passes 5, about two seconds in.
        m_fTimeSpentIdle = 3f;
        Text.text = LocalizationsManager.GetLocaleString("tutorial_potion");
        HelpObject.SetActive(false);
    }

    //different from normal Unfreeze, don't call Next()
    private void Unfreeze()
    {
        if (TimeManager.Instance.MasterSource.IsPaused)
        {
            TimeManager.Instance.MasterSource.Resume();
        }
        // Switches this tutorial's time source to the master source, so Update's idle timer
        // follows resumed game time.
        m_pTimeSource = TimeManager.Instance.MasterSource;
        HelpObject.SetActive(false);
    }

    private void TutorialPotion(UIButton pButton)
    {
        Unfreeze();
        m_fTimeSpentIdle = 0f;
        HelpObject.SetActive(false);
        // The coroutine runs on WorldGame.Instance rather than on this tutorial, so it does not
        // depend on this object after Next() is called.
        WorldGame.Instance.StartCoroutine( DrinkPot() );
        Next();
    }

    private IEnumerator DrinkPot()
    {
        // Waits frame by frame until the battle HUD is shown, then drinks through the potions
        // component found under it.
        while( WorldGame.Instance.BattleHUD.gameObject.activeSelf == false )
        {
            yield return new WaitForEndOfFrame();
        }

        WorldGame.Instance.BattleHUD.GetComponentInChildren<UIPotions>().DrinkPotion();
    }


    void Update()
    {
        if (m_fTimeSpentIdle > 5f)
        {
            m_fTimeSpentIdle = 0f;
            // Turning the help object off and then on runs its disable and enable handling again,
            // so the prompt is shown anew.
            HelpObject.SetActive(false);
            HelpObject.SetActive(true);
        }

        m_fTimeSpentIdle += m_pTimeSource.DeltaTime;
    }
}
