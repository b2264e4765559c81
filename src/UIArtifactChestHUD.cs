/*
 * Runs the artifact chest HUD: it shows the gem cost to open, charges gems or sends the player to
 * the gem store, and hides its menu during a reward. ChestReward, run as a coroutine with the
 * chest position, chooses between an artifact drop and a consolation of potions and coins. It
 * spawns staggered pickup effects, then shows the artifact or the reward page and saves data. The
 * static rewarding flag, set in OnOpen and cleared at the end of ChestReward, drives the menu's
 * visibility in Update.
 */
using UnityEngine;
using System.Collections;

public class UIArtifactChestHUD : MonoBehaviour
{
    public UITextField TitleLabelText;
    public UITextField CostLabelText;
    public UITextField CostAmountText;
	public GameObject Menu;

	public UIStatusBar TopStatusBar;

	public static bool rewarding = false;

    void OnEnable()
    {
        if (ArtifactsManager.Instance == null)
        {
            return;
        }

		// The cost that is shown and charged is read from config on each enable; 5 applies only
		// until the first enable that finds a manager.
		OPEN_COST = (int)BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Open_Cost");

        TitleLabelText.text = LocalizationsManager.GetLocaleString("ancient_chest_title");
        CostLabelText.text = LocalizationsManager.GetLocaleString("magic_chest_subtitle");
        CostAmountText.text = OPEN_COST.ToString();
    }

	private static int OPEN_COST = 5;

