// Stand-in for Unity's Input and Screen: settable values, no device.
using System;

namespace UnityEngine
{
	public enum KeyCode { None = 0, S = 115 }

	public struct Touch
	{
		public int fingerId { get; set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }

		public static bool multiTouchEnabled { get; set; } = true;

		// No keyboard here.
		public static bool GetKeyDown(KeyCode key) { return false; }

		// No finger is ever down here.
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;

		public static int height { get; set; } = 1920;

		public static float dpi { get; set; } = 320f;
	}
}
