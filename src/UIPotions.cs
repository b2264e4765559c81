/*
 * Drives the potion button on the HUD. A drink spends a held potion first, gems at the current
 * price when none are held, or nothing when FreePot is set. It then fires the effects and tells
 * the gameplay manager through OnPotionUsed. The gem price is static and shared, and it rises with
 * each gem-bought drink outside the world HUD. A drink that can't be paid on the ingame page is
 * remembered and retried by Update once no popup is in front. UpdatePotions toggles the use/buy
 * visuals, the potion count and the cost label.
 */
using UnityEngine;



/* *
	Handles the potions popup
*/
public class UIPotions : MonoBehaviour {
    public GameObject buyPotionBG;
    public GameObject usePotionBG;
    protected UIButton potionsButton;
    protected Animation lightEffectAnim;
    protected ParticleSystem AddPotionFX;
    protected ParticleSystem UsePotionFX;
    protected GameplaysManager gameplayManager;
    protected Character playerCharacter;

    protected GameObject potionsGemCostObj;

    protected UIIngamePage ingamePage;

    protected UIBitmapTextField potCostText;
    protected UIBitmapTextField tfPotionsNum;	

    protected bool wantToDrinkFlag = false;
	
	[HideInInspector]
	public bool FreePot = false;
	
	/// <summary>
	/// Gem price of a drink when no potions are held; as a static it is shared by every instance
	/// and persists across enables.
	/// </summary>
	static int potCost = 1;

	/// <summary>
	/// Taps are ignored while the ingame page is swapping or the player is dead.
	/// </summary>
	void Signals_OnPotionsButtonRelease(UIButton button) {
        if (ingamePage != null && ingamePage.swapping)
            return;

        if(playerCharacter.IsDead) {
            return;
        }

        DrinkPotion();
    }

    public void ResetPotions() {
        lightEffectAnim.Rewind();
        lightEffectAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// In every usable case the gameplay message, HUD refresh and effects run, but achievements and
    /// quest progress count only drinks that are not free.
    /// </summary>
    public void DrinkPotion(){
        bool canUsePotion = GameData.Potions > 0 || GameData.Gems >= potCost || FreePot;

		//Para não levar a perder gemas sem ter efeito visual no HUD !!!
        if(canUsePotion){			
			if(!FreePot){
                if(GameData.Potions > 0){
				    GameData.RemovePotions(1);
                } else if(GameData.Gems >= potCost) {
				    GameData.RemoveGems(potCost, true);
					
                    if(BeastQuest_OmniataManager.Instance != null) {
                        BeastQuest_OmniataManager.Instance.TrackSoftPurchase("drinkPotion", 0, "gems", potCost);
                    }
                    
                    // In the world HUD the price resets to the config cost. Elsewhere it rises by
                    // one within the config range: with a config of 1 and a maximum of 5, a paid
                    // cost of 3 becomes 4, and a paid cost of 5 becomes 6 and clamps back to 5.
                    if(WorldGame.Instance.HUD.gameObject.activeSelf){
                        potCost = (int)BeastQuestDataLoader.Instance.GetConfigValue("World_Potion_Cost");
                    }else{
	                    potCost++;
						potCost = Mathf.Clamp(potCost, (int)BeastQuestDataLoader.Instance.GetConfigValue("World_Potion_Cost"), (int)BeastQuestDataLoader.Instance.GetConfigValue("Max_Potion_Cost_In_Combat"));
                    }
                }
            }			
           
            gameplayManager.SendMessage("OnPotionUsed");

            UpdatePotions();
            lightEffectAnim.gameObject.SetActive(true);
            lightEffectAnim.Play("LightPotion");
            UsePotionFX.Play();

            if(!FreePot){
				AchievementsManager.Instance.AddStep("DrinkPots", 1);            
                QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.DrinkPotion, false);				
            }
        } else if (!wantToDrinkFlag && Manager<UIManager>.Get().ActivePageName.Equals("IngamePage")) {
            wantToDrinkFlag = true;
        }

		// FreePot covers a single call, whether or not a drink happened.
		FreePot = false;
    }

    public void PlayCollectFX() {
        AddPotionFX.Play();
    }

    public void UpdatePotions() {
        // If it's the worldgame, it always costs one gem to use !!!

        if(WorldGame.Instance != null && WorldGame.Instance.HUD != null && WorldGame.Instance.HUD.gameObject.activeSelf){
            potCost = 1;
        }

        // Exactly one background is shown: the use one when at least one potion is held, the buy
        // one otherwise.
        usePotionBG.SetActive(GameData.Potions > 0);
        buyPotionBG.SetActive(GameData.Potions <= 0);
        
        if(tfPotionsNum != null){
            tfPotionsNum.gameObject.SetActive(GameData.Potions > 0);
            if(tfPotionsNum.gameObject.activeSelf){
                tfPotionsNum.text = GameData.Potions.ToString();
            }
        }

        // The cost label shows only when no potions are held, as "x" plus the price, for example
        // "x3".
        if(potionsGemCostObj != null){
            potionsGemCostObj.SetActive(GameData.Potions <= 0);
            if(potionsGemCostObj.activeSelf){
                potCostText.text =  "x" + potCost; 
            }
        }
    }

    void OnEnable() {
        UpdatePotions();
    }

    void Awake() {
        gameplayManager = GameplaysManager.Instance;
        playerCharacter = GameManager.Instance.playerGO.GetComponent<Character>();
        ingamePage = Manager<UIRoot>.Get().transform.FindChild("IngamePage").GetComponent<UIIngamePage>();  

        AddPotionFX = transform.FindChild("Fx_Potion_Equipped").GetComponent<ParticleSystem>();
        UsePotionFX = transform.FindChild("Fx_Potion_Tap").GetComponent<ParticleSystem>();
        
        potionsButton = transform.FindChild("PotionsButton").GetComponent<UIButton>();

        lightEffectAnim = transform.FindChild("LightEffect").GetComponent<Animation>();

        // When the cost label is absent, the potion count and cost fields stay null and
        // UpdatePotions skips them through its null checks.
        Transform potTrans = transform.FindChild("GemsCostIcon/tfGemsCost");
        if(potTrans != null){
            potCostText = potTrans.GetComponent<UIBitmapTextField>();
            tfPotionsNum = transform.FindChild("tfPotionsNum").GetComponent<UIBitmapTextField>();
            potionsGemCostObj = transform.FindChild("GemsCostIcon").gameObject;
        }
        
        // The light effect starts stopped and hidden until a drink plays it.
        lightEffectAnim.Stop();
        lightEffectAnim.gameObject.SetActive(false);

        UpdatePotions();
    }	

    void Update() {
        if (wantToDrinkFlag && Manager<UIManager>.Get().FrontPopup == null) {
            DrinkPotion();
            wantToDrinkFlag = false;
        }
    }
}
