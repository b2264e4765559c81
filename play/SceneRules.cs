/*
 * The scene rule of the start. The engine's scenes are not in the repo, so what a scene would hold
 * in the serialized fields the scripts read is made here by one generic rule: a reference field
 * shown in the inspector gets a child object named after the field (but for the few fields that the
 * scripts set and test for null: state of their own), holding a component of the field's type (a
 * blank object for a GameObject field, a blank prefab for a field named as one, a blank asset for a
 * clip, material or text). A child the scripts look up by name under an object that this rule or
 * the level made, and a component they ask of an object made by this rule (or a copy of a made
 * prefab), are made the same way when first asked for, and so is a clip the scripts ask of an
 * animation (a blank one, over at once). World content (quests, dialogs, cutscenes, battles, NPCs,
 * chests, music sequences) is not made: a field of such a type stays empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneRules
{
	static readonly HashSet<GameObject> made = new HashSet<GameObject>();
	// the objects the level built: children are made under them too
	static readonly HashSet<GameObject> built = new HashSet<GameObject>();
	// the fields the scripts set and test for null themselves (Class.field)
	static readonly HashSet<string> ownState = new HashSet<string>
	{
		"BeastEffects.beastTr", "Collectable.gfxMdl", "Effects.EffectsPlaceholder", "GameManager.currentBattleGO",
		"HabitatsManager.CurrentHabitat", "OnTapEvent.Caller", "StageLoader.LoadingText", "TimeManager.MasterSource",
		"UIManager.UITimeSource"
	};
	static readonly Type[] worldContent =
	{
		typeof(Quest), typeof(QuestStep), typeof(Dialog), typeof(Cutscene), typeof(TitleCutscene), typeof(BattleTrigger),
		typeof(MonsterSpawner), typeof(ArtifactsChest), typeof(AduroMagicChest), typeof(AudioSequence)
	};
	static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

	public static void Install()
	{
		Transform.MissingChild = MakeChild;
		GameObject.MissingComponent = MakeComponent;
		Animation.MissingClip = MakeClip;
	}

	static AnimationClip MakeClip(Animation animation, string name)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		return clip;
	}

	// Fills a root object that the level built, under which children may be made.
	public static void FillLevel(GameObject root)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			built.Add(t.gameObject);
		}
		Fill(root);
	}

	// Fills the fields of every script under root, as its scene would have.
	public static void Fill(GameObject root)
	{
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			Fill(mb, 0);
		}
	}

	static void Fill(Component c, int depth)
	{
		if (depth > 4 || !(c is MonoBehaviour) || c.GetType().Assembly == typeof(GameObject).Assembly)
		{
			return;
		}
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool shown = (f.IsPublic && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector), false)) || f.IsDefined(typeof(SerializeField), false);
				if (!shown || f.IsInitOnly || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null || ownState.Contains(t.Name + "." + f.Name))
				{
					continue;
				}
				UnityEngine.Object value = Make(c.transform, f.Name, f.FieldType, depth);
				if (value != null)
				{
					f.SetValue(c, value);
				}
			}
		}
	}

	static UnityEngine.Object Make(Transform parent, string name, Type type, int depth)
	{
		if (type == typeof(GameObject))
		{
			if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				GameObject prefab = new GameObject(name);
				EngineLoop.MarkAsPrefab(prefab);
				prefab.AddComponent<MadePrefab>();
				return prefab;
			}
			return NewChild(parent, name);
		}
		if (type == typeof(Transform))
		{
			return NewChild(parent, name).transform;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			Type concrete = Concrete(type);
			return concrete == null ? null : Add(NewChild(parent, name), concrete, depth);
		}
		if (type == typeof(TextAsset))
		{
			return new TextAsset("");
		}
		if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
		{
			return null;
		}
		UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
		asset.name = name;
		return asset;
	}

	static Type Concrete(Type type)
	{
		if (type == typeof(Collider))
		{
			return typeof(BoxCollider);
		}
		if (type == typeof(Renderer))
		{
			return typeof(MeshRenderer);
		}
		foreach (Type content in worldContent)
		{
			if (content.IsAssignableFrom(type))
			{
				return null;
			}
		}
		return type.IsAbstract || type.IsInterface || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) ? null : type;
	}

	public static Component Add(GameObject go, Type type, int depth = 99)
	{
		// held inactive while it is filled, so that it wakes with its fields set
		bool active = go.activeSelf;
		go.SetActive(false);
		Component c = (Component)addComponent.MakeGenericMethod(type).Invoke(go, null);
		Animation anim = c as Animation;
		if (anim != null)
		{
			// an animation in a scene holds its clip
			AnimationClip clip = new AnimationClip();
			clip.name = go.name;
			anim.AddClip(clip, clip.name);
			anim.clip = clip;
		}
		Fill(c, depth + 1);
		go.SetActive(active);
		return c;
	}

	static GameObject NewChild(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		made.Add(go);
		return go;
	}

	static Transform MakeChild(Transform t, string path)
	{
		foreach (string part in path.Split('/'))
		{
			if (!Made(t.gameObject))
			{
				return null;
			}
			Transform next = null;
			foreach (Transform child in t)
			{
				if (child.name == part)
				{
					next = child;
					break;
				}
			}
			t = next != null ? next : NewChild(t, part).transform;
		}
		return t;
	}

	// made by this rule or the level, or a part of a made prefab or of a copy of one (renamed or not)
	static bool Made(GameObject go)
	{
		if (made.Contains(go) || built.Contains(go))
		{
			return true;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponents<MadePrefab>().Length > 0)
			{
				return true;
			}
		}
		return false;
	}

	// Marks a prefab this rule made; its copies carry it.
	class MadePrefab : Component
	{
	}

	static Component MakeComponent(GameObject go, Type type)
	{
		// a copy of a made prefab is made too
		Type concrete = made.Contains(go) || go.GetComponents<MadePrefab>().Length > 0 ? Concrete(type) : null;
		Component c = concrete == null ? null : Add(go, concrete, 1);
		// a button made here has no place on the screen: its touch box is off (it is tapped by name),
		// but for a popup's BlockButton, which covers the screen
		if (c is BoxCollider2D && go.name != "BlockButton")
		{
			((BoxCollider2D)c).enabled = false;
		}
		return c;
	}
}
