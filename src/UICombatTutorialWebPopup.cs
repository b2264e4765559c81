/*
 * Combat tutorial popup. On show it localizes its labels, replays its opening animation and hides
 * the HUD buttons. Closing it, by button or with the Space key, pops the popup, records that it
 * was watched, saves, and restores the HUD buttons and input.
 */
using UnityEngine;

public class UICombatTutorialWebPopup : MonoBehaviour 
{

	public UITextField tfTitle;
	public UITextField tfCombatTitle;
	public UITextField tfEvade;
	public UITextField tfBlock;
	public UITextField tfAttack;
	public UITextField tfHoldToCharge;

	Animation anim;

	public float duration = 4f;
	
	float showStartTime = -1f;
	
	void OnShow( UIPopup popup )
	{
		tfTitle.text = LocalizationsManager.GetLocaleString("web_tutorial_title");
		tfCombatTitle.text = LocalizationsManager.GetLocaleString("web_help_combat");
		tfEvade.text = LocalizationsManager.GetLocaleString("web_help_evade");
		tfBlock.text = LocalizationsManager.GetLocaleString("web_help_block");
		tfAttack.text = LocalizationsManager.GetLocaleString("web_help_attack");
		tfHoldToCharge.text = LocalizationsManager.GetLocaleString("web_help_charged_attack");

		// Rewound and sampled so the open animation always starts from its first frame.
		anim["QuestMenuOpen@"].time = 0;
		anim.Sample();
		anim.Play("QuestMenuOpen@");
		GameAudioManager.Instance.PlaySound("Interface/click", true);

		showStartTime = Time.realtimeSinceStartup;

        // HUD buttons are touched only when a world exists and its HUD is active, both here and on
        // close.
        if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
        {
            WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
        }
	}

	void OnCloseClick( UIButton pButton )
	{
		Manager<UIManager>.Get().PopPopup();
		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);

		DataManager.SetGenericData("Combat_TutorialWebPopupWatched", true);
		DataManager.SavePlayerData();

        if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
        {
            WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);

            // Input is refreshed after the buttons are shown again.
            WorldGame.Instance.HUD.RefreshInput();
        }
    }

	void Awake()
	{
		anim = transform.FindChild("AnimatedObj").GetComponent<Animation>();
	}

	void Update()
	{
		// Space closes the popup only while the close button is active in the hierarchy and in its
		// Normal state, matching a real tap.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			GameObject closeBtGO = transform.FindChild("AnimatedObj/btClose").gameObject;
			if (closeBtGO != null)
			{
				UIButton closeBt = closeBtGO.GetComponent<UIButton>();
				if (closeBt.State == UIButton.StateType.Normal && closeBtGO.activeInHierarchy)
				{
					OnCloseClick(closeBt);
				}
			}
		}
	}
}
