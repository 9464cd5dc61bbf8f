// Stand-in for Unity's Application: platform, data folders and level loading (a loaded level is empty).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		internal static string s_LoadedLevel = "";

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Every Debug message, as Unity hands it on.
		public static event LogCallback logMessageReceived;

		internal static void CallLogCallback(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
				logMessageReceived(condition, stackTrace, type);
		}

		public static string version { get { return "1.0"; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		// GAME_DATA_PATH names the folder; the default is ~/.local/share/game.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// A cache folder beside the saved data, so runs with their own data folder keep their own cache.
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		[Obsolete]
		public static string loadedLevelName { get { return s_LoadedLevel; } }

		[Obsolete]
		public static bool isLoadingLevel { get { return Engine.s_PendingScene != null; } }

		// The level loads at the end of the current frame: every root not kept by DontDestroyOnLoad is destroyed.
		[Obsolete]
		public static void LoadLevel(string name) { Engine.s_PendingScene = name; }
	}
}
