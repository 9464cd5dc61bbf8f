// Stand-in for Unity's WWW: reads local files ("file://" paths) at once; there is no network here.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		byte[] m_Bytes;

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
			if (path == null)
				error = "Cannot connect to destination host";
			else if (!File.Exists(path))
				error = "Couldn't open file " + path;
			else
				m_Bytes = File.ReadAllBytes(path);
		}

		public string error { get; private set; }

		// As in Unity, a failed load still gives a small texture.
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(8, 8);
				if (m_Bytes != null)
					tex.LoadImage(m_Bytes);
				return tex;
			}
		}

		public void Dispose() { }
	}
}
