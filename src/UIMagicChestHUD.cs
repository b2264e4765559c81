/*
 * Runs the paid magic chest screen. OnChestClick charges the open cost and asks the current chest
 * to open. ChestReward rolls a prize tier, spawns flying gem, potion and coin effects from the
 * chest position, then pushes the result to the reward page and saves. Two streak counters, the
 * consecutiveLosses field and GameData.AduroNoWins, push later rolls toward a prize. Update hides
 * the title, subtitle and close button while the static rewarding flag is set, while the chest's
 * Opening flag is set, or while a reward or level-up popup is open.
 */
using System;
using System.Collections;
using UnityEngine;
public class UIMagicChestHUD : MonoBehaviour
{
	public UIButton btClose;

	public GameObject subTitleObj;

	public UITextField tfTitle;

	public UITextField tfSubTitle;

	public UITextField tfSubTitleCost;

	public Animation AnimatedReward;

	public GameObject GoldRewPrefab;

	public Animation arrowAnim;

	public UIStatusBar TopStatusBar;

	public GameObject Title;

	protected UIRewardElement currentRewardElement;

	/// <summary>
	/// Reset to false each time the screen is enabled; Signal_OnCollectChestReward forwards a tap
	/// only while it is false.
	/// </summary>
	protected bool chestRewardCollected;

	/// <summary>
	/// Losses since the last tier win. A super or gold win sets it to -1, so the bronze pity check
	/// needs one extra loss; silver, bronze and forced prizes reset it to 0.
	/// </summary>
	private int consecutiveLosses;

	/// <summary>
	/// Static so Update can see that a reward sequence is running; it is true from the start of
	/// ChestReward until the reward popup has been opened.
	/// </summary>
	public static bool rewarding;

	/// <summary>
	/// Gold price of one opening; it is 70 only until OnEnable reloads it from the config value.
	/// </summary>
	private static int OPEN_COST = 70;

	private void ResetChestInterface()
	{
		this.subTitleObj.SetActive(true);
		this.btClose.gameObject.SetActive(true);
		this.AnimatedReward.gameObject.SetActive(false);
		this.chestRewardCollected = false;
	}

