/*
 * A keypad menu that takes a typed code and, when the code matches the artifact held in
 * UIArtifactItem.LastCodeArtifact, levels that artifact up. Start builds m_kCodes with one entry
 * per non-None SecretCodeTypes value. Number buttons build up m_strCurrentCode. Confirm resolves
 * the typed code with CheckCode, then compares type names with the artifact's type. Every confirm
 * that reaches the artifact check returns to WorldHUD and then opens EquipmentPopup on success or
 * NoticePopup on failure. The static FromStoneHand picks the follow-up and is cleared afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UISecretCodesMenu : MonoBehaviour {

    /// <summary>
    /// None (0) means "no match". The other names must equal Artifact.ArtifactTypes names, because
    /// confirm compares the two with ToString.
    /// </summary>
    public enum SecretCodeTypes
    {
        None = 0,
        EmblemOfTheOak,
        EmblemOfTheCastle,
        AmuletOfIron,
        AmuletOfTheExplorer,
        RuneOfTheFencer,
    }

    public UITextField TitleText;
    public UITextField UnlockLabel;
    public UITextField CodeText;
    public UITextField ButtonText;

    /// <summary>
    /// The typed digits. They are cleared on enable, on clear, after confirm, and when the entry
    /// grows past 10 characters.
    /// </summary>
    private string m_strCurrentCode = string.Empty;

    private List<SecretCode> m_kCodes = new List<SecretCode>();

    /// <summary>
    /// Pairs a code type with the string the player must type for it.
    /// </summary>
    private class SecretCode
    {
        public SecretCodeTypes CodeType;
        public string CodeID;
        
        public SecretCode(SecretCodeTypes eType, string strCode)
        {
            CodeType = eType;
            CodeID = strCode;
        }
    }

	/// <summary>
	/// On success this leads back into the equipment menu, scrolled to the artifact. On failure it
	/// leaves the notice popup with no reshow callback.
	/// </summary>
	public static bool FromStoneHand = false;

    void Start()
    {
        UnlockLabel.text = LocalizationsManager.GetLocaleString("secret_code_unlock");
        CodeText.text = string.Empty;
        m_strCurrentCode = string.Empty;

        ButtonText.text = LocalizationsManager.GetLocaleString("confirm");

        // Enum.GetValues returns the values sorted by value, so index 0 is None and the loop
        // starts at 1.
        SecretCodeTypes[] codes = Enum.GetValues(typeof(SecretCodeTypes)) as SecretCodeTypes[];
		// start 1 to avoid the default value.
        for(int i = 1; i < codes.Length; i++)
        {
           AddCode(codes[i]);
        }
    }

    void Update()
    {
        // Camera input is forced off every frame while this menu is active. OnConfirmClick turns
        // it back on after leaving for WorldHUD.
        WorldGame.Instance.Cam.InputEnabled = false;
    }

    private void AddCode(SecretCodeTypes eType)
    {
        if (eType == SecretCodeTypes.None)
            return;

        // The lookup key is the type name plus "_secret_code", for example
        // "AmuletOfIron_secret_code".
        string strCode = BeastQuestDataLoader.Instance.SecretCodes[eType.ToString() + "_secret_code"];

        m_kCodes.Add(new SecretCode(eType, strCode));
    }

    protected void OnEnable()
    {
        CodeText.text = string.Empty;
        m_strCurrentCode = string.Empty;
        // reset position of menu, this is needed when a previous menu
        // is reopened from the new location.
        transform.FindChild("Menu").position = new Vector3(0.06f, 6.92f, 0f);
        
        StartCoroutine(DelayedSound());
		 
		// With no artifact set, the title keeps its previous text.
		if(UIArtifactItem.LastCodeArtifact == null)
		{
			Debug.LogWarning("No artifact was set ! check your code!");
			return;
		}
		
        TitleText.text = UIArtifactItem.LastCodeArtifact.ArtifactName;
    }

    private IEnumerator DelayedSound()
    {
        yield return new WaitForSeconds(0.4f);
        GameAudioManager.Instance.PlaySound("Interface/open_quest_popup", false);
    }
    
    private void UpdateCodeText()
    {
        // Typing an 11th character wipes the whole entry instead of dropping the extra digit.
        if(m_strCurrentCode.Length > 10)
        {
            m_strCurrentCode = string.Empty;
        }

        CodeText.text = m_strCurrentCode;
    }

    void OnNumberButtonClick(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click", 0.5f);
        // The text before the first '_' in the button name is the input. A button named "7_x"
        // appends "7", and "del" removes the last character.
        string strNumber = pButton.name.Split('_')[0];
        if (strNumber == "del")
        {
            if (m_strCurrentCode.Length > 0)
                m_strCurrentCode = m_strCurrentCode.Remove(m_strCurrentCode.Length - 1);
        }
        else
        {
            m_strCurrentCode += strNumber;
        }

        UpdateCodeText();
    }

    void OnClearClick(UIButton pButton)
    {
        CodeText.text = string.Empty;
        m_strCurrentCode = string.Empty;
    }

    void OnConfirmClick(UIButton pButton)
    {
        if(UIArtifactItem.LastCodeArtifact == null)
		{
			GameAudioManager.Instance.PlaySound("Interface/click", false);
			Debug.LogWarning("No artifact was set ! check your code!");
			return;
		}
		
        SecretCodeTypes eType = CheckCode(m_strCurrentCode);

        bool bSuccess = false;
        bool bFail = false;

        // A valid code that belongs to a different artifact still counts as a failure.
        if (eType != SecretCodeTypes.None && 
            eType.ToString() == UIArtifactItem.LastCodeArtifact.Data.ArtifactType.ToString())
        {
            ArtifactsManager.Instance.LevelUpArtifact(UIArtifactItem.LastCodeArtifact.Data.ArtifactType);
            
            WorldGame.Instance.EquipmentMenu.RefreshCategory(UIArtifactItem.LastCodeArtifact.ArtifactCategory);
            
			// special case activate the sphere gameobject if we enter this...
			if(UIArtifactItem.LastCodeArtifact.Data.ArtifactType == Artifact.ArtifactTypes.EmblemOfTheCastle)
				GameObject.Find("StoneHand").SendMessage("OnDisableSphere",SendMessageOptions.DontRequireReceiver);
            
            GameAudioManager.Instance.PlaySound("achievement_popup", false);

            bSuccess = true;
        }
        else
        {
            GameAudioManager.Instance.PlaySound("Interface/click", false);
            bFail = true;
        }

        CodeText.text = string.Empty;
        m_strCurrentCode = string.Empty;
        
        // The typed code is reset and the page changed before any feedback popup opens, in both
        // outcomes.
        UIManager.Instance.GoToPage("WorldHUD");
        WorldGame.Instance.Cam.InputEnabled = true;
        
		// show feedback.
        if (bFail)
        {
            // OpenPopup can only queue the popup when another one is active, but it still returns
            // the GameObject, so Setup runs either way.
            UINoticePopup pPopup = UIRoot.Instance.OpenPopup("NoticePopup").GetComponent<UINoticePopup>();
			
			if(FromStoneHand)
			{
				pPopup.Setup(LocalizationsManager.GetLocaleString("wrong_code_info1"), 
                         LocalizationsManager.GetLocaleString("wrong_code_info2"), 
                         null);
			}
			else
			{
				pPopup.Setup(LocalizationsManager.GetLocaleString("wrong_code_info1"), 
                         LocalizationsManager.GetLocaleString("wrong_code_info2"), 
                         ReshowMenu);
			}
			
        }
		
		if (bSuccess) 
		{
			// if we come from stone hand we got to burst open and come back.
			if(FromStoneHand)
			{
				UIRoot.Instance.OpenPopup("EquipmentPopup");
				// The coroutine runs on GameManager so it keeps going after this menu's object is
				// deactivated by the page change.
				GameManager.Instance.StartCoroutine(ShowArtifactMenuTask());
			}
			else
			{
				UIRoot.Instance.OpenPopup("EquipmentPopup");
            	GameManager.Instance.StartCoroutine(ShowRevealEffect());
			}
		}
		
		// The flag is cleared after every confirm that reaches the artifact check.
		FromStoneHand = false;
    }
	
	// returns the menu back to the player with the artifact selected and showing the artifact effect
	private IEnumerator ShowArtifactMenuTask()
	{
		yield return new WaitForSeconds(0.5f);
		WorldGame.Instance.EquipmentMenu.ShowMenu(UIArtifactItem.LastCodeArtifact.ArtifactCategory);
		WorldGame.Instance.EquipmentMenu.ScrollToArtifactItem(UIArtifactItem.LastCodeArtifact);
		
		// The reveal effect comes 1.2 s after the coroutine starts: 0.5 s before opening and
		// scrolling, then 0.7 s more.
		yield return new WaitForSeconds(0.7f); // reposition in menu.
		WorldGame.Instance.EquipmentMenu.ShowArtifactRevealEffect(UIArtifactItem.LastCodeArtifactItem.ArtifactIcons.position);
	}
	
	/// <summary>
	/// Static so it can be passed as the notice popup's callback, which reopens the equipment
	/// popup.
	/// </summary>
	private static void ReshowMenu()
	{
		UIRoot.Instance.OpenPopup("EquipmentPopup");
	}

    private IEnumerator ShowRevealEffect()
    {
        yield return new WaitForSeconds(0.5f);
		
        WorldGame.Instance.EquipmentMenu.ShowArtifactRevealEffect(UIArtifactItem.LastPosReveal);
    }
    /// <summary>
    /// A linear search that returns the first entry whose string equals the input, or None when
    /// nothing matches.
    /// </summary>
    private SecretCodeTypes CheckCode(string strCode)
    {
        for(int i = 0; i < m_kCodes.Count; i++)
        {
            if(m_kCodes[i].CodeID == strCode)
            {
                return m_kCodes[i].CodeType;
            }
        }
        return SecretCodeTypes.None;
    }
}
