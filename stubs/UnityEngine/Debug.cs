// Stand-in for Unity's Debug: writes to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(message, "", LogType.Log); }

		/// <summary>
		/// The log callback gets the prefixed text; Unity passes the bare message.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message, "", LogType.Warning); }

		public static void LogError(object message) { Write("Error: " + message, "", LogType.Error); }

		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception exception) { Write("Exception: " + exception, exception.StackTrace, LogType.Exception); }

		static void Write(object message, string stackTrace, LogType type)
		{
			Console.WriteLine(message);
			Application.CallLogCallback(message + "", stackTrace, type);
		}
	}
}
