/*
 * Runs the inventory popup. It has an equipment tab, where armor, sword and shield are upgraded
 * with gold and the shield is repaired, and amulet, rune and emblem tabs that list artifacts in
 * scrollers. ShowMenu is the one switch between tabs: it toggles the tab buttons and panels, then
 * hands off to SetupMenu. SetupMenu builds each artifact list the first time its tab opens and
 * only refreshes it after that. UpdatePopup recomputes the upgrade and repair costs and caches
 * them in fields, and the upgrade handlers spend those cached costs before calling UpdatePopup
 * again. The static NextMenu remembers the last tab so OnEnable reopens on it, and while the popup
 * is enabled it hides the HUD buttons and keeps camera input off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEquipmentPopup:MonoBehaviour
{
	/// <summary>
	/// Tabs of the popup; None shows no panel and shows every tab button in its disabled form.
	/// </summary>
	public enum SubMenus
	{
		None,
		Equipment,
		Amulets,
		Runes,
		Emblems
	}
	
	public UITextField tfEquipmentPopupTitle;
	public GameObject TabButtonsArtifacts;
	public GameObject TabButtonsArtifactsGhost;
	
	public GameObject EquipTabButton;
	public GameObject EquipTabButtonDisabled;
	public GameObject AmuletsTabButton;
	public GameObject AmuletsTabButtonDisabled;
	public GameObject RunesTabButton;
	public GameObject RunesTabButtonDisabled;
	public GameObject EmblemsTabButton;
	public GameObject EmblemsTabButtonDisabled;
	
	public GameObject MenuEquip;
	public GameObject MenuAmulets;
	public GameObject MenuRunes;
	public GameObject MenuEmblems;
	
	public GameObject ArtifactUpgradeMenu;
	public GameObject ArtifactUpgradeEffect;
	public GameObject ArtifactRevealEffect;
	
	public UIScroller AmuletsScroller;
	public UIScroller RunesScroller;
	public UIScroller EmblemsScroller;
	
	/// <summary>
	/// Item lists per artifact tab; each stays null until its tab is first shown, and
	/// SetupArtifactsItems then builds it once.
	/// </summary>
	private List<UIArtifactItem> m_kAmuletsItems;
	private List<UIArtifactItem> m_kRunesItems;
	private List<UIArtifactItem> m_kEmblemsItems;
	
    public GameObject ArtifactItemPrefab;
	
	private SubMenus m_eCurrentMenu = SubMenus.None;
	
	// Common elements
	public UITextField tfTitle;
	public UITextField tfLevel;
	
	public UITextField tfArmorRank;
	public UITextField tfSwordRank;
	public UITextField tfShieldRank;
	public UITextField tfArmorUpgradeCost;
	public UITextField tfSwordUpgradeCost;
	public UITextField tfShieldRepairCost;
	public UITextField tfShieldUpgradeCost;
	public UIBitmapTextField tfShieldEnergy;
	public UITextField tfRepair;
	public GameObject armorCoinsIcon;
	public GameObject swordCoinsIcon;
	public GameObject shieldUCoinsCost;
	public GameObject shieldRCoinsCost;
	public UIDotsBar armorBar;
	public UIDotsBar swordBar;
	public UIDotsBar shieldBar;
	public UIButton btUpgradeArmor;
	public UIButton btUpgradeSword;
	public UIButton btUpgradeShield;
	public UIButton btRepairShield;
	public UIButton btGhostArmorUpgrade;
	public UIButton btGhostSwordUpgrade;
	public UIButton btGhostShieldUpgrade;
	public UIButton btGhostRepair;
	public UIShieldStateButton shieldIcon;
	public GameObject BlockerButton;
	
	/// <summary>
	/// Cost text colours: normal while an upgrade is still possible, ghost for an unavailable
	/// repair, max once the level cap is reached; buttonTextColor is used for the enabled repair
	/// label.
	/// </summary>
	protected static Color normalTextColor = new Color(0.29f,0.05f,0.0f);
	protected static Color ghostTextColor = new Color(0.6f,0.6f,0.6f);
	protected static Color maxTextColor = new Color(0.1137f,0.447f,0.0f);
	protected static Color buttonTextColor = new Color(0.96f,1.0f,0.4667f);
	
	protected GameplaysManager gameplayManager;
	protected Character playerRef;
	protected int armorUpgradeCost;
	protected int swordUpgradeCost;
	protected int shieldUpgradeCost;
	protected int shieldRepairCost;
	
	public UIAnimatedPopup AnimatedPop;
	
	private float m_fAnimTimer;
	
	/// <summary>
	/// Vertical gap between artifact items in scroller local units; it is negative so item i sits
	/// below item 0, e.g. item 2 at y = -2.76.
	/// </summary>
	private static readonly float SPACING= -1.38f;
	
	/// <summary>
	/// Static so the value outlives this popup object; ShowMenu writes it and OnEnable reads it to
	/// reopen on the last tab.
	/// </summary>
	public static SubMenus NextMenu = SubMenus.None;
	
	private GameObject menu;
	
	public GameObject ArrowMoreUp;
	public GameObject ArrowMoreDown;
	/// <summary>
	/// First item of the open artifact list, used as the reference point for the hint arrows; it is
	/// null on the equipment tab, which hides both arrows.
	/// </summary>
	private Transform m_pArrowMorePivot = null;
	private float m_fArrowMoreUpdateTimer = 0;
	
	/// <summary>
	/// Shows or hides the up and down hint arrows by comparing the vertical position of the first
	/// list item with each arrow.
	/// </summary>
	private void UpdateMoreArrows()
	{
		if(m_pArrowMorePivot == null)
		{
			this.ArrowMoreUp.SetActive(false);
			this.ArrowMoreDown.SetActive(false);
		}
		else
		{
			// Recomputes at most once every 0.25 seconds of TimeManager.time rather than on every
			// frame.
			if(TimeManager.time - this.m_fArrowMoreUpdateTimer < 0.25f)
				return;
			
			this.m_fArrowMoreUpdateTimer = TimeManager.time;
			
			float diff = m_pArrowMorePivot.transform.position.y - this.ArrowMoreUp.transform.position.y;
				
			// The up arrow shows once the first item has moved more than 0.6 units above the up
			// arrow.
			ArrowMoreUp.SetActive(diff > 0.6f);
			
			diff = m_pArrowMorePivot.transform.position.y - this.ArrowMoreDown.transform.position.y;
			// The down arrow shows while the first item is less than 6 units above the down arrow;
			// e.g. pivot at y 2 and arrow at y -5 give 7, so the arrow hides.
			ArrowMoreDown.SetActive(diff < 6);
		}
	}
	
	/// <summary>
	/// Picks the equipment title string for the current world; NANOOK and any world not listed
	/// share the nanook string.
	/// </summary>
	protected string GetEquipmentName(){
		string name = " ";
		switch(WorldGame.Instance.CurrentWorld){
			case WorldGame.WorldType.NANOOK:
			default:
				name = LocalizationsManager.GetLocaleString("nanook_equipment");
				break;
			case WorldGame.WorldType.SEPRON:
				name = LocalizationsManager.GetLocaleString("sepron_equipment");
				break;
			case WorldGame.WorldType.EPOS:
				name = LocalizationsManager.GetLocaleString("epos_equipment");
				break;
		}
		return name;
	}
	
	/// <summary>
	/// Hides both artifact effects and caches the gameplay manager and the player Character. The
	/// final ShowMenu also sets NextMenu to Equipment before the first OnEnable reads it.
	/// </summary>
	private void Awake()
	{
		ArtifactUpgradeEffect.SetActive(false);
		ArtifactRevealEffect.SetActive(false);
		
		gameplayManager = GameplaysManager.Instance;
		playerRef = GameManager.Instance.playerGO.GetComponent<Character>();
		
		ShowMenu(SubMenus.Equipment);
	}
	
	/// <summary>
	/// Finds the first item whose artifact has the same ArtifactType, records that item in
	/// UIArtifactItem.LastCodeArtifactItem and eases the category's scroller to its index. The
	/// category's list must already have been built by SetupMenu; with no match the scroller eases
	/// to index 0 and LastCodeArtifactItem is left unchanged.
	/// </summary>
	public void ScrollToArtifactItem(Artifact pArtifact)
	{
		int index = 0;

		List<UIArtifactItem> list = null;
		UIScroller pScroller = null;
		
		if(pArtifact.ArtifactCategory == Artifact.ArtifactCategories.Amulet)
		{
			list = this.m_kAmuletsItems;
			pScroller = this.AmuletsScroller;
		}
		else if(pArtifact.ArtifactCategory == Artifact.ArtifactCategories.Rune)
		{
			list = this.m_kRunesItems;
			pScroller = RunesScroller;
		}
		else if(pArtifact.ArtifactCategory == Artifact.ArtifactCategories.Emblem)
		{
			list = this.m_kEmblemsItems;
			pScroller = this.EmblemsScroller;
		}
		
		int l = list.Count;
        for(int i = 0; i < l; i++)
		{
			Artifact pArt = list[i].GetArtifact();
			
			if(pArt.Data.ArtifactType == pArtifact.Data.ArtifactType)
			{
				UIArtifactItem.LastCodeArtifactItem = list[i];
				index = i;
				break;
			}
		}
		
		pScroller.easeToSnapY(index);
	}
	
	public void ShowArtifactUpgradeEffect(Vector3 kPos)
	{
		// Turning the effect off and then on re-enables it even when it is already active, so its
		// enable-time behaviour runs again at the new position.
		this.ArtifactUpgradeEffect.SetActive(false);
		this.ArtifactUpgradeEffect.SetActive(true);
		GameAudioManager.Instance.PlaySound("artifact_unlock", 1.0f);
		
		this.ArtifactUpgradeEffect.transform.position = kPos;
		
		ShowBlockerButton();
	}
	
	public void ShowArtifactRevealEffect(Vector3 kPos)
	{
		this.ArtifactRevealEffect.SetActive(false);
		this.ArtifactRevealEffect.SetActive(true);
		GameAudioManager.Instance.PlaySound("artifact_reveal", 1.0f);
		
		this.ArtifactRevealEffect.transform.position = kPos;

		ShowBlockerButton();
	}
	
	/// <summary>
	/// The coroutine runs on UIManager rather than on this component, so it still reaches the final
	/// SetActive(false) if the popup's object is deactivated during the 2.5 second wait.
	/// </summary>
	void ShowBlockerButton()
	{
		UIManager.Instance.StartCoroutine(ShowBlocker());
	}
	
	IEnumerator ShowBlocker()
	{
		this.BlockerButton.SetActive(true);
		yield return new WaitForSeconds(2.5f);
		this.BlockerButton.SetActive(false);
	}
	
	/// <summary>
	/// Maps an artifact category to its tab; any other category becomes None, which hides every
	/// panel.
	/// </summary>
	public void ShowMenu(Artifact.ArtifactCategories eCategory)
	{
		SubMenus eMenu = SubMenus.None;
		
		if(eCategory == Artifact.ArtifactCategories.Amulet)
			eMenu = SubMenus.Amulets;
		else if(eCategory == Artifact.ArtifactCategories.Rune)
			eMenu = SubMenus.Runes;
		else if(eCategory == Artifact.ArtifactCategories.Emblem)
			eMenu = SubMenus.Emblems;
		
		ShowMenu(eMenu);
	}
	
	/// <summary>
	/// Each tab has an active button object and a disabled one, and exactly one of each pair is
	/// shown; at most one panel is active. SetupMenu runs after the panels are toggled, and
	/// NextMenu is written last so the next OnEnable reopens on this tab.
	/// </summary>
	public void ShowMenu(SubMenus eMenu)
	{
		m_eCurrentMenu = eMenu;
		
		this.EquipTabButton.SetActive(eMenu == SubMenus.Equipment);
		this.EquipTabButtonDisabled.SetActive(!(eMenu == SubMenus.Equipment));
		this.AmuletsTabButton.SetActive(eMenu == SubMenus.Amulets);
		this.AmuletsTabButtonDisabled.SetActive(!(eMenu == SubMenus.Amulets));
		this.RunesTabButton.SetActive(eMenu == SubMenus.Runes);
		this.RunesTabButtonDisabled.SetActive(!(eMenu == SubMenus.Runes));
		this.EmblemsTabButton.SetActive(eMenu == SubMenus.Emblems);
		this.EmblemsTabButtonDisabled.SetActive(!(eMenu == SubMenus.Emblems));
		
		MenuEquip.SetActive(eMenu == SubMenus.Equipment);
		MenuAmulets.SetActive(eMenu == SubMenus.Amulets);
		MenuRunes.SetActive(eMenu == SubMenus.Runes);
		MenuEmblems.SetActive(eMenu == SubMenus.Emblems);
		
		SetupMenu(eMenu);

		NextMenu = eMenu;
	}
	
	/// <summary>
	/// Refreshes the items of one category. Nothing happens while that list is null, that is before
	/// its tab has first been shown, or for a category that has no list.
	/// </summary>
	public void RefreshCategory(Artifact.ArtifactCategories eCategory)
	{
		List<UIArtifactItem> list = null;
		
		if(eCategory == Artifact.ArtifactCategories.Amulet)
			list = this.m_kAmuletsItems;
		else if(eCategory == Artifact.ArtifactCategories.Rune)
			list = this.m_kRunesItems;
		else if(eCategory == Artifact.ArtifactCategories.Emblem)
			list = this.m_kEmblemsItems;
		
		if(list != null)
		{
			int l = list.Count;
			
			for(int i = 0; i < l; i++)
				list[i].Refresh();
		}
	}

	/// <summary>
	/// Lists are built or refreshed only here, on each tab switch. Item 0 becomes the arrow pivot,
	/// so an artifact tab needs at least one artifact; None leaves the previous pivot in place.
	/// </summary>
	private void SetupMenu(SubMenus eMenu)
	{
		if(eMenu == SubMenus.Amulets)
		{
			this.SetupArtifactsItems(ref this.m_kAmuletsItems, Artifact.ArtifactCategories.Amulet, AmuletsScroller);
			this.m_pArrowMorePivot = this.m_kAmuletsItems[0].transform;
		}
		else if(eMenu == SubMenus.Runes)
		{
			this.SetupArtifactsItems(ref this.m_kRunesItems, Artifact.ArtifactCategories.Rune, RunesScroller);
			this.m_pArrowMorePivot = this.m_kRunesItems[0].transform;
		}
		else if(eMenu == SubMenus.Emblems)
		{
			this.SetupArtifactsItems(ref this.m_kEmblemsItems, Artifact.ArtifactCategories.Emblem, EmblemsScroller);
			this.m_pArrowMorePivot = this.m_kEmblemsItems[0].transform;
		}
		else if(eMenu == SubMenus.Equipment)
		{
			this.m_pArrowMorePivot = null;
			// Bars on the equipment tab, inactive ones included, jump to their final state instead
			// of animating when the tab opens.
			SkipDotsAnims();
		}
		
	}
	
	private void SkipDotsAnims()
	{
		UIDotsBar[] list = this.GetComponentsInChildren<UIDotsBar>(true);
		
		for(int i = 0; i < list.Length; i++)
		{
			list[i].SkipAnim();
		}
	}
	
	/// <summary>
	/// aList is passed by ref so the first call can store the new list in the field. The first call
	/// builds one item per artifact from the manager; later calls only Refresh the existing items,
	/// so the set of items stays as it was at the first build.
	/// </summary>
	private void SetupArtifactsItems(ref List<UIArtifactItem> aList, Artifact.ArtifactCategories eCategory, UIScroller pScroller)
	{	
		if(aList == null)
		{
			aList = new List<UIArtifactItem>();
			List<Artifact> artifacts = ArtifactsManager.Instance.GetArtifactsByCategory(eCategory);
			
			Debug.LogWarning("RETRIEVING ---> " + eCategory + " count is = " + artifacts.Count);
			
	        int l = artifacts.Count;
	       
	        // Elements are added between the scroller's BeginAddElements and EndAddElements calls.
	        pScroller.BeginAddElements();
	       
	        for (int i = 0; i < l; i++)
	        {
	            UIArtifactItem pItem = (Instantiate(ArtifactItemPrefab) as GameObject).GetComponent<UIArtifactItem>();
				pItem.Init(artifacts[i]);
				
				aList.Add(pItem);
				
				pItem.name = "UIArtifactItem_" + i;
				pItem.transform.localScale = Vector3.one;
				// The position is computed in the scroller's local space and set in world space
				// before parenting; assigning transform.parent keeps that world position.
				pItem.transform.position = pScroller.transform.TransformPoint(new Vector3(0f, SPACING * i, 0f));
				pItem.transform.parent = pScroller.transform;
	
	            pScroller.AddElement(pItem.transform);
				
				 Debug.LogWarning("Added " + artifacts[i].ArtifactName);
	        }
	       
	        pScroller.EndAddElements();
	       
	        // Snap intervals span 1 to the item count, e.g. 1 to 8 for eight amulets, and the
	        // scroll Offset is zeroed.
	        pScroller.snapStartYInterval = 1;
	        pScroller.snapEndYInterval = l;
			pScroller.Offset = Vector2.zero;
		}
		else
		{
			int l = aList.Count;
		    for (int i = 0; i < l; i++)
				aList[i].Refresh();
		}
	}
	
	/// <summary>
	/// Opens the upgrade panel for one artifact and passes both the artifact and its list item to
	/// UIArtifactUpgradeMenu.Setup.
	/// </summary>
	public void ShowArtifactUpgrade(Artifact pArtifact, UIArtifactItem pItem)
	{
		ArtifactUpgradeMenu.SetActive(true);
		
		UIArtifactUpgradeMenu menu = ArtifactUpgradeMenu.GetComponent<UIArtifactUpgradeMenu>();
		menu.Setup(pArtifact, pItem);
	}
	
	public void HideArtifactUpgrade()
	{
		ArtifactUpgradeMenu.SetActive(false);
	}
	
	/// <summary>
	/// Camera input is switched off on every frame the popup is enabled, so anything that turns it
	/// back on elsewhere is overridden on the next frame.
	/// </summary>
	private void Update()
	{
		WorldGame.Instance.Cam.InputEnabled = false;
		
		UpdateMoreArrows();
	}
	
	/// <summary>
	/// Artifact tabs are usable only when ArtifactsManager exists and reports artifacts enabled;
	/// otherwise the ghost tab strip shows and the equipment tab is forced.
	/// </summary>
	private void OnEnable()
	{
		if(ArtifactsManager.Instance != null && ArtifactsManager.Instance.ArtifactsEnabled())
		{
			TabButtonsArtifacts.SetActive(true);
			TabButtonsArtifactsGhost.SetActive(false);
		}
		else
		{
			TabButtonsArtifactsGhost.SetActive(true);
			TabButtonsArtifacts.SetActive(false);
			
			ShowMenu(SubMenus.Equipment);
		}
				
		this.ArtifactUpgradeEffect.SetActive(false);
		this.ArtifactRevealEffect.SetActive(false);
		
		
		tfEquipmentPopupTitle.text = LocalizationsManager.GetLocaleString("inventory");

		if(tfTitle!=null){
			tfTitle.text = GetEquipmentName();
		}
		
		// HUD buttons are hidden only if the HUD is active, and OnDisable restores them under the
		// same check.
		if(WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
		
		// Reopens on the tab stored in NextMenu, falling back to Equipment when none is stored.
		if(NextMenu == SubMenus.None || NextMenu == SubMenus.Equipment)
		{
			this.ShowMenu(SubMenus.Equipment);
		}
		else
		{
			this.ShowMenu(NextMenu);
		}
	}
	
	private void OnDisable()
	{
		if(WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
		}
	}
	
	/// <summary>
	/// Sets the repair label, plays the open sound, refreshes all equipment values, and then builds
	/// the level text the same way UpdatePopup does.
	/// </summary>
	void OnShow(UIPopup popup) 
	{
		
		tfRepair.text = LocalizationsManager.GetLocaleString("repair");
		
		GameAudioManager.Instance.PlaySound ("Interface/open_equipment_popup", false);

		// Update everything
		UpdatePopup();
		
		tfLevel.text = LocalizationsManager.GetLocaleString("level")+" " + GameData.PlayerLevel.ToString();

		if(GameData.HasHitLevelCap()){
			tfLevel.text+= LocalizationsManager.GetLocaleString("player_level_max");
		}
	}
	
	/// <summary>
	/// Reads gold and levels from GameData, stores the four costs in fields for the release
	/// handlers, and sets the texts, colours, icons, positions, buttons and bars. The flags animate
	/// only the bar that was just upgraded.
	/// </summary>
	void UpdatePopup(bool bShowDotsAnimArmor=false, bool bShowDotsAnimSword=false, bool bShowDotsAnimShield=false)
	{
		armorUpgradeCost = gameplayManager.CostOfStatUpgrade(GameData.ArmorLevel);
		swordUpgradeCost = gameplayManager.CostOfStatUpgrade(GameData.SwordLevel);
		shieldUpgradeCost = gameplayManager.CostOfStatUpgrade(GameData.ShieldLevel);
		shieldRepairCost = gameplayManager.CostOfRepair();
		
		// Cost text			
		int maxLV = gameplayManager.MaxEquipmentForLevel();
		
		bool canBuyArmor = GameData.Gold >= armorUpgradeCost;
		bool canBuySword = GameData.Gold >= swordUpgradeCost;
		bool canBuyShield = GameData.Gold >= shieldUpgradeCost;
		bool canRepairShield = GameData.Gold >= shieldRepairCost;
		// isArmorMax, isSwordMax and isShieldMax are true while the level is below maxLV, that is
		// while an upgrade is still possible; isShieldEnergyMax is true while shield energy is
		// below the maximum for the rank.
		bool isArmorMax = GameData.ArmorLevel < maxLV;
		bool isSwordMax = GameData.SwordLevel < maxLV;
		bool isShieldMax = GameData.ShieldLevel < maxLV;
		bool isShieldEnergyMax = playerRef.ShieldEnergy < gameplayManager.MaxPlayerShieldBasedOnRank();
		
		tfArmorRank.text = GameData.ArmorLevel.ToString() + "/" + maxLV.ToString();
		tfSwordRank.text = GameData.SwordLevel.ToString() + "/" + maxLV.ToString();
		tfShieldRank.text = GameData.ShieldLevel.ToString() + "/" + maxLV.ToString();
		// Example: armor 3 with maxLV 5 shows the cost in normal colour with the coin icon, text
		// at x 3.478. Armor 5 of 5 shows the max-level string plus the player level in max colour,
		// with no icon, at x 3.2, and the upgrade button is hidden.
		tfArmorUpgradeCost.text = isArmorMax ? armorUpgradeCost.ToString() : LocalizationsManager.GetLocaleString("equipment_max_level") + " " + GameData.PlayerLevel.ToString();
		tfSwordUpgradeCost.text = isSwordMax ? swordUpgradeCost.ToString() : LocalizationsManager.GetLocaleString("equipment_max_level") + " " + GameData.PlayerLevel.ToString();
		tfShieldUpgradeCost.text = isShieldMax ? shieldUpgradeCost.ToString() : LocalizationsManager.GetLocaleString("equipment_max_level") + " " + GameData.PlayerLevel.ToString();
		tfShieldRepairCost.text = isShieldEnergyMax ? shieldRepairCost.ToString() : " ";
		
		tfShieldEnergy.text = WorldGame.Instance.Player.Character.ShieldEnergy.ToString();
		
		tfArmorUpgradeCost.color   = isArmorMax ? normalTextColor : maxTextColor;
		tfSwordUpgradeCost.color   = isSwordMax ? normalTextColor : maxTextColor;
		tfShieldUpgradeCost.color  = isShieldMax ? normalTextColor : maxTextColor;
		tfShieldRepairCost.color   = isShieldEnergyMax ? normalTextColor : ghostTextColor;
	
		armorCoinsIcon.SetActive(isArmorMax);
		swordCoinsIcon.SetActive(isSwordMax);
		shieldUCoinsCost.SetActive(isShieldMax);
		shieldRCoinsCost.SetActive(isShieldEnergyMax);
		
		tfArmorUpgradeCost.ApplyParameters();
		tfSwordUpgradeCost.ApplyParameters();
		tfShieldUpgradeCost.ApplyParameters();
		tfShieldRepairCost.ApplyParameters();
		
		tfArmorUpgradeCost.transform.localPosition = isArmorMax ? new Vector3(3.478f, tfArmorUpgradeCost.transform.localPosition.y, tfArmorUpgradeCost.transform.localPosition.z) : new Vector3(3.2f, tfArmorUpgradeCost.transform.localPosition.y, tfArmorUpgradeCost.transform.localPosition.z);
		tfSwordUpgradeCost.transform.localPosition = isSwordMax ? new Vector3(3.478f, tfSwordUpgradeCost.transform.localPosition.y, tfSwordUpgradeCost.transform.localPosition.z) : new Vector3(3.2f, tfSwordUpgradeCost.transform.localPosition.y, tfSwordUpgradeCost.transform.localPosition.z);
		tfShieldUpgradeCost.transform.localPosition = isShieldMax ? new Vector3(3.478f, tfShieldUpgradeCost.transform.localPosition.y, tfShieldUpgradeCost.transform.localPosition.z) : new Vector3(3.2f, tfShieldUpgradeCost.transform.localPosition.y, tfShieldUpgradeCost.transform.localPosition.z);

		// Button states			
		btUpgradeArmor.State  = (canBuyArmor ? UIButton.StateType.Normal : UIButton.StateType.Disabled);
		btUpgradeSword.State  = (canBuySword ? UIButton.StateType.Normal : UIButton.StateType.Disabled);
		btUpgradeShield.State = (canBuyShield ? UIButton.StateType.Normal : UIButton.StateType.Disabled);
		// Repair needs both enough gold and shield energy below its maximum.
		btRepairShield.State  = (canRepairShield && isShieldEnergyMax ? UIButton.StateType.Normal : UIButton.StateType.Disabled);
		
		btRepairShield.transform.FindChild("tfRepair").GetComponent<UITextField>().color = (btRepairShield.State == UIButton.StateType.Disabled) ? ghostTextColor : buttonTextColor;
		
		// Display available buttons
		btUpgradeArmor.gameObject.SetActive(isArmorMax);
		btUpgradeSword.gameObject.SetActive(isSwordMax);
		btUpgradeShield.gameObject.SetActive(isShieldMax);
		
		// Ghost buttons appear where an upgrade or repair is possible but unaffordable, alongside
		// the disabled real button.
		btGhostArmorUpgrade.gameObject.SetActive(isArmorMax && btUpgradeArmor.State == UIButton.StateType.Disabled);
		btGhostSwordUpgrade.gameObject.SetActive(isSwordMax && btUpgradeSword.State == UIButton.StateType.Disabled);
		btGhostShieldUpgrade.gameObject.SetActive(isShieldMax && btUpgradeShield.State == UIButton.StateType.Disabled);
		
		btGhostRepair.gameObject.SetActive(isShieldEnergyMax && btRepairShield.State == UIButton.StateType.Disabled);

		shieldIcon.UpdateShieldUI();
		
		// Update the player level
		tfLevel.text = LocalizationsManager.GetLocaleString("level")+" " + GameData.PlayerLevel.ToString();

		if(GameData.HasHitLevelCap()){
			tfLevel.text+= LocalizationsManager.GetLocaleString("player_level_max");
		}
		
		// Update the bars
		armorBar.SetBar(GameData.ArmorLevel, maxLV, bShowDotsAnimArmor);
		swordBar.SetBar(GameData.SwordLevel, maxLV, bShowDotsAnimSword);
		shieldBar.SetBar(GameData.ShieldLevel, maxLV, bShowDotsAnimShield);
	}
	
	void Signal_ShowEquipMenu(UIButton pButton)
	{
		this.ShowMenu(SubMenus.Equipment);
		GameAudioManager.Instance.PlaySound ("Interface/click", false);
	}
	
	void Signal_ShowAmuletsMenu(UIButton pButton)
	{
		this.ShowMenu(SubMenus.Amulets);
		GameAudioManager.Instance.PlaySound ("Interface/click", false);
	}
	
	void Signal_ShowRunesMenu(UIButton pButton)
	{
		this.ShowMenu(SubMenus.Runes);
		GameAudioManager.Instance.PlaySound ("Interface/click", false);
	}
	
	void Signal_ShowEmblemsMenu(UIButton pButton)
	{
		this.ShowMenu(SubMenus.Emblems);
		GameAudioManager.Instance.PlaySound ("Interface/click", false);
	}
	
	/// <summary>
	/// Ignored while AnimatedPop is already closing, so repeated presses do not close the popup
	/// twice.
	/// </summary>
	void Signal_OnCloseRelease(UIButton button) 
	{ 
        if(AnimatedPop.IsClosing)
            return;

		GameAudioManager.Instance.PlaySound ("Interface/close_equipment_popup", false);

		UIRoot.Instance.ClosePopup("EquipmentPopup");
	}
	
	private void OnGhostUpgradeRelease (UIButton button) {}
	
	/// <summary>
	/// Spends the cost cached by the last UpdatePopup and upgrades armor. It reports the purchase
	/// if the tracking manager exists, raises the player's max health for the new rank, refreshes
	/// the HUD, and redraws with the armor bar animated.
	/// </summary>
	private void OnUpgradeArmorRelease(UIButton button)
	{
		GameData.RemoveGold(armorUpgradeCost);
		GameData.UpgradeAmor ();
	
		if(BeastQuest_OmniataManager.Instance != null){
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase("armor", GameData.ArmorLevel, "coins", armorUpgradeCost);
		}
		
		playerRef.SendMessage("OnResetHealthOnlyMax", gameplayManager.MaxPlayerHealthBasedOnRank());
		WorldGame.Instance.HUD.TopStatusBar.RefreshData();

		WorldGame.Instance.HUD.CheckForEquipmentReminder();
		
		UpdatePopup(true);
		GameAudioManager.Instance.PlaySound ("Interface/upgrade_armor");
	}
	
	/// <summary>
	/// Same flow as the armor upgrade but without the health reset; the second flag animates the
	/// sword bar.
	/// </summary>
	private void OnUpgradeSwordRelease(UIButton button)
	{
		GameData.RemoveGold(swordUpgradeCost);
		GameData.UpgradeSword ();
		
		if(BeastQuest_OmniataManager.Instance != null){
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase("sword", GameData.SwordLevel, "coins", swordUpgradeCost);
		}
		
		WorldGame.Instance.HUD.TopStatusBar.RefreshData();

		WorldGame.Instance.HUD.CheckForEquipmentReminder();
		
		UpdatePopup(false, true);
		GameAudioManager.Instance.PlaySound ("Interface/upgrade_sword");
	}
	
	/// <summary>
	/// After the upgrade, the player's max shield is reset for the new rank and then healed by the
	/// configured Shield_Increase_Each_Level amount; the third flag animates the shield bar.
	/// </summary>
	private void OnUpgradeShieldRelease(UIButton button)
	{
		GameData.RemoveGold(shieldUpgradeCost);
		GameData.UpgradeShield();
		
		int shieldBonus = (int)BeastQuestDataLoader.Instance.GetConfigValue("Shield_Increase_Each_Level");
		
		if(BeastQuest_OmniataManager.Instance != null){
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase("shield", GameData.ShieldLevel, "coins", shieldUpgradeCost);
		}
		
		playerRef.SendMessage("OnResetShieldEnergyOnlyMax", gameplayManager.MaxPlayerShieldBasedOnRank());
		playerRef.SendMessage("OnHealShield", shieldBonus);
		
		WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		
		WorldGame.Instance.HUD.CheckForEquipmentReminder();
		
		UpdatePopup(false, false, true);
		GameAudioManager.Instance.PlaySound ("Interface/upgrade_shield");
	}
	
	/// <summary>
	/// Refills shield energy to the rank maximum and copies the refilled value into GameData, then
	/// saves before tracking the purchase. It then redraws and counts the repair for achievements
	/// and quests.
	/// </summary>
	private void OnRepairShieldRelease(UIButton button)
	{
		GameData.RemoveGold(shieldRepairCost);
		
		playerRef.SendMessage("OnResetShieldEnergy", gameplayManager.MaxPlayerShieldBasedOnRank());
		GameData.CurrentShieldEnergy = WorldGame.Instance.Player.Character.ShieldEnergy;
		DataManager.SavePlayerData();
		
		if(BeastQuest_OmniataManager.Instance != null){
			BeastQuest_OmniataManager.Instance.TrackSoftPurchase("shieldEnergy", 0, "coins", shieldRepairCost);
		}
		
		WorldGame.Instance.HUD.TopStatusBar.RefreshData();

		UpdatePopup();
		GameAudioManager.Instance.PlaySound ("Interface/cash", false);
		
		AchievementsManager.Instance.AddStep("RepairShield", 1);
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.RepairShield);
	}
	
	private void OnGhostRepairRelease (UIButton button) {}
	
	/// <summary>
	/// The back action does what the close button does, but only while that button is active in the
	/// hierarchy and in the Normal state.
	/// </summary>
	private void OnBackButtonAction() { 

		UIButton pBtClose = transform.FindChild("AnimatedObj/btClose").GetComponent<UIButton>();

		if(pBtClose != null) {
			if(pBtClose.gameObject.activeInHierarchy) {
				if(pBtClose.State == UIButton.StateType.Normal) {
					this.Signal_OnCloseRelease(pBtClose);
				}
			}
		}
	}
}
