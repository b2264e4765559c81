/* Stand-in for the engine's web requests and downloaded assets: WWW (there is no network here, so
   every request is done at once and fails with a connection error), AssetBundle and TextAsset
   (text handed in by the host). */
using System;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		string m_Url;

		public WWW(string url)
		{
			m_Url = url;
			Debug.LogWarning("WWW: no network, request to " + url + " fails");
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return "Cannot connect to destination host"; } }
		public byte[] bytes { get { return new byte[0]; } }
		public AssetBundle assetBundle { get { return null; } }

		public void Dispose()
		{
		}
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public class TextAsset : Object
	{
		string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text { get { return m_Text; } }

		public override string ToString()
		{
			return m_Text;
		}
	}
}
