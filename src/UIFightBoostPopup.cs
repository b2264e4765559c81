/*
 * Runs the pre-fight boost popup. On enable it reads prices from config and the player level,
 * fills up to three rows (Shield, Armor, Sword) and opens with an animation. Buying charges gold
 * or gems, marks the row equipped and tells the gameplay manager by message to activate that
 * booster; the equip button does the same without charging. The static currentCurrency, shared
 * with every row, starts as gold and turns to gems after the first equip, and the gem price moves
 * from the second cost to the third. Close plays the closing animation, then a coroutine pops the
 * popup and returns to the in-game page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFightBoostPopup : MonoBehaviour {

	public UIFightBoostElement[] boostsElements;

	//texts
	public UITextField tfTitle;

	#region platformDependencies
	public Sprite gemsIco;
	public Sprite goldIco;

	#endregion

	public enum CurrencyTypes{
		Gold = 0,
		Gems
	}

	public enum BoostTypes{
		Sword = 0,
		Shield,
		Armor
	}

	/// <summary>
	/// Static, so every popup and row shares it and it keeps its value between openings until
	/// OnEnable sets it again.
	/// </summary>
	[System.NonSerialized]
	public static CurrencyTypes currentCurrency = CurrencyTypes.Gold;

	/// <summary>
	/// These are defaults only; OnEnable overwrites the gold, second and third costs from config
	/// each time the popup opens.
	/// </summary>
	protected int boostCostInGold = 200; //default
	protected int boostCostInGems;
	protected int secondBoostCostInGem = 4; //default
	protected int thirdBoostCostInGem = 5; //default


	protected List<BoostTypes> currentBoostsList = new List<BoostTypes>();

	protected GameplaysManager gameplayManager;
	protected UIIngamePage ingamePage;

	/// <summary>
	/// Signal_s the on bt continue release.
	/// </summary>
	void Signal_OnBtContinueRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click");
		Close();		
	}

	/// <summary>
	/// Signal_s the on buy boost release.
	/// </summary>
	/// <param name="button">Button.</param>
	void Signal_OnBuyBoostRelease(UIButton button)
	{
		for(int i = 0; i < boostsElements.Length; i++)
		{
			if(button == boostsElements[i].btBuy)
			{
				// The cost is read before EquipBoost, which may switch the currency or raise the
				// gem price, so the charge matches the price shown when the button was pressed.
				int boostCost = GetBoostCostByType(boostsElements[i].Type);
				if(currentCurrency == CurrencyTypes.Gems)
				{
					if(GameData.Gems >= boostCost)
					{
						GameData.RemoveGems(boostCost,true);
						EquipBoost(boostsElements[i]);

						//Omniata Purchase tracking, BoostName_boost, gems, gemsAmount
						if(BeastQuest_OmniataManager.Instance != null)
						{
							BeastQuest_OmniataManager.Instance.TrackSoftPurchase(
								boostsElements[i].Type.ToString() + "_boost_gem",
								0,//storeID
								"gems",
								boostCost);
						}

					}
					else
					{
						// Not enough gems: FrontPopup is read right after PushPopup, so the pushed
						// store popup is expected to be on top when it is switched to gems.
						Manager<UIManager>.Get().PushPopup("StorePopup");
						Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
					}
				}
				else
				{
					if(GameData.Gold >= boostCost)
					{
						GameData.RemoveGold(boostCost);
						EquipBoost(boostsElements[i]);

						//Omniata Purchase tracking, BoostName_boost, coins, goldAmount
						if(BeastQuest_OmniataManager.Instance != null)
						{
							BeastQuest_OmniataManager.Instance.TrackSoftPurchase(
								boostsElements[i].Type.ToString() + "_boost_gold",
								0,//storeID
								"coins",
								boostCost);
						}

					}
					else
					{
						Manager<UIManager>.Get().PushPopup("StorePopup");
						Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
					}
				}
				break;
			}
		}
		// Runs even when nothing was bought, redrawing the unequipped rows with whatever currency
		// and gem price EquipBoost left.
		UpdateBoosts();
	}

	/// <summary>
	/// Signal_s the on equip boost release.
	/// </summary>
	/// <param name="button">Button.</param>
	void Signal_OnEquipBoostRelease(UIButton button)
	{
		for(int i = 0; i < boostsElements.Length; i++)
		{
			if(button == boostsElements[i].btEquip)
			{
				EquipBoost(boostsElements[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Gets the cost of the boost by type.
	/// </summary>
	/// <returns>The boost cost by type.</returns>
	/// <param name="t">T.</param>
	public int GetBoostCostByType(BoostTypes t)
	{
		int boostC = 0;
		// Every branch picks the same value, so the cost depends only on currentCurrency:
		// boostCostInGold in gold, boostCostInGems in gems.
		switch(t)
		{
		case BoostTypes.Sword:
		default:
			boostC = currentCurrency == CurrencyTypes.Gems ? boostCostInGems : boostCostInGold;
			break;
		case BoostTypes.Shield:
			boostC = currentCurrency == CurrencyTypes.Gems ? boostCostInGems : boostCostInGold;
			break;
		case BoostTypes.Armor:
			boostC = currentCurrency == CurrencyTypes.Gems ? boostCostInGems : boostCostInGold;
			break;
		}
		return boostC;
	}

	/// <summary>
	/// Gets the quantity of boosts enabled.
	/// </summary>
	/// <returns>The active boosts number.</returns>
	public int GetActiveBoostsNumber()
	{
		int count = 0;
		for(int i = 0; i < boostsElements.Length; i++)
		{
			if(boostsElements[i].gameObject.activeInHierarchy)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Busca la primera casilla libre para meter el nuevo powerUp... si no hay mas libres, descarta el nuevo powerUp
	/// </summary>
	/// <param name="t">T.</param>
	public void AddBoostToPopup(BoostTypes t)
	{
		int activeBoostsNum = GetActiveBoostsNumber();
		// At most three rows are filled; a fourth boost, or a type already shown, is dropped.
		if(activeBoostsNum == 3)
		{
			return;
		}
		for(int j = 0; j < boostsElements.Length; j++)
		{
			if(boostsElements[j].gameObject.activeInHierarchy && boostsElements[j].Type == t)
			{
				return;
			}
		}
		// activeBoostsNum doubles as the next free index, which works because OnEnable deactivates
		// every row before adding and this method activates them in order, keeping the active rows
		// at the front of the array.
		boostsElements[activeBoostsNum].gameObject.SetActive(true);
		int boostCostBase = currentCurrency == CurrencyTypes.Gems ? boostCostInGems : boostCostInGold;
		// The state is set before SetBoost because SetBoost only writes the cost once the buy
		// button is active.
		boostsElements[activeBoostsNum].SetState(UIFightBoostElement.BoostElementStates.Buy);
		boostsElements[activeBoostsNum].SetBoost(t, 0, boostCostBase);
		boostsElements[activeBoostsNum].SetCurrency();
	}

	/// <summary>
	/// Updates all the boosts cost and behaviour.
	/// </summary>
	public void UpdateBoosts()
	{
		for(int i = 0; i < boostsElements.Length; i++)
		{
			if(boostsElements[i].gameObject.activeInHierarchy)
			{
				if(boostsElements[i].State == UIFightBoostElement.BoostElementStates.Equipped)
				{
					continue;
				}
				int itemQuantity = 0;
				int boostCost = currentCurrency == CurrencyTypes.Gems ? boostCostInGems : boostCostInGold;
				bool wasEquipped = false;
				// A booster the gameplay manager already reports as active shows as Equipped, and
				// any other row goes back to Buy; this loop never sets Equip, and it passes a
				// quantity of 0.
				switch(boostsElements[i].Type)
				{
				case BoostTypes.Sword:
					wasEquipped = gameplayManager.SwordBoosterActive();
					break;
				case BoostTypes.Armor:
					wasEquipped = gameplayManager.ArmorBoosterActive();
					break;
				case BoostTypes.Shield:
					wasEquipped = gameplayManager.ShieldBoosterActive();
					break;
				}
				if(wasEquipped)
				{
					boostsElements[i].SetState(UIFightBoostElement.BoostElementStates.Equipped);
				}
				else
				{
					boostsElements[i].SetState(UIFightBoostElement.BoostElementStates.Buy);
				}

				boostsElements[i].SetBoost(boostsElements[i].Type, itemQuantity, boostCost);
				boostsElements[i].SetCurrency();
			}
		}
	}

	/// <summary>
	/// Equips the boost.
	/// </summary>
	/// <param name="boost">Boost.</param>
	void EquipBoost(UIFightBoostElement boost)
	{
		boost.SetState(UIFightBoostElement.BoostElementStates.Equipped);

		// Worked sequence: the first purchase is paid in gold at boostCostInGold and flips the
		// currency to gems, so the next row costs secondBoostCostInGem; buying that one sets
		// boostCostInGems to thirdBoostCostInGem, which then applies to any later purchase in this
		// opening.
		if(currentCurrency == CurrencyTypes.Gold)
		{
			currentCurrency = CurrencyTypes.Gems;
		}
		else
		{
			boostCostInGems = thirdBoostCostInGem;
		}

		switch(boost.Type)
		{
		case BoostTypes.Sword:
			// SendMessage calls the named method on every script attached to the gameplay
			// manager's GameObject.
			gameplayManager.SendMessage("OnActivateSwordBooster");
			break;
		case BoostTypes.Armor:
			gameplayManager.SendMessage("OnActivateArmorBooster");
			break;
		case BoostTypes.Shield:
			gameplayManager.SendMessage("OnActivateShieldBooster");
			break;
		}
		GameAudioManager.Instance.PlaySound("Interface/boost_equip");
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// The gold price tier follows the player level: below 6 reads First_Blessing_Cost1, 6 to 8
		// reads Cost2 (level 7, for example), and 9 or above reads Cost3.
		if (GameData.PlayerLevel < 6)
		{
			boostCostInGold =(int)BeastQuestDataLoader.Instance.GetConfigValue("First_Blessing_Cost1");
		}
		else if (GameData.PlayerLevel < 9)
		{
			boostCostInGold =(int)BeastQuestDataLoader.Instance.GetConfigValue("First_Blessing_Cost2");
		}
		else if (GameData.PlayerLevel >= 9)
		{
			boostCostInGold =(int)BeastQuestDataLoader.Instance.GetConfigValue("First_Blessing_Cost3");
		}

		secondBoostCostInGem =(int)BeastQuestDataLoader.Instance.GetConfigValue("Second_Blessing_Cost");
		thirdBoostCostInGem =(int)BeastQuestDataLoader.Instance.GetConfigValue("Third_Blessing_Cost");

		//disable ui if exists
		ingamePage = Manager<UIRoot>.Get().transform.FindChild("IngamePage").GetComponent<UIIngamePage>();

		// Each opening restarts gem pricing at the second cost, undoing any raise that EquipBoost
		// made earlier.
		boostCostInGems = secondBoostCostInGem;

		if(ingamePage != null)
		{
			ingamePage.SetVisibilityForBoosters(false);
		}
		for(int k = 0; k < boostsElements.Length; k++)
		{
			boostsElements[k].gameObject.SetActive(false);
		}
		//textfields localitzation
		tfTitle.text = LocalizationsManager.GetLocaleString("fight_boost_popup_title");

		// These rows are added before currentCurrency is chosen below, so their cost text may use
		// the previous currency until UpdateBoosts redraws them.
		AddBoostToPopup(BoostTypes.Shield);
		AddBoostToPopup(BoostTypes.Armor);
		AddBoostToPopup(BoostTypes.Sword);


		// If any booster is already active, the gold purchase counts as used and prices start in
		// gems.
		if(gameplayManager.ArmorBoosterActive() || gameplayManager.ShieldBoosterActive()
			|| gameplayManager.SwordBoosterActive())
		{
			currentCurrency = CurrencyTypes.Gems;
		}
		else
		{
			currentCurrency = CurrencyTypes.Gold;
		}

		UpdateBoosts();

		Open();
	}
	

	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		currentBoostsList.Clear();
		if(ingamePage != null)
		{
			ingamePage.SetVisibilityForBoosters(true);
		}
	}

	[HideInInspector]
	public bool IsClosing = false;

	GameObject m_pMenu;
	Animation m_pAnim;
	float m_fAnimTimer;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		//Find AnimObj and get the animator
		m_pMenu = transform.FindChild("AnimatedObj").gameObject;
		// The menu starts collapsed at zero scale until Open plays the opening clip, and the close
		// clip's playback position is moved to its end.
		m_pMenu.transform.localScale = UnityEngine.Vector3.zero;
		m_pAnim = m_pMenu.GetComponent<Animation>();
		m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
		m_pAnim["QuestMenuClose@"].time = m_pAnim.GetClip("QuestMenuClose@").length;

		gameplayManager = GameplaysManager.Instance;
	}
	
	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open()
	{
		//Ocultamos el botón de Fight! 
		WorldGame.Instance.HUD.RunButton.gameObject.SetActive(false);

		//Launch animation
		IsClosing = false;

		if(m_pMenu == null)
		{
			m_pMenu = transform.FindChild("AnimatedObj").gameObject;
			m_pMenu.transform.localScale = UnityEngine.Vector3.zero;
			m_pAnim = m_pMenu.GetComponent<Animation>();
		}
		m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
		m_pAnim.Rewind();
		m_pAnim.Play();
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
	{
		if(IsClosing)
		{
			return;
		}
		//Launch close animation
		IsClosing = true;
		
		m_pAnim.clip = m_pAnim.GetClip("QuestMenuClose@");
		m_pAnim.Rewind();
		m_pAnim.Play();
		
		//Wait until the animation is finished
		m_fAnimTimer = TimeManager.Instance.MasterSource.TotalTime;
		// The coroutine runs on WorldGame's instance, so its lifetime is tied to that object
		// rather than to this popup's GameObject.
		WorldGame.Instance.StartCoroutine(CloseDelayed());
	}
	

	IEnumerator CloseDelayed()
	{
		// If the clip is still within its length, the coroutine waits the whole clip length, not
		// just the part that remains.
		if(TimeManager.time - m_fAnimTimer < m_pAnim.clip.length)
			yield return new WaitForSeconds(m_pAnim.clip.length);
		
		if(m_pMenu != null)
		{
			m_pMenu.transform.localScale = UnityEngine.Vector3.zero;
		}
		// The gameplay manager gets OnBoosterSkip before the popup is popped and the in-game page
		// is shown; IsClosing is cleared last so that Close can run again.
		gameplayManager.gameObject.SendMessage("OnBoosterSkip");

		Manager<UIManager>.Get().PopPopup();
		UIManager.Instance.GoToPage("IngamePage");
		IsClosing = false;
	}
}
