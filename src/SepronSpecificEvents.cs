/*
 * Scene hooks for the Sepron area. The methods grant achievements, swap raft and totem states,
 * open doors, move the player and toggle story objects, mostly by finding scene objects by name or
 * child path. Most are private and have no caller in this class, so they run only when invoked by
 * name. One example is OpenPiratesPortal sending OpenSkullHeadIfQuestCompleted to the skull head.
 * Start does one-time setup behind a static flag, and several hooks read QuestManager to choose
 * between open and closed states.
 */
using UnityEngine;
using System.Collections;

public class SepronSpecificEvents : MonoBehaviour
{
    public Quest MagicStonesQuest;
    public GameObject animatedChain;
    public GameObject staticChain;
    public GameObject fishingSpotToHide;
    public GameObject boatToHide;
    public GameObject callumToHide;
    /// <summary>
    /// Found by name in SepronPrologueHide rather than assigned in the inspector, and stays null if
    /// that object is absent.
    /// </summary>
    protected GameObject elennaToHide;
    public TravelSpot ZatterIslandSpot;
    public TravelSpot ZatterBeachSpot;
    public Transform TomPosAfterBubbles;
    public GameObject SepronFirstBattle;
    public Quest SkullHeadQuest;
    public GameObject SecretTreasure;
    public GameObject SandCross;
    public Cutscene PiratesPortalOpenCutscene;
    public Quest FindSwordSwitchesQuest;
    public Quest SwordSwitchesQuest;
    public Quest SwordSwitchesQuestCutscene;
    public GameObject finalElenna;

    /// <summary>
    /// Shared by all instances, so only the first instance to reach Start runs its setup.
    /// </summary>
    static bool started = false;
    /// <summary>
    /// Marks the instance that set started. Only that instance's destruction clears the flag, which
    /// lets a later instance run Start again.
    /// </summary>
    bool ownsStart = false;

