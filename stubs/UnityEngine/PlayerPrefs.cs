// stand-in of UnityEngine.PlayerPrefs: kept in the file UnityHost.PlayerPrefsFile (key, type, value per line)
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> mPrefs;
		static string sLoadedFrom;

		//loaded on first use, and again when the host points at another file
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (mPrefs != null && sLoadedFrom == UnityHost.PlayerPrefsFile) return mPrefs;
				mPrefs = new Dictionary<string, object>();
				sLoadedFrom = UnityHost.PlayerPrefsFile;
				if (File.Exists(sLoadedFrom))
				{
					foreach (string sLine in File.ReadAllLines(sLoadedFrom))
					{
						string[] p = sLine.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[0]), v = Unescape(p[2]);
						if (p[1] == "int") mPrefs[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else mPrefs[k] = v;
					}
				}
				return mPrefs;
			}
		}

		internal static void Forget() { mPrefs = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string t = kv.Value is int ? "int" : "string";
				string v = string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value);
				sb.Append(Escape(kv.Key)).Append('\t').Append(t).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(UnityHost.PlayerPrefsFile, sb.ToString());
		}

		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) { object o; return Prefs.TryGetValue(key, out o) && o is T ? (T)o : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
