/*
 * Xunit tests that boot the open world through WorldScene.Start, with each test's objects and
 * quests placed by a delegate while the level is built, and then drive the game through key and
 * mouse input, Device taps, quest manager notifications and Scene.Run time steps before asserting
 * on game state and saved data. The delegates write into the test's local variables.
 * WorldScene.Reload runs the same delegate again, so after a reload those locals point at the
 * newly built objects rather than the old ones. Gold, gems and experience are compared as absolute
 * numbers soon after Start, so the checks take a fresh world to begin at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void PlayerRunsWhileTheKeyIsHeldAndTheCameraFollows()
	{
		// No placement delegate: only the ground, camera settings, player, Elenna and the prologue
		// are set up.
		WorldScene.Start();
		WorldPlayer player = WorldGame.Instance.Player;
		Vector3 start = player.transform.position;
		Input.SetKey(KeyCode.W, true);
		// Holding W for one second has to put the player in the RUN state while the key is still
		// down.
		Scene.Run(1f);
		Assert.Equal(WorldPlayer.States.RUN, player.State);
		Input.SetKey(KeyCode.W, false);
		Scene.Run(0.5f);
		Assert.Equal(WorldPlayer.States.IDLE, player.State);
		// Distance is measured from the position before the key went down, so it covers the one
		// second of running and the half second of stopping, which must come to between 4 and 8
		// units.
		float moved = Vector3.Distance(start, player.transform.position);
		Assert.InRange(moved, 4f, 8f);
		// The camera's follow distance is checked loosely, from 4 to 9 units. This range contains
		// the 6-unit Distance that WorldScene sets on WorldCamera.
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, player.transform.position), 4f, 9f);
		// a run the HUD's run button starts goes on without the key, until the button lets go
		WorldGame.Instance.HUD.SendMessage("OnRunPress", WorldGame.Instance.HUD.RunButton);
		// No key is held here, so a RUN state after half a second can only come from the HUD
		// button press.
		Scene.Run(0.5f);
		Assert.Equal(WorldPlayer.States.RUN, player.State);
	}
}

public class CompanionTests
{
	[Fact]
	public void LevelUpFromXpRaisesTheSwordAndHeals()
	{
		WorldScene.Start();
		Character tom = WorldGame.Instance.PlayerChar;
		// HP is set to 10 so that the later check of Hp against HpMax shows the level-up healed
		// the player.
		tom.SetHp(10, tom.HpMax);
		// With a fresh save, adding the experience needed for the next level plus 5 gives level 2
		// with 5 experience carried over. For example, if PlayerExpNext were 100, adding 105 would
		// leave 5 after the level-up.
		GameData.AddExp(GameData.PlayerExpNext + 5);
		Scene.Run(0.3f);
		Assert.Equal(2, GameData.PlayerLevel);
		Assert.Equal(5, GameData.PlayerExp);
		Assert.Equal(WorldPlayer.States.RAISE_SWORD, WorldGame.Instance.Player.State);
		Assert.Equal(tom.HpMax, tom.Hp);
		Assert.Contains("LevelUpPopup", Device.Look());
		// Three seconds gives the sword-raise animation time to end and return the player to IDLE.
		Scene.Run(3f);
		Assert.Equal(WorldPlayer.States.IDLE, WorldGame.Instance.Player.State);
	}

	[Fact]
	public void ElennaFollowsTomAndTakesTheControlsForHerQuest()
	{
		Quest hers = null;
		WorldScene.Start(delegate
		{
			// The Elenna-only quest requires 01_First. That quest's step is set to wait for
			// "Done", so the Notify further down is what unlocks her quest.
			hers = WorldScene.AddQuest("02_ElennaAlone", QuestStep.StepType.WAIT_MSG_EVENT);
			hers.ElennaOnlyQuest = true;
			hers.QuestRequirements.Add(WorldScene.AddQuest("01_First", QuestStep.StepType.WAIT_MSG_EVENT));
			hers.QuestRequirements[0].Steps[0].WaitMsgEventString = "Done";
		});
		Elenna elenna = WorldGame.Instance.ElennaNPC;
		// Moving the player to z = 20 puts him about 23 units from Elenna's spot at (3, 1, -3).
		// She must close to within 10 units in two seconds, which shows she follows him.
		WorldGame.Instance.Player.transform.position = new Vector3(0f, 1f, 20f);
		Scene.Run(2f);
		Assert.InRange(Vector3.Distance(elenna.transform.position, WorldGame.Instance.Player.transform.position), 0f, 10f);
		Assert.False(elenna.IsControlledByPlayer());

		// Completing 01_First activates her quest. The checks that follow expect her to be
		// player-controlled and the player object to be deactivated.
		QuestManager.Instance.Notify("QuestMsgEvent", "Done");
		Scene.Run(1f);
		Assert.True(elenna.IsControlledByPlayer());
		Assert.False(WorldGame.Instance.Player.gameObject.activeSelf);
	}
}

public class QuestTests
{
	static QuestStep StepOf(Quest q)
	{
		// Uses the first live step, or the first entry of StepsBackup when Steps is empty. If both
		// are empty, the indexer throws.
		return q.Steps.Count > 0 ? q.Steps[0] : q.StepsBackup[0];
	}

	[Fact]
	public void DialogTriggerShowsTheLinesThenTheDialogueStepPaysThroughTheRewardPage()
	{
		Dialog first = null;
		Dialog second = null;
		Quest talk = null;
		WorldScene.Start(delegate
		{
			// Two chained one-second lines. The second is also the dialogue step's QuestDialog, so
			// finishing it should complete the quest.
			first = new GameObject("Hello").AddComponent<Dialog>();
			first.DialogText = "dlg_hello";
			first.Duration = 1f;
			second = new GameObject("Bye").AddComponent<Dialog>();
			second.DialogText = "dlg_bye";
			second.Duration = 1f;
			first.NextDialog = second;
			talk = WorldScene.AddQuest("01_Talk", QuestStep.StepType.DIALOGUE);
			talk.Steps[0].QuestDialog = second;
			talk.Steps[0].GoldReward = 10;
			talk.Steps[0].ExpReward = 20;
			// A 2-unit trigger box centred at z = 10. Walk teleports the player to z = 8 and moves
			// him 2 units forward into it.
			WorldScene.Place<DialogTrigger>("TalkTrigger", new Vector3(0f, 1f, 10f), 2f).DialogToShow = first;
		});
		Assert.True(QuestManager.Instance.IsActive(talk));
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		// The dialogue box is located by its path under the generic HUD. Its text holds the raw
		// dialog key, so the check compares against "dlg_hello".
		Transform box = WorldGame.Instance.GenericHUD.transform.Find("AnimatedBottomCenterAnchor/DialogCharacter");
		Assert.True(box.gameObject.activeSelf);
		Assert.Equal("dlg_hello", box.Find("animation/txtObj/tfDialogTextChar").GetComponent<UITextField>().text);
		// 2.5 seconds covers both one-second lines, after which the box should be hidden and the
		// step completed.
		Scene.Run(2.5f);
		Assert.False(box.gameObject.activeSelf);
		Assert.True(talk.IsCompleted);
		Assert.Contains("RewardPage", Device.Look());
		Device.Run("tap RewardPage btCollect");
		// The step's GoldReward of 10 and ExpReward of 20 reach GameData only after the reward
		// page's collect button is tapped.
		Assert.Equal(10, GameData.Gold);
		Assert.Equal(20, GameData.PlayerExp);
	}
}

public class QuestStepTests
{
	[Theory]
	[InlineData(QuestStep.StepType.DIALOGUE)]
	[InlineData(QuestStep.StepType.INTERACT)]
	[InlineData(QuestStep.StepType.COLLECT_ITEM)]
	[InlineData(QuestStep.StepType.KILL)]
	[InlineData(QuestStep.StepType.REACH)]
	[InlineData(QuestStep.StepType.FISH)]
	[InlineData(QuestStep.StepType.EXPLORE)]
	[InlineData(QuestStep.StepType.GENERIC_TASK)]
	[InlineData(QuestStep.StepType.WAIT_MSG_EVENT)]
	public void EachStepCompletesOnTheMessageItWaitsFor(QuestStep.StepType type)
	{
		Quest quest = null;
		GameObject thing = null;
		WorldScene.Start(delegate
		{
			quest = WorldScene.AddQuest("01_Task", type);
			QuestStep s = quest.Steps[0];
			thing = new GameObject("Chest");
			thing.AddComponent<ReachTrigger>();
			s.QuestDialog = thing.AddComponent<Dialog>();
			s.ObjectToInteract = "Chest";
			s.InteractTimes = 1;
			s.ItemToCollect = Item.ItemID.ArcticHerb;
			s.ItemToCollectCount = 1;
			s.CharID = Character.ID.Mosquito;
			s.KillCount = 1;
			s.ObjectToReach = thing;
			s.FishTypeToCatch = FishData.FishTypes.AnyFish;
			s.FishToCatchCount = 1;
			s.ZonesToExplore.Add(thing);
			s.GenericStepType = QuestStep.GenericTaskTypes.ScareRabbit;
			s.WaitMsgEventString = "GateDown";
		});
		// Both arrays are indexed by the step type's numeric value. Entry k must therefore hold
		// the message and data for the type whose value is k. The "Filler" entry with null data
		// fills its slot, but FILLER is not among the tested cases.
		string[] message = { "CompleteDialog", "InteractWithObject", "CollectItem", "KilledEnemy", "Reach", "CatchFish", "Explore", "GenericTaskDone", "Filler", "QuestMsgEvent" };
		// The fish message carries RiverTuna while the step asks for AnyFish, so that case also
		// checks that any fish type matches.
		object[] data = { thing.GetComponent<Dialog>(), "Chest", Item.ItemID.ArcticHerb, Character.ID.Mosquito, thing, FishData.FishTypes.RiverTuna, thing, QuestStep.GenericTaskTypes.ScareRabbit, null, "GateDown" };
		int i = (int)type;
		// a message of another kind first: the step stays open
		int other = i == 0 ? 9 : i - 1;
		// The wrong message must leave the quest open, so that completion can be credited to the
		// right message alone.
		QuestManager.Instance.Notify(message[other], data[other]);
		Scene.Run(0.5f);
		Assert.False(quest.IsCompleted);
		QuestManager.Instance.Notify(message[i], data[i]);
		Scene.Run(0.5f);
		Assert.True(quest.IsCompleted);
	}

	// a quest started again (a daily one drawn anew) counts its fish from none
	[Fact]
	public void AResetFishingStepCountsItsFishAgain()
	{
		Quest quest = null;
		WorldScene.Start(delegate
		{
			quest = WorldScene.AddQuest("01_Fish", QuestStep.StepType.FISH);
			quest.Steps[0].FishTypeToCatch = FishData.FishTypes.AnyFish;
			quest.Steps[0].FishToCatchCount = 2;
		});
		// One fish is counted before the reset and should be forgotten by ResetQuest. After the
		// reset, one more fish must leave the count of 2 unmet, and only the third fish completes
		// the quest.
		QuestManager.Instance.Notify("CatchFish", FishData.FishTypes.RiverTuna);
		quest.ResetQuest();
		QuestManager.Instance.Notify("CatchFish", FishData.FishTypes.RiverTuna);
		Scene.Run(0.5f);
		Assert.False(quest.IsCompleted);
		QuestManager.Instance.Notify("CatchFish", FishData.FishTypes.RiverTuna);
		Scene.Run(0.5f);
		Assert.True(quest.IsCompleted);
	}

	[Fact]
	public void AQuestStartsOnlyOnceTheQuestsItNeedsAreDone()
	{
		Quest first = null;
		Quest second = null;
		WorldScene.Start(delegate
		{
			first = WorldScene.AddQuest("01_First", QuestStep.StepType.WAIT_MSG_EVENT);
			first.Steps[0].WaitMsgEventString = "Done";
			second = WorldScene.AddQuest("02_Second", QuestStep.StepType.WAIT_MSG_EVENT);
			second.QuestRequirements.Add(first);
		});
		// The second quest waits on the first, so only the first is active at the start. After
		// "Done", the active one switches over.
		Assert.True(QuestManager.Instance.IsActive(first));
		Assert.False(QuestManager.Instance.IsActive(second));
		QuestManager.Instance.Notify("QuestMsgEvent", "Done");
		Scene.Run(1f);
		Assert.True(QuestManager.Instance.IsActive(second));
		Assert.False(QuestManager.Instance.IsActive(first));
	}

	[Theory]
	[InlineData(5, true)]
	[InlineData(4, false)]
	public void SkippingAQuestCostsGemsAndIsRefusedWithoutThem(int gems, bool skipped)
	{
		Quest quest = null;
		WorldScene.Start(delegate
		{
			quest = WorldScene.AddQuest("01_Long", QuestStep.StepType.WAIT_MSG_EVENT);
			quest.IsSkippable = true;
			// The skip costs 5 gems. The theory gives exactly 5, which is spent down to 0, or 4,
			// which is refused, leaving the gems untouched and opening the store popup.
			quest.SkipCost = 5;
		});
		GameData.AddGems(gems);
		Device.Run("tap WorldHUD questButton");
		Device.Run("tap QuestMenu SkipQuestButton");
		Scene.Run(1f);
		Assert.Equal(skipped, quest.IsCompleted);
		Assert.Equal(skipped ? 0 : gems, GameData.Gems);
		Assert.Equal(!skipped, UIManager.Instance.IsPopupInStack("StorePopup"));
	}

	[Fact]
	public void DailyQuestsStartWhenTheStoryIsDoneAndTheirChestPaysThePrizeOnce()
	{
		WorldScene.Start(delegate
		{
			// A "DailyQuests" node under "Quests" with three pools, each holding one generic
			// ScareRabbit quest. Each quest is built under the quest manager by AddQuest and then
			// moved into its pool.
			Transform daily = new GameObject("DailyQuests").transform;
			daily.parent = GameObject.Find("Quests").transform;
			for (int p = 1; p <= 3; p++)
			{
				Transform pool = new GameObject("Pool_" + p).transform;
				pool.parent = daily;
				Quest q = WorldScene.AddQuest("Daily_Task" + p, QuestStep.StepType.GENERIC_TASK);
				q.transform.parent = pool;
				q.Steps[0].GenericStepType = QuestStep.GenericTaskTypes.ScareRabbit;
				// ItemToCollectCount is set to 1, making it the number of tasks needed. HasRewards
				// is off, so completion does not stop at a reward page.
				q.Steps[0].ItemToCollectCount = 1;
				q.Steps[0].HasRewards = false;
			}
		});
		QuestManager qm = QuestManager.Instance;
		Assert.True(qm.HasActiveDailyQuests());
		Assert.Equal(3, qm.ActiveQuests.Count);
		// All three daily quests wait for the same task type, so a single notification completes
		// them all.
		qm.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareRabbit);
		Scene.Run(1f);
		Assert.Equal(3, qm.CurrentDailyQuests.FindAll(delegate(Quest q) { return q.IsCompleted; }).Count);
		Assert.True(qm.HasCompletedAllDailyQuests());
		Device.Run("tap WorldHUD OpenQuestMenu");
		// Only the prefix of the countdown text is checked, so the seconds that pass during the
		// test do not affect the result.
		Assert.StartsWith("23:59:", WorldGame.Instance.QuestMenu.DailyQuestTimeText.text);
		// the closed chest shows; a tap on it pays the daily prize, and it shows collected after a reload
		Assert.Contains("TreasureChest_Closed", Device.Look());
		int gems = GameData.Gems;
		Device.Run("tap QuestMenu TreasureChest_Closed");
		// The expected prize is read from the game's configuration under "Daily_Gems_Prize"
		// instead of being written as a number.
		Assert.Equal(gems + (int)BeastQuestDataLoader.Instance.GetConfigValue("Daily_Gems_Prize"), GameData.Gems);
		// The reload runs the placement delegate again and rebuilds the pools. The menu must still
		// show the reward as collected, which comes from saved data.
		WorldScene.Reload();
		Device.Run("tap WorldHUD OpenQuestMenu");
		Assert.True(WorldGame.Instance.QuestMenu.RewardAcquired.activeSelf);
		Assert.False(WorldGame.Instance.QuestMenu.RewardClosed.activeSelf);
		// a day later the done quests (each pool's only one) come back as the new daily quests
		Device.Run("tap QuestMenu btClose");
		// DateTime ticks are 100-nanosecond units, so dividing by 10000 stores milliseconds. The
		// stored start time is 25 hours back, more than a day ago, so the next load treats the
		// dailies as expired.
		DataManager.SetGenericData("Nanookm_LastDailyStartTime", System.DateTime.Now.AddHours(-25).Ticks / 10000);
		WorldScene.Reload();
		// The quest manager is fetched again because the reload replaced the scene's objects.
		qm = QuestManager.Instance;
		Assert.Equal(3, qm.ActiveQuests.FindAll(delegate(Quest q) { return q.IsDailyQuest && !q.IsCompleted; }).Count);
		Assert.False(qm.HasCollectedDailyReward());
	}

	[Fact]
	public void QuestProgressIsKeptAcrossAReload()
	{
		Quest done = null;
		Quest half = null;
		// The delegate is kept in a variable and handed to Start. Reload runs it too, so after the
		// reload done and half refer to the rebuilt quests, and the checks show that progress was
		// restored from saved data.
		System.Action place = delegate
		{
			done = WorldScene.AddQuest("01_Done", QuestStep.StepType.WAIT_MSG_EVENT);
			done.Steps[0].WaitMsgEventString = "Done";
			half = WorldScene.AddQuest("02_Herbs", QuestStep.StepType.COLLECT_ITEM);
			half.Steps[0].ItemToCollect = Item.ItemID.ArcticHerb;
			half.Steps[0].ItemToCollectCount = 3;
		};
		WorldScene.Start(place);
		QuestManager.Instance.Notify("QuestMsgEvent", "Done");
		// One herb out of the three required leaves the second quest half done with ItemsCollected
		// at 1.
		QuestManager.Instance.Notify("CollectItem", Item.ItemID.ArcticHerb);
		Scene.Run(1f);
		WorldScene.Reload();
		Assert.True(done.IsCompleted);
		Assert.False(QuestManager.Instance.IsActive(done));
		Assert.Equal(1, half.Steps[0].ItemsCollected);
	}
}

public class TriggerTests
{
	[Fact]
	public void TeleportTriggerMovesThePlayerAndSavesTheGate()
	{
		WorldScene.Start(delegate
		{
			// The teleporter's child named TP_Cave marks the destination at (50, 1, 50). The
			// trigger refers to the destination only by that name.
			Transform tp = new GameObject("Teleporter").AddComponent<Teleporter>().transform;
			GameObject cave = new GameObject("TP_Cave");
			cave.transform.parent = tp;
			cave.transform.position = new Vector3(50f, 1f, 50f);
			TeleportTrigger t = WorldScene.Place<TeleportTrigger>("CaveDoor", new Vector3(0f, 1f, 10f), 2f);
			t.TP_Name = "TP_Cave";
			t.SaveTP = true;
			t.Deactivate = true;
		});
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Scene.Run(0.5f);
		// A 1.5-unit tolerance allows for the player settling after the teleport.
		Assert.InRange(Vector3.Distance(WorldGame.Instance.Player.transform.position, new Vector3(50f, 1f, 50f)), 0f, 1.5f);
		Assert.Equal("TP_Cave", GameData.LastGateName);
		// GameObject.Find skips inactive objects, so this passes whether Deactivate leaves the
		// trigger inactive or destroyed.
		Assert.False(GameObject.Find("CaveDoor") != null);
	}

	[Fact]
	public void ATeleportToASpotTheTeleporterLacksLeavesThePlayerInPlace()
	{
		WorldScene.Start(delegate { new GameObject("Teleporter").AddComponent<Teleporter>(); });
		Transform player = WorldGame.Instance.Player.transform;
		player.position = new Vector3(10f, 1f, 10f);
		// TP_Nowhere has no matching child under the teleporter. The player should stay within one
		// unit of (10, 1, 10).
		Teleporter.Instance.Teleport("TP_Nowhere", 0f, 0f, 0f);
		Scene.Run(0.5f);
		Assert.InRange(Vector3.Distance(player.position, new Vector3(10f, 1f, 10f)), 0f, 1f);
	}

	[Fact]
	public void CutsceneTriggerPlaysItsCutsceneAndGivesTheWorldBack()
	{
		Cutscene scene = null;
		WorldScene.Start(delegate
		{
			scene = new GameObject("BridgeCutscene").AddComponent<Cutscene>();
			// A one-second cutscene. Waiting 1.5 seconds lets it finish and hand control back to
			// the open-world gameplay.
			scene.duration = 1f;
			scene.nextGameplay = GameplaysManager.GameplayTypes.OpenWorld;
			CutsceneTrigger t = WorldScene.Place<CutsceneTrigger>("Bridge", new Vector3(0f, 1f, 10f), 2f);
			t.CutsceneToPlay = scene;
			t.DisableCollider = true;
		});
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Assert.True(CutscenesManager.Instance.InCutscene());
		Assert.Equal(GameplaysManager.GameplayTypes.Cutscene, GameplaysManager.Instance.currentGameplayType);
		// During the cutscene the player component is disabled, and it must be enabled again
		// afterwards.
		Assert.False(WorldGame.Instance.Player.enabled);
		Scene.Run(1.5f);
		Assert.False(CutscenesManager.Instance.InCutscene());
		Assert.True(WorldGame.Instance.Player.enabled);
		Assert.False(GameObject.Find("Bridge").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void ReachTriggerCompletesTheReachStepAndFiresItsSignal()
	{
		Quest quest = null;
		GameObject flag = null;
		WorldScene.Start(delegate
		{
			flag = new GameObject("Flag");
			ReachTrigger reach = WorldScene.Place<ReachTrigger>("Summit", new Vector3(0f, 1f, 10f), 2f);
			// The signal targets the flag's SetActive. The test does not assert on the flag.
			reach.OnReach = new SBS.Core.Signal();
			reach.OnReach.AddTarget(flag, "SetActive");
			quest = WorldScene.AddQuest("01_Climb", QuestStep.StepType.REACH);
			quest.Steps[0].ObjectToReach = reach.gameObject;
		});
		// Elenna walking in (not steered) counts for nothing
		WorldGame.Instance.ElennaNPC.transform.position = new Vector3(0f, 1f, 10f);
		Scene.Run(0.5f);
		Assert.False(quest.IsCompleted);
		// Elenna goes back to her starting spot, so that only the player's walk into the trigger
		// can complete the step.
		WorldGame.Instance.ElennaNPC.transform.position = new Vector3(3f, 1f, -3f);
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Scene.Run(0.5f);
		Assert.True(quest.IsCompleted);
		// The Summit trigger must be gone, as Find returns null for both inactive and destroyed
		// objects.
		Assert.False(GameObject.Find("Summit") != null);
	}

	[Fact]
	public void HabitatWakesItsEntitiesOnEnterAndPutsThemToSleepOnExit()
	{
		GameObject entity = null;
		Habitat habitat = null;
		WorldScene.Start(delegate
		{
			habitat = new GameObject("Forest").AddComponent<Habitat>();
			habitat.transform.parent = GameObject.Find("Habitats").transform;
			habitat.viewDistance = 80f;
			// The 10 × 4 × 10 trigger centred at z = 20 covers z from 15 to 25. Walking to z = 20
			// enters it, and walking to z = 40 leaves it.
			GameObject trigger = WorldScene.Place("ForestTrigger", new Vector3(0f, 1f, 20f), new Vector3(10f, 4f, 10f), true, typeof(HabitatTrigger));
			trigger.transform.parent = habitat.transform;
			entity = new GameObject("Wolf");
			// QuestRequirementForEntity.None is used, so no quest state stops the entity from
			// waking.
			entity.AddComponent<WorldEntity>().questRequirement = WorldEntity.QuestRequirementForEntity.None;
			entity.transform.parent = habitat.transform;
		});
		// The habitat's entity starts inactive until the player enters.
		Assert.False(entity.activeSelf);
		WorldScene.Walk(new Vector3(0f, 1f, 20f));
		Assert.True(entity.activeSelf);
		Assert.Equal(habitat, GameObject.Find("Habitats").GetComponent<HabitatsManager>().CurrentHabitat);
		// On entering, the camera's far clip plane is expected to be 120, a different value from
		// the habitat's viewDistance of 80.
		Assert.Equal(120f, Camera.main.farClipPlane);
		WorldScene.Walk(new Vector3(0f, 1f, 40f));
		Assert.False(entity.activeSelf);
	}

	[Fact]
	public void SecretPassageOpensWhileThePlayerIsInside()
	{
		MeshCollider wall = null;
		WorldScene.Start(delegate
		{
			// The box is a trigger used to detect the player. The MeshCollider added next is the
			// wall that SecretPassage switches off while the player is inside the box.
			GameObject go = WorldScene.Place("FakeWall", new Vector3(0f, 1f, 10f), new Vector3(4f, 4f, 1f), true);
			// A renderer with a null-shader material is added before SecretPassage, so the
			// component has a renderer on its object.
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			wall = go.AddComponent<MeshCollider>();
			go.AddComponent<SecretPassage>();
		});
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Assert.False(wall.enabled);
		WorldScene.Walk(new Vector3(0f, 1f, 20f));
		Assert.True(wall.enabled);
	}

	[Fact]
	public void TutorialsAreOffInThisBuildUntilTheDebugSwitchTurnsThemOn()
	{
		WorldScene.Start(delegate
		{
			WorldScene.Place<TutorialTrigger>("RunTutorialTrigger", new Vector3(0f, 1f, 10f), 2f).TutorialToShow = "MoveCamera_Tutorial";
			GameObject prefab = new GameObject("MoveCamera_Tutorial");
			prefab.AddComponent<Tutorial>().WorldID = "Any";
			EngineLoop.MarkAsPrefab(prefab);
			// The private m_Tutorials array on the TutorialsManager under "Managers" is replaced
			// by reflection. This makes the prefab the only tutorial it knows.
			typeof(TutorialsManager).GetField("m_Tutorials", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(GameObject.Find("Managers").GetComponent<TutorialsManager>(), new Tutorial[] { prefab.GetComponent<Tutorial>() });
		});
		// The tutorial trigger is already gone right after start, and walking to its spot shows
		// nothing.
		Assert.False(GameObject.Find("RunTutorialTrigger") != null);
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Assert.False(TutorialsManager.Instance.InTutorial);

		// The debug button on the world HUD starts the tutorial. One Next call ends it and marks
		// it as watched.
		Device.Run("tap WorldHUD Debug_Tutorial");
		Assert.True(TutorialsManager.Instance.InTutorial);
		Tutorial shown = UIRoot.Instance.GetComponentInChildren<Tutorial>();
		shown.Next();
		Scene.Run(0.2f);
		Assert.False(TutorialsManager.Instance.InTutorial);
		Assert.True(TutorialsManager.Instance.HasWatched("MoveCamera_Tutorial"));
		// TutorialsEnabled is static, so setting it here carries into any later test run in the
		// same process.
		TutorialsManager.TutorialsEnabled = true;
	}
}

public class CollectableTests
{
	// A tappable collectable in front of the player, as a scene holds one.
	static T PlaceCollectable<T>(string name, Item.ItemID id, int taps) where T : Collectable
	{
		// Placed 4 units in front of the player's start at (0, 1, 0), within tapping reach. The
		// Item component comes first, with the "model" child added before the collectable type and
		// a second Fill.
		GameObject go = WorldScene.Place(name, new Vector3(0f, 0.5f, 4f), Vector3.one, false, typeof(Item));
		new GameObject("model").transform.parent = go.transform;
		go.GetComponent<Item>().ID = id;
		T c = (T)SceneRules.Add(go, typeof(T));
		SceneRules.Fill(go);
		c.NumTaps = taps;
		// A Mask of 1 is set on each collectable.
		c.Mask = 1;
		return c;
	}

	[Fact]
	public void TappingAMoldPaysEachTapAndRespawns()
	{
		Collectable mold = null;
		WorldScene.Start(delegate
		{
			mold = PlaceCollectable<Collectable>("Mold", Item.ItemID.Mold, 2);
			// With NumTaps 2, the mold pays on each of two taps and disappears on the second.
			mold.RespawnTime = 1;
		});
		// in reach it shows its distance effect's particles
		Assert.NotNull(mold.GetComponentInChildren<ParticleSystem>());
		WorldScene.Tap(mold.gameObject);
		int paid = GameData.Gold + GameData.Gems + GameData.Potions;
		Assert.True(paid > 0);
		// A single tap gives 1 or 2 experience.
		Assert.InRange(GameData.PlayerExp, 1, 2);
		WorldScene.Tap(mold.gameObject);
		Assert.False(mold.gameObject.activeSelf);
		Assert.True(GameData.Gold + GameData.Gems + GameData.Potions > paid);
		// The wait is the manager's longest respawn time for tapped items plus 3 seconds, which is
		// long enough for the mold to reactivate whatever respawn time is picked.
		Scene.Run(GameplaysManager.Instance.RespawnTime_Max_Tapping_Items + 3f);
		Assert.True(mold.gameObject.activeSelf);
	}

	[Fact]
	public void AQuestItemIsCountedAndStaysCollectedAfterAReload()
	{
		Collectable log = null;
		Quest quest = null;
		WorldScene.Start(delegate
		{
			log = PlaceCollectable<Collectable>("PineLog", Item.ItemID.PineLog, 1);
			quest = WorldScene.AddQuest("01_Logs", QuestStep.StepType.COLLECT_ITEM);
			quest.Steps[0].ItemToCollect = Item.ItemID.PineLog;
			quest.Steps[0].ItemToCollectCount = 2;
		});
		// out of reach the tap does nothing
		WorldGame.Instance.Player.transform.position = new Vector3(0f, 1f, -10f);
		Scene.Run(0.5f);
		WorldScene.Tap(log.gameObject);
		Assert.True(log.gameObject.activeSelf);
		// Back at the start spot the log is in reach. One tap takes it and counts 1 of the 2 logs
		// needed.
		WorldGame.Instance.Player.transform.position = new Vector3(0f, 1f, 0f);
		Scene.Run(0.5f);
		WorldScene.Tap(log.gameObject);
		Assert.False(log.gameObject.activeSelf);
		Assert.Equal(1, quest.Steps[0].ItemsCollected);
		// The reload rebuilds the log and the quest through the delegate. The new log must start
		// taken and the new step must keep its count of 1, both restored from saved data.
		WorldScene.Reload();
		Assert.False(log.gameObject.activeSelf);
		Assert.Equal(1, quest.Steps[0].ItemsCollected);
	}

	[Fact]
	public void AQuestOnlyCollectableIsNotTakenOnceItsQuestIsDone()
	{
		Collectable log = null;
		Quest quest = null;
		WorldScene.Start(delegate
		{
			log = PlaceCollectable<Collectable>("PineLog", Item.ItemID.PineLog, 1);
			quest = WorldScene.AddQuest("01_Logs", QuestStep.StepType.WAIT_MSG_EVENT);
			quest.Steps[0].WaitMsgEventString = "Done";
			quest.Steps[0].HasRewards = false;
			// OnlyOnQuest ties the log to the quest. Once the quest is finished, a tap must leave
			// the log in place.
			log.OnlyOnQuest = quest;
		});
		Assert.True(QuestManager.Instance.IsActive(quest));
		QuestManager.Instance.Notify("QuestMsgEvent", "Done");
		Scene.Run(1.5f);
		Assert.False(QuestManager.Instance.IsActive(quest));
		WorldScene.Tap(log.gameObject);
		Assert.True(log.gameObject.activeSelf);
	}

	[Fact]
	public void AnArcticHerbHealsThePlayer()
	{
		ArcticHerb herb = null;
		WorldScene.Start(delegate { herb = PlaceCollectable<ArcticHerb>("Herb", Item.ItemID.ArcticHerb, 1); });
		Character tom = WorldGame.Instance.PlayerChar;
		// The herb's heal is shown by HP rising above the 10 it is set to here.
		tom.SetHp(10, tom.HpMax);
		WorldScene.Tap(herb.gameObject);
		Assert.True(tom.Hp > 10);
		Assert.False(herb.gameObject.activeSelf);
	}

	[Fact]
	public void AGoldBagPaysUntilItIsEmpty()
	{
		GameObject bag = null;
		WorldScene.Start(delegate
		{
			// The components are Item, OnTapSignal and GoldBag. OnTapSignal takes taps from up to
			// 6 units away, and the bag sits about 4 away. With Value 2, the first tap pays and
			// leaves the bag, and the second empties it.
			bag = WorldScene.Place("GoldBag", new Vector3(0f, 0.5f, 4f), Vector3.one, false, typeof(Item), typeof(OnTapSignal), typeof(GoldBag));
			bag.GetComponent<Item>().ID = Item.ItemID.GoldBag;
			bag.GetComponent<OnTapSignal>().Mask = 1;
			bag.GetComponent<OnTapSignal>().PlayerDistance = 6f;
			bag.GetComponent<GoldBag>().Value = 2;
		});
		WorldScene.Tap(bag);
		Assert.True(GameData.Gold + GameData.Gems + GameData.Potions > 0);
		Assert.True(bag.activeSelf);
		WorldScene.Tap(bag);
		Assert.False(bag.activeSelf);
	}

	[Fact]
	public void ATreasureChestOpensItsRewardPageAndStaysOpened()
	{
		TreasureChest chest = null;
		WorldScene.Start(delegate
		{
			// The chest is parented under this RewardData, whose two entries, 30 gold and 2 gems,
			// are expected in full after collecting.
			RewardData data = new GameObject("Treasure").AddComponent<RewardData>();
			data.Rewards = new RewardData.Reward[] { new RewardData.Reward(), new RewardData.Reward() };
			data.Rewards[0].ID = Item.ItemID.Gold;
			data.Rewards[0].Amount = 30;
			data.Rewards[1].ID = Item.ItemID.Gem;
			data.Rewards[1].Amount = 2;
			GameObject go = WorldScene.Place("Chest01", new Vector3(0f, 0.5f, 4f), Vector3.one, false, typeof(TreasureChest));
			go.transform.parent = data.transform;
			chest = go.GetComponent<TreasureChest>();
			chest.Mask = 1;
		});
		WorldScene.Tap(chest.gameObject, 3f);
		Device.Run("tap RewardPage btCollect");
		Assert.Equal(30, GameData.Gold);
		Assert.Equal(2, GameData.Gems);
		// The chest's saved key begins with the object's name "Chest01". The treasure count is
		// checked as the string "1".
		Assert.Equal("True", DataManager.GetGenericData("Chest01m_bOpened", false));
		Assert.Equal("1", DataManager.GetGenericData("NanookTreasuresCollected", 0));
	}

	[Fact]
	public void AScaredRabbitRunsOffAndCountsForItsQuest()
	{
		Quest quest = null;
		WorldScene.Start(delegate
		{
			// The rabbit needs a Rigidbody and an Animator on its "rabbit_mdl" child before
			// Critter is added and filled.
			GameObject rabbit = WorldScene.Place("Rabbit", new Vector3(0f, 0.5f, 8f), Vector3.one * 0.5f, false);
			rabbit.AddComponent<Rigidbody>();
			GameObject model = new GameObject("rabbit_mdl");
			model.transform.parent = rabbit.transform;
			model.AddComponent<Animator>();
			SceneRules.Add(rabbit, typeof(Critter));
			SceneRules.Fill(rabbit);
			rabbit.GetComponent<Critter>().SPEED = 2f;
			quest = WorldScene.AddQuest("01_Scare", QuestStep.StepType.GENERIC_TASK);
			quest.Steps[0].GenericStepType = QuestStep.GenericTaskTypes.ScareRabbit;
			quest.Steps[0].ItemToCollectCount = 1;
		});
		// Left alone for a second, the rabbit is not scared and the quest stays open.
		Scene.Run(1f);
		Assert.False(quest.IsCompleted);
		// The player is put 1 unit behind the rabbit and half a unit above it. The quest must
		// complete within three seconds.
		WorldGame.Instance.Player.transform.position = GameObject.Find("Rabbit").transform.position + new Vector3(0f, 0.5f, -1f);
		Scene.Run(3f);
		Assert.True(quest.IsCompleted);
	}

	[Theory]
	[InlineData("Jar", typeof(Jar), 1, 0)]
	[InlineData("Mosquito", typeof(Mosquito), -1, 0)]
	[InlineData("BlueMosquito", typeof(BlueMosquito), 0, 1)]
	[InlineData("Bat", typeof(BatTarget), -1, 0)]
	public void AnExplosionBreaksJarsAndDownsBatsAndMosquitos(string name, System.Type target, int gold, int gems)
	{
		GameObject go = null;
		Quest quest = null;
		WorldScene.Start(delegate
		{
			go = WorldScene.Place(name, new Vector3(0f, 3f, 10f), Vector3.one, true);
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.GetComponent<Rigidbody>().useGravity = false;
			SceneRules.Add(go, typeof(ArrowTarget));
			SceneRules.Add(go, target);
			SceneRules.Fill(go);
			// a level with arrow targets holds the bow challenges' manager that they notify
			new GameObject("BowChallengesManager").AddComponent<BowChallengesManager>();
			if (target == typeof(BatTarget))
			{
				go.GetComponent<BatTarget>().BatID = Character.ID.Mosquito;
				go.GetComponent<BatTarget>().GroundLayer = 1;
			}
			quest = WorldScene.AddQuest("01_Hunt", QuestStep.StepType.KILL);
			// Names starting with "Blue" need a BlueMosquito kill, and all others a Mosquito kill.
			// The Jar case still gets a quest, which must stay open.
			quest.Steps[0].CharID = name.StartsWith("Blue") ? Character.ID.BlueMosquito : Character.ID.Mosquito;
			quest.Steps[0].KillCount = 1;
		});
		// An object named "Explosion" is placed over the target after start, as a 2-unit trigger.
		WorldScene.Place("Explosion", new Vector3(0f, 3f, 10f), Vector3.one * 2f, true);
		Scene.Run(2f);
		if (gold >= 0)
		{
			Assert.Equal(gold, GameData.Gold);
		}
		Assert.Equal(gems, GameData.Gems);
		Assert.Equal(target != typeof(Jar), quest.IsCompleted);
		// Comparing with null is true for a destroyed Unity object, so this checks the target was
		// destroyed.
		Assert.True(go == null);
	}

	[Theory]
	[InlineData(typeof(Mosquito))]
	[InlineData(typeof(BlueMosquito))]
	[InlineData(typeof(BatTarget))]
	public void AWanderingFlyerHoversAtItsStartPointUntilItsFirstTarget(System.Type target)
	{
		WorldScene.Start();
		// This test places the flyer after Start returns rather than in a placement delegate.
		GameObject go = WorldScene.Place("Flyer", new Vector3(0f, 3f, 10f), Vector3.one, true);
		go.AddComponent<Rigidbody>().isKinematic = true;
		Component flyer = SceneRules.Add(go, target);
		SceneRules.Fill(go);
		// Wander and WanderSpeed are set by reflection because the component's type is a theory
		// parameter. Each tested type must have public fields with those names.
		target.GetField("Wander").SetValue(flyer, true);
		target.GetField("WanderSpeed").SetValue(flyer, 2f);
		Scene.Run(0.5f);
		// With wandering on, half a second later the flyer must still be within 0.1 units of where
		// it was placed.
		Assert.True(Vector3.Distance(new Vector3(0f, 3f, 10f), go.transform.position) < 0.1f);
	}
}

public class WorldObjectTests
{
	static Teleporter PlaceTeleporter(string spot, Vector3 pos)
	{
		// An existing Teleporter is reused, so several spots can be added under one. Each spot is
		// a child named after it.
		Teleporter tp = Object.FindObjectOfType<Teleporter>() ?? new GameObject("Teleporter").AddComponent<Teleporter>();
		GameObject go = new GameObject(spot);
		go.transform.parent = tp.transform;
		go.transform.position = pos;
		return tp;
	}

	[Fact]
	public void DialogLinesAdvanceOnSkipAndCallTheirFunctionAtTheClose()
	{
		Dialog first = null;
		WorldScene.Start(delegate
		{
			first = new GameObject("Warning").AddComponent<Dialog>();
			first.Duration = 10f;
			first.DialogText = "dlg_warning";
			first.NextDialog = new GameObject("Warning2").AddComponent<Dialog>();
			first.NextDialog.Duration = 10f;
			first.NextDialog.DialogText = "dlg_warning2";
			// With OnCloseDialog set, UIRoot's OpenPopup is called with "AchievementsMenu" only
			// when the dialog closes. The first skip only advances to the second line.
			first.TriggerSpecificEvent = true;
			first.OnCloseDialog = true;
			first.Caller = GameObject.Find("UIRoot");
			first.FunctionName = "OpenPopup";
			first.Params = "AchievementsMenu";
			WorldScene.Place<DialogTrigger>("Talk", new Vector3(0f, 1f, 10f), 2f).DialogToShow = first;
		});
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Assert.True(DialogsManager.Instance.IsInDialog);
		// While a dialog is shown, the world cannot be interacted with.
		Assert.False(WorldGame.CanInteractWithWorld());
		UITextField text = WorldGame.Instance.GenericHUD.transform.Find("AnimatedBottomCenterAnchor/DialogCharacter/animation/txtObj/tfDialogTextChar").GetComponent<UITextField>();
		Device.Run("tap GenericHUD SkipButton");
		Assert.Equal("dlg_warning2", text.text);
		Assert.False(UIManager.Instance.IsPopupInStack("AchievementsMenu"));
		Device.Run("tap GenericHUD SkipButton");
		Assert.False(DialogsManager.Instance.IsInDialog);
		Assert.True(UIManager.Instance.IsPopupInStack("AchievementsMenu"));
	}

	[Fact]
	public void AduroChestOpensItsHudWhoseCloseButtonLeavesIt()
	{
		WorldScene.Start();
		GameObject chest = MinigameScene.Asleep(null, "AduroChest", new Vector3(0f, 1f, -3f), typeof(BoxCollider), typeof(AduroMagicChest));
		// All mask bits are set. The aura, the model with its inner aura and the camera are added
		// as children while the chest is inactive, and the chest is activated after them.
		chest.GetComponent<AduroMagicChest>().Mask = ~0;
		MinigameScene.Child(chest, "aura", Vector3.zero);
		MinigameScene.Child(MinigameScene.Child(chest, "treasure_chest_model", Vector3.zero, typeof(Animation)), "inner_aura", Vector3.zero);
		MinigameScene.Child(chest, "camera", Vector3.zero);
		chest.SetActive(true);
		Scene.Run(0.6f);
		// A settle time of 2.5 seconds gives the chest time to open its HUD.
		WorldScene.Tap(chest, 2.5f);
		Assert.Equal("MagicChestHUD", Device.ActivePageName());
		Device.Run("tap MagicChestHUD btClose");
		Assert.Equal("WorldHUD", Device.ActivePageName());
	}

	[Theory]
	[InlineData("ConfirmButton", true)]
	[InlineData("CancelButton", false)]
	public void TravelSpotAsksThenTakesThePlayerThere(string answer, bool travels)
	{
		TravelSpot spot = null;
		WorldScene.Start(delegate
		{
			// The harbour spot is at x = 80. Ending past x = 70 shows the player travelled, and it
			// must happen only on ConfirmButton.
			PlaceTeleporter("TP_Harbour", new Vector3(80f, 1f, 0f));
			spot = WorldScene.Place<TravelSpot>("Raft", new Vector3(0f, 0.5f, 5f), 1f, false);
			spot.TP_Destination = "TP_Harbour";
			spot.Mask = 1;
			spot.TravelCostType = Item.ItemID.Gold;
		});
		WorldScene.Tap(spot.gameObject);
		Assert.Contains("ConfirmPopup", Device.Look());
		Device.Run("tap ConfirmPopup " + answer);
		Scene.Run(2f);
		Assert.Equal(travels, WorldGame.Instance.Player.transform.position.x > 70f);
		Assert.DoesNotContain("ConfirmPopup", Device.Look());
	}

	[Fact]
	public void RestTentHealsForGoldOrSaysThePlayerIsFit()
	{
		RestTent tent = null;
		WorldScene.Start(delegate
		{
			tent = WorldScene.Place<RestTent>("Tent", new Vector3(0f, 0.5f, 5f), 1f, false);
			tent.Mask = 1;
			// The "FullHealth" dialog is what the tent shows when tapped while the player is at
			// full HP.
			new GameObject("FullHealth").AddComponent<Dialog>().Duration = 1f;
		});
		WorldScene.Tap(tent.gameObject);
		Assert.True(DialogsManager.Instance.IsInDialog);
		Scene.Run(1.5f);
		Character tom = WorldGame.Instance.PlayerChar;
		tom.SetHp(10, tom.HpMax);
		// After a confirmed rest the player is at full HP and the gold is 100 minus the config
		// value "Rest_Cost_Level1".
		GameData.AddGold(100);
		WorldScene.Tap(tent.gameObject);
		Device.Run("tap ConfirmPopup ConfirmButton");
		Scene.Run(5f);
		Assert.Equal(tom.HpMax, tom.Hp);
		Assert.Equal(100 - (int)BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level1"), GameData.Gold);
	}

	[Fact]
	public void SecretWallGivesWayAfterItsTapsForGood()
	{
		GameObject wall = null;
		System.Action place = delegate
		{
			wall = WorldScene.Place("SecretWall", new Vector3(0f, 1f, 5f), Vector3.one * 2f, false, typeof(OnTapEvent), typeof(SecretWall));
			wall.GetComponent<OnTapEvent>().Mask = 1;
			wall.GetComponent<OnTapEvent>().PlayerDistance = 8f;
			wall.GetComponent<OnTapEvent>().Caller = wall;
			wall.GetComponent<OnTapEvent>().Function = "OnTapSecretWall";
			// Each tap calls OnTapSecretWall on the wall through OnTapEvent, which reacts within 8
			// units. After two taps the wall must be destroyed and its "reward" child found
			// active.
			wall.GetComponent<SecretWall>().RequiredTaps = 2;
			new GameObject("reward").transform.parent = wall.transform;
		};
		WorldScene.Start(place);
		WorldScene.Tap(wall);
		Assert.True(wall != null);
		WorldScene.Tap(wall);
		Assert.True(wall == null);
		Assert.True(GameObject.Find("reward").activeInHierarchy);
		// The reload runs the delegate and places a new wall. That wall must be gone at once, so
		// the break was saved.
		WorldScene.Reload();
		Assert.True(wall == null);
	}

	[Fact]
	public void EndOfDemoShowsTheFinalRewardPageAndPlayAgainWipesProgress()
	{
		WorldScene.Start(delegate
		{
			PlaceTeleporter("TP_BaseCamp", new Vector3(0f, 1f, -20f));
			WorldScene.Place<EndWebDemoTrigger>("DemoEnd", new Vector3(0f, 1f, 10f), 2f);
		});
		// The gold is saved before the demo ends.
		GameData.AddGold(50);
		DataManager.SavePlayerData();
		WorldScene.Walk(new Vector3(0f, 1f, 10f));
		Scene.Run(5f);
		Assert.Equal("FinalRewardWebPage", Device.ActivePageName());
		Assert.False(WorldGame.Instance.Player.enabled);
		// The player ends on the TP_BaseCamp spot at z = -20 (plus or minus 1), disabled, with the
		// final reward page showing.
		Assert.InRange(WorldGame.Instance.Player.transform.position.z, -21f, -19f);
		Assert.Equal("True", DataManager.GetGenericData("Movement_TutorialWebPopupWatched", false));
		Device.Run("tap FinalRewardWebPage btPlayAgain");
		// Play again clears the saved flag for the watched movement tutorial.
		Assert.Equal("False", DataManager.GetGenericData("Movement_TutorialWebPopupWatched", false));
	}

	[Fact]
	public void EffectsComeFromAPoolAndGoBackWhenSwitchedOff()
	{
		WorldScene.Start();
		GameObject prefab = new GameObject("Sparkle");
		EngineLoop.MarkAsPrefab(prefab);
		// Two effects drawn from the same prefab at the same time must be distinct objects. One
		// lives 100 seconds and the other 0.5 seconds.
		GameObject kept = Effects.AddCachedEffect(Vector3.zero, prefab, 100f);
		GameObject timed = Effects.AddCachedEffect(Vector3.one, prefab, 0.5f);
		Assert.NotSame(kept, timed);
		Assert.True(timed.activeSelf);
		Scene.Run(1f);
		Assert.False(timed.activeSelf);
		Assert.True(kept.activeSelf);
		// The timed effect, switched off by its lifetime, is handed out again. The kept effect is
		// handed out next after being switched off by hand.
		Assert.Same(timed, Effects.AddCachedEffect(Vector3.zero, prefab, 1f));
		kept.SetActive(false);
		Assert.Same(kept, Effects.AddCachedEffect(Vector3.zero, prefab, 1f));
		EffectsManager.Instance.AddCollectEffect(Vector3.one);
		// The collect effect adds more objects under the effects placeholder, which then holds
		// more than the two pooled ones.
		Assert.True(Effects.Instance.EffectsPlaceholder.childCount > 2);
	}
}
