/*
 * Test helper for the minigames: boots through the start program, taps Play into the world, then
 * places the minigame's objects as a level would hold them (components filled by the start's scene
 * rule), taps objects in the world through the main camera, and sets private serialized fields.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class MinigameScene
{
	// The start, into the named world: Nanook by the start page's Play as the open world's tests
	// enter it, another world as the world map's Play goes there (through the loading level).
	public static void Boot(string world)
	{
		if (world == "Nanook")
		{
			WorldScene.Start();
			return;
		}
		Scene.Reset();
		Program.Boot(Application.persistentDataPath);
		// a player who has seen the world's opening before
		GameData.SepronStarted = true;
		GameData.EposStarted = true;
		UIStartPage.ChangedScene = true;
		LoadingScreen.LevelToLoad = world;
		Application.LoadLevel("loading");
		RunUntil(delegate() { return Application.loadedLevelName == world && Device.ActivePageName() != ""; }, 30f);
		// the level's player and camera are the open world's logic and camera
		GameObject.FindGameObjectWithTag("Player").GetComponent<WorldPlayer>().gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
		Camera.main.GetComponent<WorldCamera>().gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
		if (Device.ActivePageName() == "StartPage")
		{
			Device.Run("tap StartPage btPlay");
		}
		Scene.Run(2.5f);
		// the world's quest menu and the first-visit movement tutorial show; the player closes them
		if (UIRoot.Instance.IsOpen("QuestMenu"))
		{
			Device.Run("tap QuestMenu OnCloseClick");
		}
		Device.Run("tap Movement_TutorialWebPopup OnCloseClick");
		// WorldPlayer.OnEnable stops at the prologue quest no level holds (world.md B5) before it
		// switches the player's controller on
		WorldGame.Instance.Player.GetComponent<CharacterController>().enabled = true;
	}

	// An object at pos holding the named components, woken with its fields filled.
	public static GameObject Place(string name, Vector3 pos, params Type[] components)
	{
		return Child(null, name, pos, components);
	}

	// The same under a parent (null: at the root), placed before it wakes.
	public static GameObject Child(GameObject parent, string name, Vector3 localPos, params Type[] components)
	{
		GameObject go = Asleep(parent, name, localPos, components);
		go.SetActive(true);
		return go;
	}

	// The same, kept asleep until the caller has set its values and wakes it.
	public static GameObject Asleep(GameObject parent, string name, Vector3 localPos, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.localPosition = localPos;
		foreach (Type t in components)
		{
			SceneRules.Add(go, t);
		}
		SceneRules.Fill(go);
		return go;
	}

	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	// A tap on the screen where the main camera, turned toward it, sees the object.
	public static void Tap(GameObject target, Vector3 from)
	{
		Camera cam = Camera.main;
		cam.transform.position = from;
		cam.transform.LookAt(target.transform.position);
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Input.SetMouseButton(0, true);
		EngineLoop.Step(1f / 30f);
		Input.SetMouseButton(0, false);
		EngineLoop.Step(1f / 30f);
	}

	// A tap on a screen's button that lets the game run only a frame after it.
	public static void TapQuick(string screen, string button)
	{
		float settle = Device.Settle;
		Device.Settle = 0f;
		try
		{
			Device.Run("tap " + screen + " " + button);
		}
		finally
		{
			Device.Settle = settle;
		}
	}

	// Runs until the condition holds or the seconds pass; says whether it held.
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			if (done())
			{
				return true;
			}
			EngineLoop.Step(1f / 30f);
		}
		return done();
	}
}