	/// <summary>
	/// Each chance value N is used as a 1-in-N roll: Range(0, N) has an exclusive maximum and hits
	/// 0 once in N tries, and N of 1 makes the roll certain. Tiers are tried in order super, gold,
	/// silver, bronze, and the first hit wins.
	/// </summary>
	public IEnumerator ChestReward(Vector3 chestPos)
	{
		UIMagicChestHUD.rewarding = true;
		int iCoins = 0;
		int iGems = 0;
		int iPots = 0;
		int iExp = 0;
		string strInfo = LocalizationsManager.GetLocaleString("congratulations");
		float superTierChance = BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_SuperTier_Chance");
		float goldTierChance = BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_GoldTier_Chance");
		float silverTierChance = BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_SilverTier_Chance");
		float bronzeTierChance = BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_BronzeTier_Chance");
		// Super and gold also need AduroNoWins above zero, so neither can come straight after a
		// super, gold, silver or forced prize, since all of these reset it.
		if (UnityEngine.Random.Range(0, (int)superTierChance) == 0 && GameData.AduroNoWins > 0)
		{
			// Four equally likely packs, ranging from 5 gems to 1200 coins before the coin
			// multiplier.
			int superPackId = UnityEngine.Random.Range(0, 4);
			strInfo = LocalizationsManager.GetLocaleString("incredible");
			switch (superPackId)
			{
			case 0:
				iCoins = 250;
				iGems = 3;
				break;
			case 1:
				iCoins = 250;
				iPots = 2;
				iGems = 1;
				break;
			case 2:
				iGems = 5;
				break;
			case 3:
				iCoins = 1200;
				break;
			}
			this.consecutiveLosses = -1;
			GameData.AduroNoWins = 0;
		}
		else if (UnityEngine.Random.Range(0, (int)goldTierChance) == 0 && GameData.AduroNoWins > 0)
		{
			int goldPackId = UnityEngine.Random.Range(0, 3);
			strInfo = LocalizationsManager.GetLocaleString("congratulations");
			switch (goldPackId)
			{
			case 0:
				iExp = 200;
				iGems = 1;
				break;
			case 1:
				iCoins = 150;
				iPots = 1;
				break;
			case 2:
				iGems = 2;
				break;
			}
			this.consecutiveLosses = -1;
			GameData.AduroNoWins = 0;
		}
		else if (UnityEngine.Random.Range(0, (int)silverTierChance) == 0)
		{
			int silverPackId = UnityEngine.Random.Range(0, 4);
			strInfo = LocalizationsManager.GetLocaleString("lucky");
			switch (silverPackId)
			{
			case 0:
				iGems = 1;
				break;
			case 1:
				iGems = 1;
				break;
			case 2:
				iPots = 1;
				break;
			case 3:
				iCoins = 250;
				break;
			}
			this.consecutiveLosses = 0;
			GameData.AduroNoWins = 0;
		}
		else if (UnityEngine.Random.Range(0, (int)bronzeTierChance) == 0 || (this.consecutiveLosses >= UnityEngine.Random.Range(2, 4)))
		{
			int bronzePackId = UnityEngine.Random.Range(0, 4);
			strInfo = LocalizationsManager.GetLocaleString("nice");
			switch (bronzePackId)
			{
			case 0:
				iExp = 45;
				break;
			case 1:
				iExp = 50;
				break;
			case 2:
				iExp = 65;
				break;
			case 3:
				iExp = 80;
				break;
			}
			this.consecutiveLosses = 0;
			GameData.AduroNoWins++;
		}
		else
		{
			string[] phrases = new string[]
			{
				LocalizationsManager.GetLocaleString("no_luck"),
				LocalizationsManager.GetLocaleString("try_again"),
				LocalizationsManager.GetLocaleString("next_time")
			};
			strInfo = phrases[UnityEngine.Random.Range(0, phrases.Length)];
			this.consecutiveLosses++;
			// A loss still grants 1 to 5 experience.
			iExp = UnityEngine.Random.Range(1, 6);
			GameData.AduroNoWins++;
		}
		float minLosses = BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_Guaranteed_Prize_Losses_Min");
		float maxLosses = BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_Guaranteed_Prize_Losses_Max");
		// Range's upper bound is exclusive, so the +1 makes maxLosses reachable. With min 3 and
		// max 5, the threshold is 3, 4 or 5 non-winning opens in a row.
		bool guaranteedPrize = GameData.AduroNoWins >= UnityEngine.Random.Range((int)minLosses, (int)maxLosses + 1);
		// The very first opening, or a triggered guarantee, discards the rolled reward, experience
		// included. The first opening gets one gem; a guarantee gives a gem three times in four
		// and a potion otherwise.
		if (GameData.AduroAttempts <= 0 || guaranteedPrize)
		{
			iGems = 0;
			iCoins = 0;
			iExp = 0;
			iPots = 0;
			if (guaranteedPrize)
			{
				int guaranteedIdx = UnityEngine.Random.Range(0, 4);
				switch (guaranteedIdx)
				{
				case 0:
					iGems = 1;
					break;
				case 1:
					iGems = 1;
					break;
				case 2:
					iGems = 1;
					break;
				case 3:
					iPots = 1;
					break;
				}
			}
			else
			{
				iGems = 1;
			}
			strInfo = LocalizationsManager.GetLocaleString("lucky");
			GameData.AduroNoWins = 0;
			this.consecutiveLosses = 0;
		}
		GameData.AduroAttempts++;
		Vector3 pos = new Vector3(0f, 0.5f, 0f);
		float totalWaited = 0f;
		// Effects spawn one per delay step, and the summed wait pads the sequence to at least 0.45
		// seconds. For example, 2 gems wait 0.056 s, then 0.394 s more.
		float delay = 0.028f;
		if (iGems > 0)
		{
			for (int i = 0; i < iGems; i++)
			{
				EffectsManager.Instance.AddGemCoin(chestPos + pos, UnityEngine.Random.Range(1, 3), 1.5f);
				totalWaited += delay;
				yield return new WaitForSeconds(delay);
			}
		}
		if (iPots > 0)
		{
			for (int i = 0; i < iPots; i++)
			{
				EffectsManager.Instance.AddPotionCoin(chestPos + pos, UnityEngine.Random.Range(1, 3), 1.5f);
				totalWaited += delay;
				yield return new WaitForSeconds(delay);
			}
		}
		if (iCoins > 0)
		{
			// The multiplier is applied before the effect count is chosen and before the amount is
			// tracked and shown, so all three see the boosted total.
			iCoins = GameData.ApplyCoinsMultiplier(iCoins);
			// The number of flying coins is fixed at 30, or 40 above 200 coins, rather than one
			// per coin.
			int coinsToShow = 30;
			if (iCoins > 200)
			{
				coinsToShow = 40;
			}
			delay = 0.027f;
			for (int i = 0; i < coinsToShow; i++)
			{
				EffectsManager.Instance.AddCoin(chestPos + pos, UnityEngine.Random.Range(1, 3), 1.5f);
				totalWaited += delay;
				yield return new WaitForSeconds(delay);
			}
		}
		if (totalWaited < 0.45f)
		{
			yield return new WaitForSeconds(0.45f - totalWaited);
		}
		// Tracking is skipped when no tracking manager instance exists.
		if (BeastQuest_OmniataManager.Instance != null)
		{
			BeastQuest_OmniataManager.Instance.TrackMagicChestOpened("aduro", iGems, iCoins, iPots, string.Empty);
		}
		// The final counts, with multiplied coins, are handed to the reward popup before it opens;
		// rewarding is cleared only afterwards, so the overlay never flashes back in between.
		WorldGame.Instance.RewardPopup.PushRewardDatas(Artifact.ArtifactTypes.None, iCoins, iGems, iPots, iExp, UIRewardPage.RewardTypes.MagicChest, strInfo, false);
		UIRoot.Instance.OpenPopup("RewardPage");
		UIMagicChestHUD.rewarding = false;
		// Both global and player data are saved because the attempt and streak counters have
		// changed.
		DataManager.SaveGlobalData();
		DataManager.SavePlayerData();
		yield break;
	}

