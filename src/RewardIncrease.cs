/*
 * Stores the reward type given to Init and passes it to the reward popup's SkipRewardIncrease when
 * the skip button is pressed.
 */
using UnityEngine;

public class RewardIncrease : MonoBehaviour 
{
	[HideInInspector] public Item.ItemID RewardType;
	
	public void Init(Item.ItemID eRewardType)
	{
		RewardType = eRewardType;
	}
	
	private void OnBlockButton_SkipPrizes(UIButton pButton)
	{
		WorldGame.Instance.RewardPopup.SkipRewardIncrease(RewardType);
	}
}
