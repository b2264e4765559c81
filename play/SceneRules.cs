/*
 * The scene rule of the start. The engine's scenes are not in the repo, so what a scene would hold
 * in the serialized fields the scripts read is made here by one generic rule: a reference field
 * shown in the inspector gets a child object named after the field (unless the scripts both set it
 * and test it for null: state of their own), holding a component of the field's type (a blank object for a GameObject field, a blank
 * prefab for a field named as one, a blank asset for a clip, material or text). A child the scripts
 * look up by name, and a component they ask of an object made by this rule, are made the same way
 * when first asked for, and so is a clip the scripts ask of an animation (a blank one, over at
 * once). World content (quests, dialogs, cutscenes, battles, NPCs, chests,
 * music sequences) is not made: a field of such a type stays empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class SceneRules
{
	static readonly HashSet<GameObject> made = new HashSet<GameObject>();
	static readonly HashSet<string> prefabs = new HashSet<string>();
	static readonly Dictionary<string, string> sources = new Dictionary<string, string>();
	static readonly Type[] worldContent =
	{
		typeof(Quest), typeof(QuestStep), typeof(Dialog), typeof(Cutscene), typeof(TitleCutscene), typeof(BattleTrigger),
		typeof(MonsterSpawner), typeof(Elenna), typeof(ArtifactsChest), typeof(AduroMagicChest), typeof(AudioSequence)
	};
	static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

	public static void Install()
	{
		if (sources.Count == 0)
		{
			Assembly self = typeof(SceneRules).Assembly;
			foreach (string resource in self.GetManifestResourceNames())
			{
				string text = new StreamReader(self.GetManifestResourceStream(resource)).ReadToEnd();
				foreach (Match m in Regex.Matches(text, @"\b(?:class|struct)\s+(\w+)"))
				{
					sources[m.Groups[1].Value] = text;
				}
			}
		}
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
				if (!shown || f.IsInitOnly || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null || SetByScript(t, c.GetType(), f.Name))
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

	static bool SetByScript(Type declaring, Type actual, string field)
	{
		string set = @"(?m)(^\s*|[;{}(.]\s*)" + field + @"\s*=(?!=)";
		string tested = @"\b" + field + @"\s*[!=]=\s*null|null\s*[!=]=\s*" + field + @"\b";
		return Matches(declaring, set) && Matches(declaring, tested) || Matches(actual, set) && Matches(actual, tested);
	}

	static bool Matches(Type type, string pattern)
	{
		string text;
		return sources.TryGetValue(type.Name, out text) && Regex.IsMatch(text, pattern);
	}

	static UnityEngine.Object Make(Transform parent, string name, Type type, int depth)
	{
		if (type == typeof(GameObject))
		{
			if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				GameObject prefab = new GameObject(name);
				EngineLoop.MarkAsPrefab(prefab);
				prefabs.Add(name + "(Clone)");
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

	static Component MakeComponent(GameObject go, Type type)
	{
		// a copy of a made prefab is made too
		Type concrete = made.Contains(go) || prefabs.Contains(go.name) ? Concrete(type) : null;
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
