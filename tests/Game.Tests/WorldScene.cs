/*
 * Test helper: the open world as its scene would hold it. Start boots through play's Levels with
 * world content placed while the level is built (the prologue quest and its cutscene, the ground,
 * and whatever the test places; the level's Elenna stands by the player), then taps Play. The Place
 * helpers put the first commit's components on GameObjects as a scene would; Tap clicks an object
 * through the main camera.
 */
using System;
using UnityEngine;

public static class WorldScene
{
	public static Quest Prologue;

	static Action content;

	public static void Start(Action place = null)
	{
		content = place;
		Scene.Reset();
		Collectable.ms_GlobalUpdateTimer = 0f;
		Levels.PlaceContent = Content;
		Program.Boot(Application.persistentDataPath);
		Levels.PlaceContent = null;
		Enter();
	}

	// Loads the world level again, as the game does after quitting to the start page, and enters it.
	public static void Reload()
	{
		Levels.PlaceContent = Content;
		Application.LoadLevel(Application.loadedLevelName);
		Scene.Run(2f);
		Levels.PlaceContent = null;
		Enter();
	}

	static void Content()
	{
		Place("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f), false);
		GameObject cam = GameObject.Find("Main Camera");
		WorldCamera wc = cam.GetComponent<WorldCamera>();
		wc.Distance = 6f;
		wc.Height = 2f;
		wc.Damping = 10f;
		wc.MinY = -30f;
		wc.MaxY = 60f;
		wc.MinX = -10f;
		wc.MaxX = 10f;
		GameObject.Find("Player").transform.position = new Vector3(0f, 1f, 0f);
		GameObject.Find("Elenna").transform.position = new Vector3(3f, 1f, -3f);
		// the prologue: a cutscene that unlocks the first quest, which only needs to be shown
		UnityEngine.Object.DestroyImmediate(GameObject.Find("00_FollowNanookFootprints"));
		Prologue = AddQuest("00_FollowNanookFootprints", QuestStep.StepType.FILLER);
		Cutscene prologue = new GameObject("PrologueCutscene").AddComponent<Cutscene>();
		prologue.duration = 0.5f;
		prologue.nextGameplay = GameplaysManager.GameplayTypes.OpenWorld;
		prologue.activateQuestAtEnd = Prologue;
		UnityEngine.Object.FindObjectOfType<UIStartPage>().PrologueCutscene = prologue;
		if (content != null)
		{
			content();
		}
	}

	static void Enter()
	{
		Device.Run("tap StartPage btPlay");
		ClosePopups();
	}

	// The quest menu opens with the first quests and the movement help 2 s in: the player closes them.
	public static void ClosePopups()
	{
		Scene.Run(2.5f);
		for (int i = 0; i < 2; i++)
		{
			foreach (string popup in new string[] { "QuestMenu", "Movement_TutorialWebPopup" })
			{
				if (UIManager.Instance.IsPopupInStack(popup))
				{
					Device.Run("tap " + popup + " btClose");
				}
			}
		}
	}

	// A quest under the quest manager with one step of each type given, in order.
	public static Quest AddQuest(string name, params QuestStep.StepType[] steps)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = GameObject.Find("QuestManager").transform;
		Quest q = go.AddComponent<Quest>();
		q.QuestRequirements = new System.Collections.Generic.List<Quest>();
		foreach (QuestStep.StepType type in steps)
		{
			QuestStep s = go.AddComponent<QuestStep>();
			s.Type = type;
			s.StepName = name;
			s.HasRewards = true;
			q.Steps.Add(s);
		}
		return q;
	}

	// A box collider (a trigger or a solid) at pos, with the given scripts, filled by the scene rule.
	public static GameObject Place(string name, Vector3 pos, Vector3 size, bool trigger, params Type[] scripts)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		foreach (Type t in scripts)
		{
			SceneRules.Add(go, t);
		}
		SceneRules.Fill(go);
		return go;
	}

	public static T Place<T>(string name, Vector3 pos, float size = 1f, bool trigger = true) where T : Component
	{
		return Place(name, pos, Vector3.one * size, trigger, typeof(T)).GetComponent<T>();
	}

	// Clicks the object's centre on screen through the main camera, then lets the game run.
	public static void Tap(GameObject go, float settle = 0.5f)
	{
		Camera cam = Camera.main;
		Vector3 v = cam.WorldToViewportPoint(go.transform.position);
		Rect r = cam.pixelRect;
		Input.SetMousePosition(new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, 0f));
		Scene.Run(0.04f);
		Input.SetMouseButton(0, true);
		Scene.Run(0.1f);
		Input.SetMouseButton(0, false);
		Scene.Run(settle);
	}

	// Walks the player by teleporting him next to pos and moving him onto it through his controller.
	public static void Walk(Vector3 pos)
	{
		Transform player = WorldGame.Instance.Player.transform;
		player.position = pos - Vector3.forward * 2f;
		WorldGame.Instance.Player.GetController().Move(Vector3.forward * 2f);
		Scene.Run(0.2f);
	}
}