	private void Signal_OnBtCloseRelease(UIButton pButton)
	{
		// Taps are ignored while the screen fader is visible.
		if (UIRoot.Instance.fader.fadeGo.activeSelf)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		WorldGame.Instance.CurrentMagicChest.DisableMagicChest();
	}

	private void Signal_OnCollectChestReward(UIButton button)
	{
		if (!this.chestRewardCollected)
		{
			WorldGame.Instance.HUD.TopStatusBar.RefreshData();
			this.currentRewardElement.OnTap();
		}
	}

	private void OnEnable()
	{
		UIMagicChestHUD.OPEN_COST = (int)BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_Open_Cost");
		this.ResetChestInterface();
		this.tfTitle.text = LocalizationsManager.GetLocaleString("magic_chest_title");
		this.tfSubTitle.text = LocalizationsManager.GetLocaleString("magic_chest_subtitle");
		this.tfSubTitleCost.text = UIMagicChestHUD.OPEN_COST.ToString();
	}

	private void Update()
	{
		bool hideOverlay = UIRoot.Instance.IsOpen("RewardPage") || UIRoot.Instance.IsOpen("LevelUpPopup") || AduroMagicChest.Opening || UIMagicChestHUD.rewarding;
		this.Title.SetActive(!hideOverlay);
		this.subTitleObj.SetActive(!hideOverlay);
		this.btClose.gameObject.SetActive(!hideOverlay);
	}

	private void OnChestClick(UIButton pButton)
	{
		// Taps are ignored while the chest reports that it is opening or the fader is visible.
		if (AduroMagicChest.Opening)
		{
			return;
		}
		if (UIRoot.Instance.fader.fadeGo.activeSelf)
		{
			return;
		}
		// Without enough gold, the coin store opens instead and nothing is charged.
		if (GameData.Gold < UIMagicChestHUD.OPEN_COST)
		{
			UIManager.Instance.PushPopup("StorePopup");
			UIManager.Instance.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/cash", false);
		// Gold is removed before the chest is told to open, and the spend is tracked using the
		// cost read at that moment.
		GameData.RemoveGold(UIMagicChestHUD.OPEN_COST);
		WorldGame.Instance.CurrentMagicChest.Open();
		if (BeastQuest_OmniataManager.Instance != null)
		{
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase("magicChest", 0, "coins", UIMagicChestHUD.OPEN_COST);
		}
	}

	private void OnBackButtonAction()
	{
		// Back input acts like the close button, but only while the button is shown and in its
		// normal state; Update hides it during rewards.
		UIButton closeButton = base.transform.FindChild("BottomRightAnchor/btClose").GetComponent<UIButton>();
		if (closeButton != null)
		{
			if (closeButton.gameObject.activeInHierarchy && closeButton.State == UIButton.StateType.Normal)
			{
				this.Signal_OnBtCloseRelease(closeButton);
			}
		}
	}
}