    void OnOpen(UIButton pButton)
    {
        // Taps are ignored while the chest is already opening or a fade is showing.
        if (ArtifactsChest.Opening)
		{
			return;
		}
		else if (UIRoot.Instance.fader.fadeGo.activeSelf)
		{
			return;
		}
		// Without enough gems nothing is charged, and the store opens on its gems page instead.
		if (GameData.Gems < OPEN_COST)
		{
			UIManager.Instance.PushPopup("StorePopup");
			UIManager.Instance.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);																																		 
		}
		else
		{
			rewarding = true;
			GameAudioManager.Instance.PlaySound("Interface/cash");
			GameData.RemoveGems(OPEN_COST, true);
			WorldGame.Instance.CurrentArtifactsChest.Open();

			// Omniata analytics event
			if (BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackSoftPurchase("artifactChest" , 0 ,"gems" , OPEN_COST);
			}

		}        
		
    }
	
	void OnExit(UIButton pButton)
	{
		if (UIRoot.Instance.fader.fadeGo.activeSelf)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click");
		WorldGame.Instance.CurrentArtifactsChest.DisableArtifactsChest();
	}

	private void Update()
	{
		// The menu stays hidden while the reward popup is open or a reward is in progress, and it
		// reappears on the first frame after both end.
		if (WorldGame.Instance.RewardPopup.gameObject.activeSelf || rewarding)
		{
			if (Menu.activeSelf)
			{
				Menu.SetActive(false);
			}
		}
		else if (!Menu.activeSelf)
		{
			Menu.SetActive(true);
		}
	}
	public IEnumerator ChestReward(Vector3 chestPos)
	{
        int iCoins = 0;
        int iGems = 0;
        int iPots = 0;
        int iExp = 0;
        string strInfo = LocalizationsManager.GetLocaleString("no_luck");
		Artifact.ArtifactTypes artifactType = Artifact.ArtifactTypes.None;
		float artifactPercent = ArtifactsManager.Instance.GetArtifactsPercent();		

		float guaranteedPercent = BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Guaranteed_Perc");
		float multiplier = BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Chance_multiplier");

		bool canWinArtifact = false;

		// At or below the guaranteed percent a drop is always attempted, and at 100% collection
		// never. Otherwise, with a guaranteed value of 20, a multiplier of 1.5 and 50% collected,
		// neededChance is (50 - 20) * 1.5 = 45, so a roll above 45 out of 100 wins, about 55%.
		if (artifactPercent <= guaranteedPercent)
		{
			canWinArtifact = true;
		}
		else if (artifactPercent >= 100.0f)
		{
			canWinArtifact = false;
		}
		else
		{
			float chance = Random.Range(0.0f, 100.0f);

			float neededChance = (artifactPercent - guaranteedPercent) * multiplier;
			Debug.Log("CHANCE: " + chance + "needs: " + neededChance);
			canWinArtifact = chance > neededChance;
		}

		Vector3 offset = new Vector3(0, 0.3f, 0);

		if (canWinArtifact)
		{
			artifactType = ArtifactsManager.Instance.DropArtifactTapping();
			if (artifactType != Artifact.ArtifactTypes.None)
			{
				EffectsManager.Instance.AddItemCoinCommon(chestPos + offset , 1);

				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreUp, 0.012f, 0.11f);
			}
		}
		else
		{
			int iPotsMin = (int)BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Consolation_Potions_Min");
			int iPotsMax = (int)BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Consolation_Potions_Max");
			// The max gets +1 because integer Random.Range excludes its upper bound; min 2 and max
			// 4 give 2, 3 or 4.
			iPots = Random.Range(iPotsMin, iPotsMax + 1);

			int iCoinsMin = (int)BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Consolation_Coins_Min");
			int iCoinsMax = (int)BeastQuestDataLoader.Instance.GetConfigValue("Artifacts_Chest_Consolation_Coins_Max");
			iCoins = Random.Range(iCoinsMin, iCoinsMax + 1);

			offset = new Vector3(0, 0.5f, 0);
		}

		float totalWaited = 0.0f;
		float delay = 0.028f;

		if (iGems > 0)
		{
			for (int i = 0; i < iGems; i++)
			{
				EffectsManager.Instance.AddGemCoin(chestPos + offset , Random.Range(1, 3), 1.5f);
				totalWaited += delay;
				yield return new WaitForSeconds(delay);
			}
		}

		if (iPots > 0)
		{
			for (int i = 0; i < iPots; i++)
			{
				EffectsManager.Instance.AddPotionCoin(chestPos + offset , Random.Range(1, 3) , 1.5f);
				totalWaited += delay;
				yield return new WaitForSeconds(delay);
			}
		}

		if (iCoins > 0)
		{
            iCoins = GameData.ApplyCoinsMultiplier(iCoins);
			
			// The number of coin effects is 30, or 40 when the multiplied amount is above 200,
			// regardless of the actual amount.
			int coinsToShow = 30;
			
			if (iCoins > 200)
			{
				coinsToShow = 40;
			}
			
			delay = 0.027f;
			
			for (int i = 0; i < coinsToShow; i++)
			{
				EffectsManager.Instance.AddCoin(chestPos + offset , Random.Range(1, 3) , 1.5f);
				totalWaited += delay;
				yield return new WaitForSeconds(delay);
			}
		}

		float waitTime = 0.45f;
		if (artifactType != Artifact.ArtifactTypes.None)
		{
			waitTime = 1.15f;
		}
		// For example, 3 potions take 3 * 0.028 = 0.084 s, so a further 0.366 s is waited to reach
		// 0.45 s; with an artifact the target is 1.15 s.
		if (totalWaited < waitTime)
		{
			yield return new WaitForSeconds(waitTime - totalWaited);
		}

        
		 if (artifactType != Artifact.ArtifactTypes.None)
		{
			WorldGame.Instance.GenericHUD.CollectedArtifact(artifactType);
		}

		// Send magicChest event to Omniata
		if (BeastQuest_OmniataManager.Instance != null)
		{
			BeastQuest_OmniataManager.Instance.TrackMagicChestOpened("artifact" , iGems , iCoins , iPots,artifactType.ToString());
		}
		
		// Only the no-artifact case opens the reward page here; an artifact is shown through
		// CollectedArtifact above.
		if (artifactType == Artifact.ArtifactTypes.None)
		{
            WorldGame.Instance.RewardPopup.PushRewardDatas(Artifact.ArtifactTypes.None, iCoins, iGems, iPots, iExp, UIRewardPage.RewardTypes.MagicChest, strInfo);
			UIRoot.Instance.OpenPopup("RewardPage");
		}
		
		DataManager.SaveGlobalData();
		DataManager.SavePlayerData();
		
		rewarding = false;
	}

	private void OnBackButtonAction()
	{
		UIButton btClose = transform.FindChild("Menu/BottomRightAnchor/btClose").GetComponent<UIButton>();
		if (btClose != null && btClose.gameObject.activeInHierarchy && btClose.State == UIButton.StateType.Normal)
		{
			this.OnExit(btClose);
		}
	}
}
