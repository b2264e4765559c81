/* Stand-in for the engine's colliders and character controller: shapes kept as axis-aligned world
   bounds (the box, sphere or capsule put through the transform). CharacterController.Move slides
   the controller axis by axis, stops it against solid colliders (OnControllerColliderHit), sets
   isGrounded and raises the trigger messages at once. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parent)
				{
					// the plain lookup: the host's rule for missing components must not add a body here
					Rigidbody rb = (Rigidbody)t.gameObject.GetComponent(typeof(Rigidbody));
					if (rb != null)
					{
						return rb;
					}
				}
				return null;
			}
		}

		// Enabled and on an active object: the only colliders physics sees.
		internal bool IsLive
		{
			get { return enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// World bounds of a local box: the eight corners through the transform.
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 c = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
				b.Encapsulate(transform.TransformPoint(center + c));
			}
			return b;
		}

		internal float MaxScale()
		{
			Vector3 s = transform.lossyScale;
			return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}

		// A capsule as the box around it, along local axis dir (0 = x, 1 = y, 2 = z).
		internal Bounds CapsuleBounds(Vector3 center, float radius, float height, int dir)
		{
			Vector3 size = Vector3.one * radius * 2f;
			size[dir] = Mathf.Max(height, radius * 2f);
			return BoxBounds(center, size);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			return BoxBounds(center, size);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Bounds WorldBounds()
		{
			float r = radius * MaxScale();
			return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
		}
	}

	/* The mesh asset of a MeshCollider or MeshFilter: only its local bounds are kept. */
	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds WorldBounds()
		{
			if (sharedMesh == null)
			{
				return base.WorldBounds();
			}
			return BoxBounds(sharedMesh.bounds.center, sharedMesh.bounds.size);
		}
	}

	/* The 2D box of a sprite button: size and enabled only, no 2D physics. */
	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = Vector2.one;
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public Vector3 moveDirection;
		public float moveLength;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	public class CharacterController : Collider
	{
		const float kSkin = 0.0001f;

		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		CollisionFlags m_Flags;
		float m_FallSpeed;

		public bool isGrounded
		{
			get { return (m_Flags & CollisionFlags.Below) != 0; }
		}

		internal override Bounds WorldBounds()
		{
			return CapsuleBounds(center, radius, height, 1);
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsLive)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			List<Collider> solids = Physics.LiveColliders();
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			m_Flags = CollisionFlags.None;
			// x and z first, then y, so a controller standing on the ground still slides along it
			int[] axes = { 0, 2, 1 };
			for (int a = 0; a < 3; a++)
			{
				int axis = axes[a];
				float delta = motion[axis];
				if (delta == 0f)
				{
					continue;
				}
				Bounds mine = WorldBounds();
				Bounds moved = mine;
				moved.center += AxisVector(axis, delta);
				Collider blocker = null;
				for (int i = 0; i < solids.Count; i++)
				{
					Collider s = solids[i];
					if (s.isTrigger || IsOwnPart(s))
					{
						continue;
					}
					Bounds other = s.WorldBounds();
					if (!Physics.Overlaps(moved, other, kSkin))
					{
						continue;
					}
					float allowed = delta > 0f ? Mathf.Max(0f, other.min[axis] - mine.max[axis]) : Mathf.Min(0f, other.max[axis] - mine.min[axis]);
					if (Mathf.Abs(allowed) < Mathf.Abs(delta))
					{
						delta = allowed;
						blocker = s;
					}
				}
				transform.position += AxisVector(axis, delta);
				if ((object)blocker != null)
				{
					m_Flags |= axis != 1 ? CollisionFlags.Sides : (motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above);
					ControllerColliderHit hit = new ControllerColliderHit();
					hit.controller = this;
					hit.collider = blocker;
					hit.normal = AxisVector(axis, motion[axis] > 0f ? -1f : 1f);
					Bounds now = WorldBounds();
					hit.point = now.center - Vector3.Scale(hit.normal, now.extents);
					hit.moveDirection = motion.normalized;
					hit.moveLength = motion.magnitude;
					hits.Add(hit);
				}
			}
			for (int i = 0; i < hits.Count; i++)
			{
				m_GameObject.SendMessage("OnControllerColliderHit", hits[i], SendMessageOptions.DontRequireReceiver);
			}
			Physics.UpdateTriggers(this);
			return m_Flags;
		}

		// Speed in units per second on the ground plane; gravity is added by the controller.
		public bool SimpleMove(Vector3 speed)
		{
			// the y of speed is ignored, as in the engine; a grounded controller keeps pressing down
			m_FallSpeed = (isGrounded ? 0f : m_FallSpeed) + Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x, m_FallSpeed, speed.z) * Time.deltaTime);
			return isGrounded;
		}

		// A collider on the controller's own object or below it never blocks it.
		bool IsOwnPart(Collider c)
		{
			for (Transform t = c.transform; (object)t != null; t = t.parent)
			{
				if (t == transform)
				{
					return true;
				}
			}
			return false;
		}

		static Vector3 AxisVector(int axis, float value)
		{
			Vector3 v = Vector3.zero;
			v[axis] = value;
			return v;
		}
	}
}
