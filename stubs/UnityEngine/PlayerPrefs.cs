// Stand-in for Unity's PlayerPrefs: kept in memory and written to playerprefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		// One line per key: key and value, with backslash, tab and newline escaped.
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 2)
								s_Values[Unescape(parts[0])] = Unescape(parts[1]);
						}
					}
				}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		// Each value is stored with its kind ('i', 'f' or 's') in front, so a key read as another kind gives the default.
		static string Get(string key, char kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static void SetString(string key, string value) { Set(key, "s" + value); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Every set writes the file at once, unlike Unity, which writes to disk only on Save
			// or when the application quits.
			Save();
		}

		internal static void Clear() { s_Values = new Dictionary<string, string>(); }
	}
}
