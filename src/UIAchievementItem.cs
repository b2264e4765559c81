/*
 * Drives one row of the achievements list for a single Achievement. Init must run first: it finds
 * the child objects by path, hooks up the collect button, switches the text to masked materials
 * and calls Refresh. Refresh redraws the whole row from the achievement's current step, and
 * OnEnable calls it again once an achievement is set. OnCollectClick grants the reward and marks
 * the step done. It sets the flag that makes its own Refresh bounce the visible cup, then updates
 * the parent menu and saves.
 */
using UnityEngine;


public class UIAchievementItem : MonoBehaviour 
{
	private GameObject CupGhost;
	private GameObject CupBronze;
	private GameObject CupSilver;
	private GameObject CupGold;
	private UITextField AchiTitleText;
	private UITextField AchiDescText;
	private UITextField AchiRewardText;
	private UIBar AchiBar;
	private UIBitmapTextField AchiStatusText;
	private UIBitmapTextField AchiStatusTextLittle;
	
	private GameObject FeedbackBG;
	private GameObject Particles;
	
	private GameObject CompleteIcon;
	private GameObject Stars;
	
	private UIButton CollectButton;
	private UITextField RewardAmountText;
	private UITextField RewardLabelText;
	
	/// <summary>
	/// Null until Init runs; OnEnable checks it so a row that has not been set up is not refreshed.
	/// </summary>
	private Achievement m_pAchievement = null;
	/// <summary>
	/// Only OnCollectClick sets this to true, so only the Refresh it calls shows particles and
	/// bounces a cup.
	/// </summary>
	private bool m_bPlayAnim = false;
	private float collectAnimTime = 0;
	
	
	/// <summary>
	/// Makes the one-step cleanup at the end of Refresh run only on the first Refresh.
	/// </summary>
	private bool m_bOptimized = false;
	
	
	public void Init(Achievement kAchi)
	{
		m_pAchievement = kAchi;
		// These child paths must match the row's hierarchy, because a missing child makes
		// FindChild return null and the .gameObject access then throws.
		CupGhost = gameObject.transform.FindChild("Cups/CupGhost").gameObject;
		CupBronze = gameObject.transform.FindChild("Cups/CupBronze").gameObject;
		CupSilver = gameObject.transform.FindChild("Cups/CupSilver").gameObject;
		CupGold = gameObject.transform.FindChild("Cups/CupGold").gameObject;
		AchiTitleText = gameObject.transform.FindChild ("AchiTitleText").gameObject.GetComponent<UITextField>();
		AchiDescText = gameObject.transform.FindChild ("AchiDescText").gameObject.GetComponent<UITextField>();
		// AchiRewardText and RewardLabelText are found by the same path, so both refer to the same
		// text field.
		AchiRewardText = gameObject.transform.FindChild ("RewardLabelText").gameObject.GetComponent<UITextField>();
		AchiBar = gameObject.transform.FindChild ("AchiBar").gameObject.GetComponent<UIBar>();
		AchiStatusText = gameObject.transform.FindChild ("AchiStatusText").gameObject.GetComponent<UIBitmapTextField>();
		AchiStatusTextLittle = gameObject.transform.FindChild ("AchiStatusTextLittle").gameObject.GetComponent<UIBitmapTextField>();
		CompleteIcon = gameObject.transform.FindChild ("CompleteIcon").gameObject;
		Stars = gameObject.transform.FindChild ("Stars").gameObject;
		FeedbackBG = gameObject.transform.FindChild ("FeedbackBG").gameObject;
		CollectButton = gameObject.transform.FindChild ("CollectButton").gameObject.GetComponent<UIButton>();
		RewardAmountText = CollectButton.transform.FindChild ("tfAmount").gameObject.GetComponent<UITextField>();
		RewardLabelText = gameObject.transform.FindChild ("RewardLabelText").gameObject.GetComponent<UITextField>();
		// The button target is given as a method name string, so OnCollectClick must keep this
		// exact name.
		CollectButton.onPressedEvent.AddTarget(this.gameObject, "OnCollectClick");
		
		// Exactly one reward icon is shown, the one matching the current step's reward type; for
		// any other type all three stay hidden.
		CollectButton.transform.FindChild ("icon_gold").gameObject.SetActive(m_pAchievement.GetCurrentStep().RewardType == Item.ItemID.Gold);
		CollectButton.transform.FindChild ("icon_gem").gameObject.SetActive(m_pAchievement.GetCurrentStep().RewardType == Item.ItemID.Gem);
		CollectButton.transform.FindChild ("icon_pot").gameObject.SetActive(m_pAchievement.GetCurrentStep().RewardType == Item.ItemID.Potion);
		
		Particles = gameObject.transform.FindChild ("Cups/particles").gameObject;
		
		// Materials
		Material maskedMAterial = UIRoot.Instance.MaskedMaterial;
		Material maskedFontMaterial = UIRoot.Instance.FontMaskedMaterial;
		
		if(maskedMAterial == null || maskedFontMaterial == null)
			Debug.DebugBreak();
		
		RewardLabelText.ChangeMaterial(maskedFontMaterial);
		RewardAmountText.ChangeMaterial(maskedFontMaterial);
		RewardAmountText.transform.GetChild(0).gameObject.GetComponent<UITextField>().ChangeMaterial(maskedFontMaterial);
		AchiTitleText.ChangeMaterial(maskedFontMaterial);
		AchiDescText.ChangeMaterial(maskedFontMaterial);
		AchiStatusText.material = maskedMAterial;
		AchiStatusTextLittle.material = maskedMAterial;
		
		Refresh();
	}
	
