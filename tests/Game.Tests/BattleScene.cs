/*
 * Test helper: boots through the start (play's levels), taps Play, and places a battle as a level
 * would hold one: a MonsterSpawner with its BattleTrigger child, the battle object (BattleData,
 * MinionFightDirector) with one slice, the beast and two minions under it (Character,
 * BeastFightLogic, CharacterAnimator, CharacterScriptedMovement, BeastSounds), and the intro, final
 * and after-reward cutscenes. Console output is kept so that a test can look for exceptions.
 */
using System;
using System.IO;
using UnityEngine;

public class BattleScene
{
	public GameObject Spawner, Trigger, Battle, Beast, MinionLeft, MinionRight, Player;
	public MonsterSpawner SpawnerComp;
	public BattleData Data;
	public MinionFightDirector Director;
	public Character BeastChar, PlayerChar;
	public Cutscene Intro, Final, AfterReward;
	public AttackMoveData Attack, MinionAttack;
	public QuestStep KillStep;
	public StringWriter Log = new StringWriter();

	public static BattleScene Place(int minions)
	{
		BattleScene s = new BattleScene();
		Scene.Reset();
		// a fresh start: a test before may have left the start page's fade flag up
		UIStartPage.IsFading = false;
		Console.SetOut(s.Log);
		Program.Boot(Application.persistentDataPath);
		// what the world scene holds: the logics' gameplays, the ground, the prologue quest
		s.Player = GameManager.Instance.playerGO;
		s.PlayerChar = s.Player.GetComponent<Character>();
		GameObject.Find("Main Camera").GetComponent<WorldCamera>().gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
		GameObject ground = Child(null, "Ground", new Vector3(0f, -0.5f, 0f));
		ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		s.Player.transform.position = new Vector3(0f, 1f, 0f);
		Child(GameObject.Find("QuestManager"), "00_FollowNanookFootprints", Vector3.zero).AddComponent<Quest>().QuestRequirements = new System.Collections.Generic.List<Quest>();
		PlaceWorld();
		Device.Run("tap StartPage btPlay");
		// a quest that asks for Nanook's defeat, as the quest manager holds its quests
		GameObject hunt = Child(GameObject.Find("QuestManager"), "01_Hunt", Vector3.zero);
		hunt.SetActive(false);
		Quest quest = hunt.AddComponent<Quest>();
		quest.QuestRequirements = new System.Collections.Generic.List<Quest>();
		s.KillStep = hunt.AddComponent<QuestStep>();
		s.KillStep.Type = QuestStep.StepType.KILL;
		s.KillStep.CharID = Character.ID.Nanook;
		s.KillStep.KillCount = 1;
		quest.Steps.Add(s.KillStep);
		hunt.SetActive(true);
		QuestManager.Instance.NormalQuests.Add(quest);
		QuestManager.Instance.Quests.Add(quest);
		QuestManager.Instance.StartAvailableQuests();
		WorldScene.ClosePopups();
		s.Build(minions);
		s.Log.GetStringBuilder().Clear();
		return s;
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPos)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = localPos;
		return go;
	}

	// the teleporter and the habitat the battle stands in, with its death teleport point
	static void PlaceWorld()
	{
		WorldGame.Instance.ElennaNPC.transform.position = new Vector3(3f, 1f, -3f);
		GameObject teleporter = Child(null, "Teleporter", Vector3.zero);
		teleporter.AddComponent<Teleporter>();
		Habitat habitat = Child(HabitatsManager.Instance.gameObject, "Habitat", Vector3.zero).AddComponent<Habitat>();
		habitat.deathTeleportTP = Child(teleporter, "TP_Camp", new Vector3(-20f, 1f, 0f));
		HabitatsManager.Instance.SendMessage("OnSetCurrentHabitat", habitat);
	}

	public static AttackMoveData NewAttack(int damage, int shieldDamage, Character.EvadeDirections correctEvade)
	{
		AttackMoveData a = new AttackMoveData();
		a.damage = damage;
		a.shieldDamage = shieldDamage;
		a.correctEvade = correctEvade;
		a.chargeSpeed = a.attackSpeed = a.returnSpeed = 1f;
		a.chargeWaitTime = 0.2f;
		return a;
	}

	Cutscene NewCutscene(string name, GameplaysManager.GameplayTypes next)
	{
		Cutscene c = Child(Spawner, name, Vector3.zero).AddComponent<Cutscene>();
		c.nextGameplay = next;
		c.duration = 1f;
		return c;
	}

	GameObject NewFighter(string name, Vector3 localPos, int hp)
	{
		GameObject go = Child(Battle, name, localPos);
		Child(go, "model", Vector3.zero).AddComponent<Animator>();
		go.AddComponent<Character>().startHp = hp;
		go.AddComponent<BeastFightLogic>().gameplayType = GameplaysManager.GameplayTypes.Fight;
		go.AddComponent<CharacterAnimator>();
		go.AddComponent<CharacterScriptedMovement>();
		go.AddComponent<LogicsManager>();
		Prefabs.Clips(go.AddComponent<BeastSounds>());
		return go;
	}

	void Build(int minions)
	{
		Vector3 at = Player.transform.position + new Vector3(0f, 0f, 10f);
		Spawner = Child(null, "MonsterSpawner", at);
		Spawner.SetActive(false);
		Trigger = Child(Spawner, "BattleTrigger", Vector3.zero);
		Trigger.AddComponent<BattleTrigger>();
		BoxCollider box = Trigger.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 2f, 2f);

		Battle = Child(Spawner, "Battle", Vector3.zero);
		Data = Battle.AddComponent<BattleData>();
		Data.basicXP = 100;
		Data.basicCoins = 50;
		Beast = NewFighter("Beast", new Vector3(0f, 0f, 4f), 200);
		BeastChar = Beast.GetComponent<Character>();
		BeastChar.id = Character.ID.Nanook;
		MinionLeft = NewFighter("MinionLeft", new Vector3(-3f, 0f, 3f), 30);
		MinionRight = NewFighter("MinionRight", new Vector3(3f, 0f, 3f), 30);
		MinionAttack = NewAttack(5, 5, Character.EvadeDirections.None);
		MinionLeft.GetComponent<BeastFightLogic>().minionAttack = MinionAttack;
		MinionRight.GetComponent<BeastFightLogic>().minionAttack = MinionAttack;
		Data.mainBeastGO = Beast;
		Data.minionLeft = MinionLeft;
		Data.minionRight = MinionRight;

		Attack = NewAttack(10, 4, Character.EvadeDirections.Left);
		BattleSliceData slice = new BattleSliceData();
		slice.playerPosTr = Child(Battle, "PlayerPos", Vector3.zero).transform;
		slice.beastPosTr = Child(Battle, "BeastPos", new Vector3(0f, 0f, 4f)).transform;
		MoveSequence sequence = new MoveSequence();
		sequence.moves = new MoveData[] { Attack };
		slice.moveSequences = new MoveSequence[] { sequence };
		Data.slices = new BattleSliceData[] { slice };

		Director = Battle.AddComponent<MinionFightDirector>();
		Director.attackSequence = new MinionAttacksSequence();
		Director.attackSequence.attacks = new GameplaysManager.MinionAttackTypes[] { GameplaysManager.MinionAttackTypes.SingleCompanion };

		Intro = NewCutscene("cutscene_intro", GameplaysManager.GameplayTypes.Fight);
		Final = NewCutscene("cutscene_final", GameplaysManager.GameplayTypes.OpenWorld);
		AfterReward = NewCutscene("cutscene_after_reward", GameplaysManager.GameplayTypes.None);
		Data.introCutscene = Intro;
		Data.finalCutscene = Final;

		SpawnerComp = Spawner.AddComponent<MonsterSpawner>();
		SpawnerComp.battleTrigger = Trigger;
		SpawnerComp.cutsceneAfterReward = AfterReward;
		SpawnerComp.objectsToHide = new GameObject[0];
		SpawnerComp.minMinions = minions;
		SpawnerComp.maxMinions = minions;
		SpawnerComp.difficulty = MonsterSpawner.SpawnDifficulty.easy;
		Spawner.SetActive(true);
		Scene.Run(0.2f);
	}

	/// <summary>
	/// A second slice, reached when the first one's condition is met, through a cutscene.
	/// </summary>
	public void AddSlice(GameplaysManager.GameplayChangeConditions condition, float value)
	{
		BattleSliceData first = Data.slices[0];
		first.changeCondition = condition;
		first.changeValue = value;
		first.changeCutscene = NewCutscene("cutscene_slice", GameplaysManager.GameplayTypes.Fight);
		first.changeCutscene.mustChangeSlice = true;
		BattleSliceData second = new BattleSliceData();
		second.playerPosTr = first.playerPosTr;
		second.beastPosTr = first.beastPosTr;
		Data.slices = new BattleSliceData[] { first, second };
	}

	/// <summary>
	/// The player walks into the battle trigger.
	/// </summary>
	public void Enter()
	{
		Player.transform.position = Trigger.transform.position;
		Scene.Run(0.1f);
	}

	/// <summary>
	/// Enters the battle and lets the intro cutscene play out into the fight.
	/// </summary>
	public void StartFight()
	{
		Enter();
		Scene.Run(Intro.duration + 0.2f);
	}

	public string Exceptions()
	{
		string all = Log.ToString();
		int i = all.IndexOf("Exception:");
		return i < 0 ? "" : all.Substring(i, Math.Min(1500, all.Length - i));
	}

	public GameplaysManager.GameplayTypes Gameplay
	{
		get { return GameplaysManager.Instance.currentGameplayType; }
	}
}
