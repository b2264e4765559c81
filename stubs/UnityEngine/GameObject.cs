/* Stand-in for the engine's GameObject: a named, tagged node that owns a Transform and a list of
   components. SetActive and AddComponent drive the behaviours' Awake/OnEnable/OnDisable, messages
   go to the MonoBehaviours of active objects only, and Find/FindGameObjectWithTag search the live
   scene. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		// every live GameObject in creation order
		internal static readonly List<GameObject> s_All = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_KeepOnLoad;
		internal bool m_Prefab;	// a template for Instantiate, outside the scene
		Transform m_Transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			s_All.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		// ---- activation ----

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf || m_Prefab)
				{
					return false;
				}
				Transform p = m_Transform.m_Parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// A destroyed object silently ignores SetActive in this stub, while Unity throws a
			// MissingReferenceException on any use of a destroyed object.
			if (m_ActiveSelf == value || m_Destroyed)
			{
				return;
			}
			m_ActiveSelf = value;
			RefreshActiveState(this);
		}

		// Brings the behaviours of go and its children in line with their active/enabled state:
		// Awake on first activation, then OnEnable/OnDisable, coroutines stop on deactivation.
		internal static void RefreshActiveState(GameObject go)
		{
			Component[] comps = go.m_Components.ToArray();
			for (int i = 0; i < comps.Length; i++)
			{
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if ((object)mb != null)
				{
					mb.RefreshState();
				}
			}
			Transform[] children = go.m_Transform.m_Children.ToArray();
			for (int i = 0; i < children.Length; i++)
			{
				RefreshActiveState(children[i].gameObject);
			}
		}

		// ---- components ----

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				MonoBehaviour.s_All.Add(mb);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type componentType)
		{
			object[] required = componentType.GetCustomAttributes(typeof(RequireComponent), true);
			for (int i = 0; i < required.Length; i++)
			{
				RequireComponent r = (RequireComponent)required[i];
				// Only the first required type of each RequireComponent attribute is added here;
				// Unity also adds the second and third types the attribute names.
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
				{
					AddComponent(r.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Object.FillSerializedDefaults(c);
			AttachComponent(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				mb.RefreshState();
			}
			return c;
		}

		internal Component GetComponent(Type type)
		{
			for (int i = 0; i < m_Components.Count; i++)
			{
				if (type.IsInstanceOfType(m_Components[i]))
				{
					return m_Components[i];
				}
			}
			return null;
		}

		// The host's rule for a component the scene lacks (null: none).
		public static Func<GameObject, Type, Component> MissingComponent;

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			// Unity gives null for a component the object lacks; this stub asks the host's
			// MissingComponent rule instead, so the result need not be one of this object's
			// components.
			if ((object)c == null && MissingComponent != null)
			{
				c = MissingComponent(this, typeof(T));
			}
			return (T)(object)c;
		}

		public T[] GetComponents<T>()
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), false, false, found);
			return ToArray<T>(found.ToArray());
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			if (all.Length > 0)
			{
				return all[0];
			}
			// none found: the host's rule may answer for the object itself, as for GetComponent
			Component c = MissingComponent != null && activeInHierarchy ? MissingComponent(this, typeof(T)) : null;
			return (T)(object)c;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), true, includeInactive, found);
			return ToArray<T>(found.ToArray());
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if ((object)c != null && t.gameObject.activeInHierarchy)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		void Collect(Type type, bool children, bool includeInactive, List<Component> found)
		{
			if (children && !includeInactive && !activeInHierarchy)
			{
				return;
			}
			for (int i = 0; i < m_Components.Count; i++)
			{
				if (type.IsInstanceOfType(m_Components[i]))
				{
					found.Add(m_Components[i]);
				}
			}
			if (children)
			{
				for (int i = 0; i < m_Transform.m_Children.Count; i++)
				{
					m_Transform.m_Children[i].gameObject.Collect(type, true, includeInactive, found);
				}
			}
		}

		static T[] ToArray<T>(Component[] comps)
		{
			T[] result = new T[comps.Length];
			for (int i = 0; i < comps.Length; i++)
			{
				result[i] = (T)(object)comps[i];
			}
			return result;
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool handled = Deliver(methodName, value);
			Complain(handled, methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Complain(Broadcast(methodName, parameter), methodName, options);
		}

		bool Broadcast(string methodName, object parameter)
		{
			bool handled = Deliver(methodName, parameter);
			Transform[] children = m_Transform.m_Children.ToArray();
			for (int i = 0; i < children.Length; i++)
			{
				handled |= children[i].gameObject.Broadcast(methodName, parameter);
			}
			return handled;
		}

		// Calls methodName on every MonoBehaviour of this object, when the object is active.
		internal bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy)
			{
				return false;
			}
			bool handled = false;
			Component[] comps = m_Components.ToArray();
			for (int i = 0; i < comps.Length; i++)
			{
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed)
				{
					handled |= Messages.Call(mb, methodName, value, true);
				}
			}
			return handled;
		}

		void Complain(bool handled, string methodName, SendMessageOptions options)
		{
			if (!handled && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + m_Name + ")");
			}
		}

		// ---- scene queries ----

		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			for (int i = 0; i < s_All.Count; i++)
			{
				GameObject go = s_All[i];
				if (go.m_Name != first || !go.activeInHierarchy)
				{
					continue;
				}
				if (slash < 0)
				{
					return go;
				}
				Transform t = go.m_Transform.FindPath(name.Substring(slash + 1));
				if ((object)t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			for (int i = 0; i < s_All.Count; i++)
			{
				// A tag that no active object carries gives null in this stub whether or not it is
				// defined; Unity throws for a tag that is not defined.
				if (s_All[i].tag == tag && s_All[i].activeInHierarchy)
				{
					return s_All[i];
				}
			}
			return null;
		}

		// ---- destruction ----

		internal override void DestroyNow()
		{
			if (m_Destroyed)
			{
				return;
			}
			// OnDisable for the whole tree first, then OnDestroy object by object
			m_ActiveSelf = false;
			RefreshActiveState(this);
			if ((object)m_Transform.m_Parent != null)
			{
				m_Transform.m_Parent.m_Children.Remove(m_Transform);
				m_Transform.m_Parent = null;
			}
			Kill(this);
		}

		static void Kill(GameObject go)
		{
			Component[] comps = go.m_Components.ToArray();
			for (int i = 0; i < comps.Length; i++)
			{
				MonoBehaviour mb = comps[i] as MonoBehaviour;
				if ((object)mb != null)
				{
					mb.SendOnDestroy();
				}
			}
			Transform[] children = go.m_Transform.m_Children.ToArray();
			for (int i = 0; i < children.Length; i++)
			{
				Kill(children[i].gameObject);
			}
			for (int i = 0; i < comps.Length; i++)
			{
				comps[i].Detach();
			}
			go.m_Destroyed = true;
			s_All.Remove(go);
		}
	}
}