	public void Refresh()
	{
		AchievementData info = m_pAchievement.GetCurrentStep();
		
		Particles.SetActive(m_bPlayAnim);
		
		AchiTitleText.text = LocalizationsManager.GetLocaleString("achievement_name_" + info.ID);
		AchiDescText.text = info.GetLocalizedDescription();
		AchiRewardText.text = LocalizationsManager.GetLocaleString("reward");
		
		// Clamps the stored step count so the bar and the text never go past the total; for
		// example 7 of 5 becomes 5/5, and the clamped value is written back into the step data.
		info.CurrentStep = Mathf.Min(info.CurrentStep, info.TotalSteps);
		if(AchiBar != null)
			AchiBar.SetValue(info.CurrentStep, info.TotalSteps);
		if(AchiStatusText != null)
			AchiStatusText.text = info.CurrentStep+"/"+info.TotalSteps;
		if(AchiStatusTextLittle != null)
			AchiStatusTextLittle.text = info.CurrentStep+"/"+info.TotalSteps;
		
		// For example, 3 of 10 on an unfinished achievement shows the bar, while 1 of 1 hides it.
		if(AchiBar != null)
			AchiBar.gameObject.SetActive(info.TotalSteps > 1 && !m_pAchievement.IsCompleted());
		
		RewardAmountText.text = "" + info.RewardAmount;
		// CanCollect controls the button and the reward label together, so both appear only while
		// a reward is waiting.
		CollectButton.gameObject.SetActive(info.CanCollect);
		
		if(info.CanCollect)
		{
			CollectButton.transform.FindChild ("icon_gold").gameObject.SetActive(m_pAchievement.GetCurrentStep().RewardType == Item.ItemID.Gold);
			CollectButton.transform.FindChild ("icon_gem").gameObject.SetActive(m_pAchievement.GetCurrentStep().RewardType == Item.ItemID.Gem);
			CollectButton.transform.FindChild ("icon_pot").gameObject.SetActive(m_pAchievement.GetCurrentStep().RewardType == Item.ItemID.Potion);
		}
		
		RewardLabelText.gameObject.SetActive(info.CanCollect);
		CompleteIcon.SetActive(m_pAchievement.IsCompleted());
		
		if(AchiStatusText != null)
			AchiStatusText.gameObject.SetActive(!CompleteIcon.activeSelf && info.TotalSteps > 1);
		
		if(AchiStatusTextLittle != null)
			AchiStatusTextLittle.gameObject.SetActive(!CompleteIcon.activeSelf && info.TotalSteps > 1);
		
		// stars and step cups only displayed if the achievement has more than one step
		if(Stars != null)
			Stars.SetActive((m_pAchievement.Steps.Count > 1));
		
		if(Stars != null && Stars.activeSelf)
		{
			// The step's position in Steps picks the display: index 0 shows the ghost cup, 1 shows
			// bronze with Star1, and 2 shows silver with Star1 and Star2. Once completed, the gold
			// cup replaces the others and Star3 is added.
			int index = m_pAchievement.Steps.IndexOf(info);
			Stars.transform.FindChild("Star1").gameObject.SetActive((index > 0));
			Stars.transform.FindChild("Star2").gameObject.SetActive((index > 1));
			Stars.transform.FindChild("Star3").gameObject.SetActive(CompleteIcon.activeSelf);
			CupGhost.SetActive((index == 0 && !CompleteIcon.activeSelf));
			CupBronze.SetActive((index == 1 && !CompleteIcon.activeSelf));
			CupSilver.SetActive((index == 2 && !CompleteIcon.activeSelf));
			CupGold.SetActive(CompleteIcon.activeSelf);
		}
		else
		{
			// Single-step rows only switch between the ghost cup and the gold cup. The null checks
			// cover cups destroyed by the one-step cleanup.
			if(CupBronze != null)
				CupBronze.SetActive(false);
			if(CupSilver != null)
				CupSilver.SetActive(false);
			
			CupGhost.SetActive(!CompleteIcon.activeSelf);
			CupGold.SetActive(CompleteIcon.activeSelf);
		}
		
		collectAnimTime = 0.32f;
		
		// A cup bounces only if it is visible after the state change, and only in the Refresh
		// right after a collect.
		if(CupBronze != null && CupBronze.activeSelf && m_bPlayAnim) 
		{
			CupBronze.GetComponent<Animation>().Play("CupBounce@");
		}
		
		if(CupSilver != null && CupSilver.activeSelf && m_bPlayAnim) 
		{
			CupSilver.GetComponent<Animation>().Play("CupBounce@");
		}
		
		if(CupGold.activeSelf && m_bPlayAnim) 
		{
			CupGold.GetComponent<Animation>().Play("CupBounce@");
		}
		
		// Cleared here so that later refreshes, such as the one from OnEnable, do not replay the
		// animation.
		m_bPlayAnim = false;
		
		string tfValue = info.CurrentStep+"/"+info.TotalSteps;
		
		// Long progress text such as 1000/5000 (9 characters) leaves only the little field filled,
		// while shorter text such as 3/10 leaves only the normal field.
		if(tfValue.Length >= 8)
		{
			if(AchiStatusText != null)
				AchiStatusText.text = "";
		}
		else if(AchiStatusTextLittle != null)
			AchiStatusTextLittle.text = "";
		
		if(!m_bOptimized)
		{
			// if the player has only one step, the parts that were meaningfull for all other steps become useless
			// to reduce the memory footprint of this class, we destroy them
			// Anyway, they won't be displayed, so they are of no use !
			if(info.TotalSteps == 1 && m_pAchievement.Steps.Count == 1)
			{
				Destroy(AchiStatusText.gameObject);
				Destroy(AchiStatusTextLittle.gameObject);
				Destroy(CupBronze.gameObject);
				Destroy(CupSilver.gameObject);
				Destroy(Stars.gameObject);
				Destroy(AchiBar.gameObject);
			}
			
			m_bOptimized = true;
		}
	}
	
