/*
 * Shows the combat combo counter and combo prizes. Hit updates the hit count and restarts its
 * animations, and MaxCombo swaps the count for the max-hit label. PrizeWon lays out the bonus
 * panel for a prize type. ResetCombos runs on enable and when combos expire; it clears the texts
 * and hides both panels.
 */
using UnityEngine;

public class UICombos : MonoBehaviour 
{

	public enum ComboPrizeTypes
	{
		Gem,
		Shield,
		CriticalHit,
		Heal,
		Gold,
		Potion,
		Xp
	};

	public GameObject HitObj;

	public GameObject BonusObj;

	public Animation numHitAnim;
	public Animation lightHitAnim;
	public Animation bonusEnterAnim;

	public UIBitmapTextField btfHitNum;
	public UITextField tfHitLabel;
	public UITextField tfMaxComboLabel;
	public UITextField tfBonusLabel;
	
	public UITextField tfGreenText;
	public UITextField tfBrownText;

	public UIBitmapTextField tfBonusNum;
	public SpriteRenderer BonusIcon;
	public Animation BonusAnim;

	public Sprite[] icons;

	protected Color green = new Color( 0.2941f, 1.0f, 0.0353f);
	protected Color brown = new Color( 0.2863f, 0.047f, 0f);

	void OnEnable()
	{
		ResetCombos();
	}

	/// <summary>
	/// Restores the count and hit label that MaxCombo hides, so the next Hit shows a number again.
	/// </summary>
	public void ResetCombos()
	{
		tfBonusNum.text = string.Empty;
		tfBonusLabel.text = string.Empty;
		tfGreenText.text = string.Empty;

		btfHitNum.gameObject.SetActive(true);
		tfHitLabel.gameObject.SetActive(true);

		btfHitNum.text = "0";
		tfHitLabel.text = LocalizationsManager.GetLocaleString("hit");
		tfMaxComboLabel.text = LocalizationsManager.GetLocaleString("max_hit");
		tfMaxComboLabel.gameObject.SetActive(false);

		HitObj.SetActive(false);
		BonusObj.SetActive(false);
	}

	public void Hit( int num )
	{
		if(HitObj.activeSelf == false)
		{
			HitObj.SetActive(true);
		}

		btfHitNum.text = num.ToString();
		tfHitLabel.text = LocalizationsManager.GetLocaleString("hit");
		
		// Each clip is rewound and sampled before playing, so repeated hits restart it instead of
		// letting it continue.
		lightHitAnim["LightHit"].time = 0;
		lightHitAnim.Sample();
		lightHitAnim.Play("LightHit");
		
		numHitAnim["hit_num_anim"].time = 0;
		numHitAnim.Sample();
		numHitAnim.Play("hit_num_anim");
	}

	public void MaxCombo()
	{
		// Hit(0) replays the hit animations and shows the panel before the number and label are
		// swapped out.
		Hit(0);

		btfHitNum.gameObject.SetActive(false);
		tfHitLabel.gameObject.SetActive(false);
		tfMaxComboLabel.gameObject.SetActive(true);
	}

	public void PrizeWon(ComboPrizeTypes t, int num)
	{
		BonusObj.SetActive(true);
		
		BonusAnim["combo_bonus_anim"].time = 0;
		BonusAnim.Sample();
		BonusAnim.Play("combo_bonus_anim");

		// Critical hits show only the critical_hit label, Heal adds the green hp text, Xp adds the
		// brown xp text, and every type except CriticalHit shows +num. For example, PrizeWon(Gold,
		// 50) shows +50 with the coin icon.
		tfBonusLabel.gameObject.SetActive(t == ComboPrizeTypes.CriticalHit);

		tfGreenText.text = (t == ComboPrizeTypes.Heal) ? LocalizationsManager.GetLocaleString("hp_short") : string.Empty;
		tfGreenText.gameObject.SetActive(t == ComboPrizeTypes.Heal);

		tfBrownText.text = (t == ComboPrizeTypes.Xp) ? LocalizationsManager.GetLocaleString("xp_short") : string.Empty;
		tfBrownText.gameObject.SetActive(t == ComboPrizeTypes.Xp);

		tfBonusNum.gameObject.SetActive(t != ComboPrizeTypes.CriticalHit);
		tfBonusNum.text = (t != ComboPrizeTypes.CriticalHit) ? "+" + num.ToString() : string.Empty;
		tfBonusLabel.text = (t == ComboPrizeTypes.CriticalHit) ? LocalizationsManager.GetLocaleString("critical_hit") : string.Empty;

		// CriticalHit, Heal and Xp have no icon, so their sprite is cleared.
		switch( t )
		{
			case ComboPrizeTypes.Gem:
				BonusIcon.sprite = GetIconSprite("icon_gem");
			break;

			case ComboPrizeTypes.CriticalHit:
				BonusIcon.sprite = null;
			break;
			
			case ComboPrizeTypes.Gold:
				BonusIcon.sprite = GetIconSprite("icon_coins");
			break;
			
			case ComboPrizeTypes.Heal:
				BonusIcon.sprite = null;
			break;
			
			case ComboPrizeTypes.Potion:
				BonusIcon.sprite = GetIconSprite("icon_potion");
			break;
			
			case ComboPrizeTypes.Shield:
				BonusIcon.sprite = GetIconSprite("icon_shield_small");
			break;
			
			case ComboPrizeTypes.Xp:
				BonusIcon.sprite = null;
			break;
		};
	}

	public void CombosExpired()
	{
		ResetCombos();
	}

	/// <summary>
	/// Linear search by exact sprite name; it returns null when no sprite matches, which leaves the
	/// icon empty.
	/// </summary>
	Sprite GetIconSprite(string name)
	{
		foreach(var sprite in icons)
		{
			if(sprite.name == name)
			{
				return sprite;
			}
		}
		
		return null;
	}

}