    /// <summary>
    /// Each _GCA hook reports a single achievement type with a value of 1.
    /// </summary>
    void CompleteSepron_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.CompleteSepron_ID, 1f);
    }

    void PlaySepronSoundBubbles()
    {
        GameAudioManager.Instance.PlaySound("water_hit1", 0.7f);
    }

    void DefendBaseCamp_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.DefendBaseCamp_ID, 1f);
    }


    void DefeatTitanCrab_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.DefeatTitanCrab_ID, 1f);
    }


    void SurviveSepron1_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SurviveSepron_ID, 1f);
    }
    void RepairBoat_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.RepairBoat_ID, 1f);
    }

    void Start()
    {
        if (started)
            return;

        started = true;
        ownsStart = true;


        DestroyReachValleyOfTears();

        // A player who has finished 20_TakeTheBoatToSeaFixed but not 21_RecoverHealth is sent to
        // TP_Stranded when this runs.
        Quest lValleyOfTearsTutorial = GameObject.Find("20_TakeTheBoatToSeaFixed").GetComponent<Quest>();
        if (lValleyOfTearsTutorial.IsCompleted)
        {
            Quest lRecoverHealth = GameObject.Find("21_RecoverHealth").GetComponent<Quest>();
            if (!lRecoverHealth.IsCompleted)
            {
                Teleporter.Instance.Teleport("TP_Stranded", 0f, 0f, 0f);
            }
        }
    }

    void OnDestroy()
    {
        if (ownsStart)
            started = false;
    }

    void DestroyReachValleyOfTears()
    {
        // Once 23_ReachValleyOfTears is completed, its reach zone is removed from the scene.
        Quest lQuest = GameObject.Find("23_ReachValleyOfTears").GetComponent<Quest>();

        if (lQuest.IsCompleted)
        {
            Destroy(GameObject.Find("ReachZones").transform.FindChild("ReachValleyOfTears").gameObject);
        }
    }

    void CompleteSepronQuest2()
    {
        // Completes the current quest, then empties 21_RecoverHealth's requirements and sets
        // health to 30. StartAvailableQuests runs before SaveActiveQuests so that quests it starts
        // are included in the save.
        QuestManager.Instance.DebugCompleteQuest();
        QuestManager.Instance.transform.FindChild("21_RecoverHealth").GetComponent<Quest>().QuestRequirements.Clear();
        WorldGame.Instance.PlayerChar.OnForceHealthTo(30);

        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SurviveSepron2_ID, 1f);

        QuestManager.Instance.StartAvailableQuests();
        QuestManager.Instance.SaveActiveQuests();
    }

    void PutTomInFrontOfBoatForSepronBattle()
    {
    	// Enables the reach zone and the second Sepron spawner, then places the player at
    	// TomPosInFrontOfBoat. The camera is restored only after the player has moved.
    	GameObject.Find("ReachZones").transform.FindChild("ReachDepartToSepron2").gameObject.SetActive(true);

        GameObject.Find("3_OpenSea").transform.FindChild("MonsterSpawn(sepron2)").gameObject.SetActive(true);

        Transform lTomPos = GameObject.Find("TomPosInFrontOfBoat").transform;
        WorldGame.Instance.Player.transform.position = lTomPos.position;
        WorldGame.Instance.Player.transform.rotation = lTomPos.rotation;

        WorldGame.Instance.Cam.Restore(0f, true);
    }

    void DisableFollowBoatUpdates()
    {
        // BroadcastMessage reaches this object and every child below it.
        this.gameObject.BroadcastMessage("OnDisableFollowBoatUpdates");
    }

    void ActivateElennaAtPond()
    {
        GameObject.Find("NPCs").transform.FindChild("Callum_And_Elenna_NearBoat").gameObject.SetActive(true);
    }

    void DeactivateElennaAtPond()
    {
        GameObject.Find("NPCs").transform.FindChild("Callum_And_Elenna_NearBoat").gameObject.SetActive(false);
    }

    void SkullMouthOpenStopMusic()
    {
        GameAudioManager.Instance.FadeOutMusic(0.9f);
    }

    void SkullMouthOpenMusic()
    {
        GameAudioManager.Instance.FadeInMusic("Interface/eagle_view", 1f, 0.7f, 0f, 0f);
    }

    void ForceGateToSharkEye()
    {
        // Saved at once so the stored last gate becomes TP_PiratesTotem.
        GameData.LastGateName = "TP_PiratesTotem";
        DataManager.SavePlayerData();
    }

    void OpenMagicStonesIfQuestCompleted()
    {
        if(QuestManager.Instance.HasCompleted(MagicStonesQuest))
        {
            // When MagicStonesQuest is done, the stones open and this object's BoxCollider is
            // turned off. Otherwise the closed state plays and the collider is left unchanged.
            GetComponent<Animator>().Play("MagicStoneOpen");
        	this.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            GetComponent<Animator>().Play("MagicStoneClosed");
        }
    }

    void TeleportToSepronDoor()
    {
        // Opens the door and drops its collider before teleporting to TP_CrabsCamp.
        Animator anim = GameObject.Find("magicStonesDoor").GetComponent<Animator>();
        anim.Play("MagicStoneOpen");
        anim.gameObject.GetComponent<BoxCollider>().enabled = false;

        Teleporter.Instance.Teleport("TP_CrabsCamp", 0.5f, 0.6f, 1.0f);
    }

    void SepronPrologueStart()
    {
        Debug.LogWarning("SepronPrologueStart");
    	GameAudioManager.Instance.StopMusic();
    	GameAudioManager.Instance.PlayOpenWorldMusic();
        
        // The base camp habitat stays off from here until SepronPrologueEnd. That method turns it
        // back on and has the current habitat recheck which entities are active.
        GameObject.Find("Habitats").transform.FindChild("0_BaseCamp").gameObject.SetActive(false);
    }

    void SepronPrologueHide()
    {
        fishingSpotToHide.SetActive(false);
        boatToHide.SetActive(false);
        callumToHide.SetActive(false);
        // Looked up at call time and skipped if the base camp Elenna is not in the scene.
        elennaToHide = GameObject.Find("Elenna_BaseCampForMeal");
        if(elennaToHide != null)
            elennaToHide.SetActive(false);
    }

    void SepronPrologueEnd()
    {
        Debug.LogWarning("SepronPrologueEnd");
        GameObject.Find("Habitats").transform.FindChild("0_BaseCamp").gameObject.SetActive(true);
        
        HabitatsManager.Instance.CurrentHabitat.OnCheckEntitiesActivation();

        UIRoot.Instance.OpenPopup("NewEquipmentPopup");
    }


    void ActivateAnimChain()
    {
        animatedChain.SetActive(true);
        staticChain.SetActive(false);
    }

    void StopRainImmediately()
    {
        GameObject lCam = GameObject.FindGameObjectWithTag("MainCamera");
        // Needs at least two particle systems under the main camera, and turns off emission on the
        // first two found.
        lCam.GetComponentsInChildren<ParticleSystem>()[0].enableEmission = false;
        lCam.GetComponentsInChildren<ParticleSystem>()[1].enableEmission = false;
    }

    void DeactivateAllChains()
    {
        animatedChain.SetActive(false);
        staticChain.SetActive(false);
    }
    
    void ActivateZatter_Beach()
    {
        StartCoroutine(ActivateZatter_Beach_Task());
    }

    IEnumerator ActivateZatter_Beach_Task()
    {
        // The raft swap waits one second. ZatterBeachSpot and ZatterIslandSpot are toggled so only
        // the spot matching the raft's location is active.
        yield return new WaitForSeconds(1f);

        GameObject lRaft = GameObject.Find("Zatters");
        lRaft.transform.FindChild("Zatter_Island").gameObject.SetActive(false);
        lRaft.transform.FindChild("Zatter_Beach").gameObject.SetActive(true);

        ZatterBeachSpot.gameObject.SetActive(true);
        ZatterIslandSpot.gameObject.SetActive(false);
    }

    void ActivateZatter_Island()
    {
        StartCoroutine(ActivateZatter_Island_Task());
    }

    IEnumerator ActivateZatter_Island_Task()
    {
        yield return new WaitForSeconds(1f);

        GameObject lRaft = GameObject.Find("Zatters");
        lRaft.transform.FindChild("Zatter_Island").gameObject.SetActive(true);
        lRaft.transform.FindChild("Zatter_Beach").gameObject.SetActive(false);

        // Each move to the island adds an "Island" achievement step.
        AchievementsManager.Instance.AddStep("Island", 1);

        ZatterBeachSpot.gameObject.SetActive(false);
        ZatterIslandSpot.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
    }

    void RestoreTomPosAfterBubbles()
    {
        // Puts the player back at TomPosAfterBubbles and restores the camera after the move.
        WorldGame.Instance.Player.transform.position = TomPosAfterBubbles.position;
        WorldGame.Instance.Player.transform.rotation = TomPosAfterBubbles.rotation;

        WorldGame.Instance.Cam.Restore(0f, true);
    }

    /// <summary>
    /// Sets the same beach state as ActivateZatter_Beach_Task, but at once and without the
    /// one-second wait.
    /// </summary>
    void OnDeathWhileOnIsland()
    {
        GameObject lRaft = GameObject.Find("Zatters");
        lRaft.transform.FindChild("Zatter_Island").gameObject.SetActive(false);
        lRaft.transform.FindChild("Zatter_Beach").gameObject.SetActive(true);
        ZatterBeachSpot.gameObject.SetActive(true);
        ZatterIslandSpot.gameObject.SetActive(false);
    }

    void OpenSepronDoorPortal()
    {
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.03f, 2f, 0.1f, 0.1f, true, true);
        Animator lDoor = GameObject.Find("magicStonesDoor").GetComponent<Animator>();
        
        // The particle coroutine runs on GameManager, so it depends on that object's lifetime
        // rather than this one's.
        GameManager.Instance.StartCoroutine(DoorParticles(lDoor.gameObject.transform.FindChild("particles").gameObject));

        lDoor.Play("MagicStoneOpen");
        lDoor.gameObject.GetComponent<BoxCollider>().enabled = false;

        GameAudioManager.Instance.PlaySound("open_portal", false);
    }

    /// <summary>
    /// Timeline: wait 0.2 s, clear and replay the particles, stop them after 1.7 s, then deactivate
    /// the object 0.7 s later, 2.6 s in all.
    /// </summary>
    IEnumerator DoorParticles(GameObject pParticles)
    {
        yield return new WaitForSeconds(0.2f);

        pParticles.SetActive(true);

        ParticleSystem[] aParticles = pParticles.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem p in aParticles)
        {
            // Clear drops particles left from an earlier run before Play starts fresh.
            p.Clear();
            p.Play();
        }

        yield return new WaitForSeconds(1.7f);

        foreach (ParticleSystem p in aParticles)
        {
            p.Stop();
        }

        yield return new WaitForSeconds(0.7f);

        pParticles.SetActive(false);
    }

    void ReturnToCaveTopPirates()
    {
        // Teleports to the cave top and resets the SBSZoneSwitches group.
        Teleporter.Instance.Teleport("TP_PiratesLairCaveTop", 0.5f, 0.6f, 1.0f);

        //Escape
        GameObject.Find("SBSZoneSwitches").GetComponent<SwitchGroup>().ResetGroup();
    }

    void ActivateFirstSepronBattle()
    {
        SepronFirstBattle.SetActive(true);
    }

    void UnlockSBSZoneSecret()
    {
        GameAudioManager.Instance.PlaySound("achievement_popup", false);
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.06f, 0.2f, 0.1f, 0.1f, true, true);
        Teleporter.Instance.Teleport("TP_SecretZone", 0.5f, 0.6f, 1.0f);
    }

    void DiscoverSBSZone()
    {
        AchievementsManager.Instance.AddStep("DiscoverSBS", 1);
    }

    void OpenSkullHeadIfQuestCompleted()
    {
        // The mouth opens when every normal quest is done or when SkullHeadQuest is done.
        // Otherwise it plays the closed state.
        if(QuestManager.Instance.HasCompletedAllNormalQuests())
        {

            GetComponent<Animator>().Play("OpenMouth");
            return;
        }

        if (!QuestManager.Instance.HasCompleted(SkullHeadQuest))
        {
            GetComponent<Animator>().Play("ClosedMouth");
        }
        else
        {
            GetComponent<Animator>().Play("OpenMouth");
        }
    }

    public void RestorePlayer()
    {
        WorldGame.Instance.Player.enabled = true;
    }

    void TeleportToBaseCampAfterView()
    {
        Teleporter.Instance.Teleport("TP_BaseCamp", 0.5f, 0.8f, 1.5f);
    }

    void AddWaterSplash()
    {
        // Both splash hooks need a current fishing spot that has a bobber.
        EffectsManager.Instance.AddWaterSplash(WorldGame.Instance.CurrentFishingSpot.GetFishingBobber().transform.position);
    }

    void AddFishingWaterSplash()
    {
        EffectsManager.Instance.AddWaterSplash(WorldGame.Instance.CurrentFishingSpot.GetFishingBobber().transform.position);
        WorldGame.Instance.FishingHUD.animStartTime = TimeManager.time;

        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.MoreDown, 0.08f, 0.15f, 0.1f, 0.1f, true, true);

        // Turning the text off and then on makes it go through enabling again, even if it was
        // already visible.
        WorldGame.Instance.FishingHUD.PullNowText.SetActive(false);
        WorldGame.Instance.FishingHUD.PullNowText.SetActive(true);
        GameAudioManager.Instance.PlaySoundRange("water_splash", 8);

    }

    void MakePlayerGoIdle()
    {
    	WorldGame.Instance.PlayerChar.GetComponentInChildren<Animator>().CrossFade(WorldGame.Instance.Player.idleAnimInt, 0.3f);
    }

    void ReactivateAfterFishing()
    {
    	UIManager.Instance.GoToPage("WorldHUD");
   	}

    /// <summary>
    /// The spawner is enabled before the teleport starts.
    /// </summary>
    void TeleportToSepronBattle2()
    {
    	//Activate Battle Monster Spawn
    	GameObject.Find("3_OpenSea").transform.FindChild("MonsterSpawn(sepron2)").gameObject.SetActive(true);

    	Teleporter.Instance.Teleport("TP_OpenSeaBattle", 0.5f, 0.6f, 1.0f);
    }

    void SpawnAduro_MeetupValleyOfTears()
    {
        WorldGame.Instance.AduroNPC.SetActive(true);
        // Aduro takes the position and rotation of the _aduro_meetup_vot_pos_00 marker before the
        // light puff is added there.
        WorldGame.Instance.AduroNPC.transform.position = GameObject.Find("_aduro_meetup_vot_pos_00").transform.position;
        WorldGame.Instance.AduroNPC.transform.rotation = GameObject.Find("_aduro_meetup_vot_pos_00").transform.rotation;

        EffectsManager.Instance.AddLightPofEffect(WorldGame.Instance.AduroNPC.transform.position);
        GameAudioManager.Instance.PlaySound("aduro", false);
    }

    void DisappearAduro_MeetupValleyOfTears()
    {
        WorldGame.Instance.AduroNPC.SetActive(false);
        GameAudioManager.Instance.PlaySound("aduro", false);
    }

    void OpenPiratesPortal()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.OpenPiratesLair_ID, 1f);

        // The cutscene starts by message and the active quest step is completed. The skull head
        // then rechecks its mouth state against the updated quests.
        CutscenesManager.Instance.SendMessage("OnPlayCutscene", PiratesPortalOpenCutscene);
        QuestManager.Instance.GetCurrentActiveStep().Complete();
        GameObject.Find("bigSkeletonHead").SendMessage("OpenSkullHeadIfQuestCompleted");
    }

    void ActivateSwitchSwords()
    {
        // Returns early when no QuestManager exists.
        if(QuestManager.Instance == null)
        {
            return;
        }

        GameObject lPiratesSwitches = GameObject.Find("PiratesSwordsSwitches");

        Switch[] lSwitches = lPiratesSwitches.GetComponentsInChildren<Switch>();

        // Each switch is first shown and made clickable, then hidden again unless both
        // FindSwordSwitchesQuest and SwordSwitchesQuestCutscene are done. For example, with only
        // the first quest done every sword stays hidden. When SwordSwitchesQuest is done, the
        // switches are also forced down.
        foreach (Switch sw in lSwitches)
        {
            sw.GetComponent<SphereCollider>().enabled = true;
            sw.transform.FindChild("anim/sword").gameObject.SetActive(true);

            if (QuestManager.Instance.HasCompleted(SwordSwitchesQuest))
            {
                sw.ForceDownSafe();
            }

            if (!QuestManager.Instance.HasCompleted(FindSwordSwitchesQuest) ||
                !QuestManager.Instance.HasCompleted(SwordSwitchesQuestCutscene))
            {
                sw.GetComponent<SphereCollider>().enabled = false;
                sw.transform.FindChild("anim/sword").gameObject.SetActive(false);
            }
        }
    }

    void ActivateCrabsTotem()
    {
        ActivateTotemInternal(GameObject.Find("Totem_Crabs"));
    }

    void ActivatePiratesTotem()
    {
        ActivateTotemInternal(GameObject.Find("Totem_Pirates"));
    }

    void ActivateBeachTotem()
    {
       ActivateTotemInternal(GameObject.Find("Totem_Beach"));
    }

    /// <summary>
    /// Needs Totem_ON and Totem_OFF children. It swaps them, plays the sound, adds a splash at the
    /// ON child and a light puff at the OFF child's position, and shakes the camera.
    /// </summary>
    void ActivateTotemInternal(GameObject pTotem)
    {
        GameObject lParent = pTotem;

        GameObject lTotemON = lParent.transform.FindChild("Totem_ON").gameObject;
        GameObject lTotemOFF = lParent.transform.FindChild("Totem_OFF").gameObject;

        lTotemON.SetActive(true);
        lTotemOFF.SetActive(false);

        GameAudioManager.Instance.PlaySound("sepron_totem_activated", false);

        EffectsManager.Instance.AddWaterSplash(lTotemON.transform.position);
        EffectsManager.Instance.AddLightPofEffect(lTotemOFF.transform.position);
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f, true, true);
    }

    void OnPrepareFinalScene()
    {
        finalElenna.SetActive(true);
    }
}
