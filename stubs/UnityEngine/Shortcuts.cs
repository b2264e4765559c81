/* Stand-in for the engine's Unity-4 shortcut properties (rigidbody, collider, animation, camera,
   renderer, audio) on Component, and the three the scripts read on GameObject: each one is a
   GetComponent of that type. */
namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody rigidbody
		{
			get { return m_GameObject.GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return m_GameObject.GetComponent<Collider>(); }
		}

		public Animation animation
		{
			get { return m_GameObject.GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return m_GameObject.GetComponent<Camera>(); }
		}

		public Renderer renderer
		{
			get { return m_GameObject.GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return m_GameObject.GetComponent<AudioSource>(); }
		}
	}

	public sealed partial class GameObject
	{
		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}
	}
}
