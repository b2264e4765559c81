/* Stand-in for the engine's drawing side: renderers, materials, shaders, sprites, textures,
   lights and 3D text keep the state the game sets and reads; nothing is drawn. Reading a
   renderer's material gives it its own copy of the shared one, as the engine does. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Vector2 mainTextureOffset;

		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material(Material source)
		{
			m_Name = source.m_Name;
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		// White until set, like a fresh material's tint.
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;

		Material m_Material;
		// the id of the renderer that made m_Material its own copy (a clone shares it at first)
		int m_CopyOwner;

		// Every drawn object has a material; one that was never given any gets a plain one.
		public Material sharedMaterial
		{
			get
			{
				if ((object)m_Material == null)
				{
					m_Material = new Material((Shader)null);
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_CopyOwner = 0;
			}
		}

		public Material material
		{
			get
			{
				if (m_CopyOwner != GetInstanceID())
				{
					m_Material = new Material(sharedMaterial);
					m_Material.m_Name = sharedMaterial.m_Name + " (Instance)";
					m_CopyOwner = GetInstanceID();
				}
				return m_Material;
			}
			set
			{
				sharedMaterial = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}
	}

	public class MeshFilter : Component
	{
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		MiddleCenter
	}
}