	private void OnEnable()
	{
		// Reset so that re-enabling the row only redraws it, without playing the collect effect.
		m_bPlayAnim = false;
		
		if(m_pAchievement != null)
			Refresh();
	}
	
	private void OnCollectClick(UIButton pButton)
	{
		AchievementData info = m_pAchievement.GetCurrentStep();
		if(info.RewardType == Item.ItemID.Gold)
		{
			GameData.AddGold(info.RewardAmount, false, false);
		}
		else if(info.RewardType == Item.ItemID.Gem)
		{
			GameData.AddGems(info.RewardAmount, false);
		}
		else if(info.RewardType == Item.ItemID.Potion)
		{
			GameData.AddPotions(info.RewardAmount);
		}
		
		// The flags change before Refresh so that the button, label and complete icon update in
		// this same call.
		info.CanCollect = false;
		info.IsCompleted = true;
		
		CollectButton.gameObject.SetActive(false);
		
		m_bPlayAnim = true;
		// The front popup must carry a UIAchievementsMenu. It receives the collectAnimTime set by
		// the last Refresh, which is always 0.32 seconds.
		Manager<UIManager>.Get().FrontPopup.GetComponent<UIAchievementsMenu>().StartCollectAnimation(collectAnimTime);
		Refresh();

		Manager<UIManager>.Get().FrontPopup.GetComponent<UIAchievementsMenu>().UpdateUI(false);
		
		GameAudioManager.Instance.PlaySound("Interface/reward_achievement", false);
		
		
		// Save
		info.Save();
		
		
	}
	
	public Achievement GetAchievement()
	{
		return m_pAchievement;
	}
	
}
