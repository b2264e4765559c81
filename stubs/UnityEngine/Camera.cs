/* Stand-in for the engine's Camera: nothing is drawn; it keeps the view settings and converts
   between screen, viewport and world points with a plain perspective (fieldOfView) or orthographic
   (orthographicSize) projection over Screen.width/height. Camera.main is the first enabled camera
   tagged "MainCamera" on an active object. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;

		// the camera's part of the screen, in viewport units
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		// Width over height of the camera's part of the screen.
		public float aspect
		{
			get { return pixelRect.width / Mathf.Max(1f, pixelRect.height); }
		}

		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
			set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public static Camera main
		{
			get
			{
				Camera[] cams = allCameras;
				for (int i = 0; i < cams.Length; i++)
				{
					if (cams[i].tag == "MainCamera")
					{
						return cams[i];
					}
				}
				return null;
			}
		}

		// The enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				Object[] found = Object.FindObjectsOfType(typeof(Camera));
				for (int i = 0; i < found.Length; i++)
				{
					if (((Camera)found[i]).enabled)
					{
						list.Add((Camera)found[i]);
					}
				}
				return list.ToArray();
			}
		}

		// Half the view's height at distance z in front of the camera.
		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (Mathf.Abs(h) < 1e-6f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}
}
