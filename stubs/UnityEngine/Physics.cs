/* Stand-in for the engine's physics: rays and lines tested against the world bounds of the enabled
   colliders on active objects (layer mask, distance, triggers included, nearest first); Step, run
   by the engine loop on each fixed step, moves the non-kinematic rigidbodies (gravity, drag, pushed
   out of solid colliders) and sends OnTriggerEnter/Stay/Exit for the trigger pairs. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		Acceleration = 5
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		internal Collider m_Collider;

		public Collider collider
		{
			get { return m_Collider; }
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// trigger pairs touching after the last update, by the pair's instance ids
		static Dictionary<long, Collider[]> s_Pairs = new Dictionary<long, Collider[]>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		// Every collider the ray enters within distance, nearest first. A ray starting inside a
		// collider does not hit it, as in the engine.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
			{
				return hits.ToArray();
			}
			List<Collider> all = LiveColliders();
			for (int i = 0; i < all.Count; i++)
			{
				Collider c = all[i];
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				RaycastHit hit;
				if (RayBox(origin, dir, c.WorldBounds(), out hit) && hit.distance <= distance)
				{
					hit.m_Collider = c;
					hits.Add(hit);
				}
			}
			hits.Sort(delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits.ToArray();
		}

		// Slab test: the entry distance and the face normal of the box.
		static bool RayBox(Vector3 origin, Vector3 dir, Bounds box, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			int enterAxis = -1;
			Vector3 min = box.min;
			Vector3 max = box.max;
			for (int a = 0; a < 3; a++)
			{
				if (Mathf.Abs(dir[a]) < 1e-8f)
				{
					if (origin[a] < min[a] || origin[a] > max[a])
					{
						return false;
					}
					continue;
				}
				float t1 = (min[a] - origin[a]) / dir[a];
				float t2 = (max[a] - origin[a]) / dir[a];
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				if (t1 > enter)
				{
					enter = t1;
					enterAxis = a;
				}
				exit = Mathf.Min(exit, t2);
			}
			if (enterAxis < 0 || enter < 0f || enter > exit)
			{
				return false;
			}
			hit.distance = enter;
			hit.point = origin + dir * enter;
			Vector3 n = Vector3.zero;
			n[enterAxis] = dir[enterAxis] > 0f ? -1f : 1f;
			hit.normal = n;
			return true;
		}

		internal static bool Overlaps(Bounds a, Bounds b, float skin)
		{
			for (int i = 0; i < 3; i++)
			{
				if (a.max[i] - b.min[i] <= skin || b.max[i] - a.min[i] <= skin)
				{
					return false;
				}
			}
			return true;
		}

		// The enabled colliders on active objects.
		internal static List<Collider> LiveColliders()
		{
			Object[] found = Object.FindObjectsOfType(typeof(Collider));
			List<Collider> list = new List<Collider>();
			for (int i = 0; i < found.Length; i++)
			{
				if (((Collider)found[i]).enabled)
				{
					list.Add((Collider)found[i]);
				}
			}
			return list;
		}

		// One fixed step: rigidbodies move, then the trigger pairs are brought up to date.
		internal static void Step(float dt)
		{
			Object[] bodies = Object.FindObjectsOfType(typeof(Rigidbody));
			List<Collider> all = LiveColliders();
			for (int i = 0; i < bodies.Length; i++)
			{
				((Rigidbody)bodies[i]).Integrate(dt, all);
			}
			UpdateTriggers(null);
		}

		// Sends Enter for new overlaps, Stay for lasting ones and Exit for pairs that came apart,
		// for every pair or only those of one collider (a CharacterController that just moved).
		internal static void UpdateTriggers(Collider only)
		{
			List<Collider> all = LiveColliders();
			Bounds[] bounds = new Bounds[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				bounds[i] = all[i].WorldBounds();
			}
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i];
					Collider b = all[j];
					if ((object)only != null && a != only && b != only)
					{
						continue;
					}
					if ((a.isTrigger || b.isTrigger) && Overlaps(bounds[i], bounds[j], 0f) && CanTrigger(a, b))
					{
						now[PairKey(a, b)] = new Collider[] { a, b };
					}
				}
			}
			Dictionary<long, Collider[]> old = s_Pairs;
			s_Pairs = new Dictionary<long, Collider[]>();
			foreach (KeyValuePair<long, Collider[]> pair in old)
			{
				Collider[] p = pair.Value;
				if ((object)only != null && p[0] != only && p[1] != only)
				{
					s_Pairs[pair.Key] = p;
				}
				else if (!now.ContainsKey(pair.Key) && p[0].IsLive && p[1].IsLive)
				{
					SendPair("OnTriggerExit", p[0], p[1]);
				}
			}
			foreach (KeyValuePair<long, Collider[]> pair in now)
			{
				s_Pairs[pair.Key] = pair.Value;
				SendPair(old.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value[0], pair.Value[1]);
			}
		}

		// The engine only reports a trigger pair when one side moves by a rigidbody or controller,
		// and never between two colliders of the same body.
		static bool CanTrigger(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody;
			Rigidbody rb = b.attachedRigidbody;
			if ((object)ra != null && ra == rb)
			{
				return false;
			}
			return ra != null || rb != null || a is CharacterController || b is CharacterController;
		}

		static long PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID();
			int y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		static void SendPair(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			if (a.IsLive && b.IsLive)
			{
				SendTo(message, b, a);
			}
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void SendTo(string message, Collider self, Collider other)
		{
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject)
			{
				rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += Change(force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			// the inertia tensor is taken as the mass on every axis
			angularVelocity += Change(torque, mode);
		}

		public void AddTorque(float x, float y, float z, ForceMode mode)
		{
			AddTorque(new Vector3(x, y, z), mode);
		}

		// Velocity change of a force over the next fixed step.
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			if (isKinematic)
			{
				return Vector3.zero;
			}
			switch (mode)
			{
				case ForceMode.Force: return f * Time.fixedDeltaTime / mass;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		internal void Integrate(float dt, List<Collider> all)
		{
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * dt;
			}
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f && !freezeRotation)
			{
				transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
			}
			PushOut(all, dt);
		}

		// Moves the body out of solid colliders along the shallowest axis, stopping it on that axis.
		void PushOut(List<Collider> all, float dt)
		{
			Collider[] mine = GetComponentsInChildren<Collider>();
			for (int i = 0; i < mine.Length; i++)
			{
				if (mine[i].isTrigger || !mine[i].enabled || mine[i].attachedRigidbody != this)
				{
					continue;
				}
				for (int j = 0; j < all.Count; j++)
				{
					Collider s = all[j];
					Bounds a = mine[i].WorldBounds();
					Bounds b = s.WorldBounds();
					if (s.isTrigger || !Physics.Overlaps(a, b, 0f) || s.attachedRigidbody == this)
					{
						continue;
					}
					int axis = 0;
					float push = float.MaxValue;
					for (int k = 0; k < 3; k++)
					{
						float up = b.max[k] - a.min[k];
						float down = b.min[k] - a.max[k];
						float p = up < -down ? up : down;
						if (Mathf.Abs(p) < Mathf.Abs(push))
						{
							push = p;
							axis = k;
						}
					}
					Vector3 move = Vector3.zero;
					move[axis] = push;
					transform.position += move;
					if (velocity[axis] * push < 0f)
					{
						Vector3 v = velocity;
						v[axis] = 0f;
						velocity = v;
					}
					if (axis == 1 && push > 0f)
					{
						// resting on a surface: sliding slows by the default friction (0.6 g)
						Vector3 slide = new Vector3(velocity.x, 0f, velocity.z);
						float speed = slide.magnitude;
						float loss = 0.6f * Mathf.Abs(Physics.gravity.y) * dt;
						velocity = speed > loss ? velocity - slide * (loss / speed) : new Vector3(0f, velocity.y, 0f);
					}
				}
			}
		}
	}
}
