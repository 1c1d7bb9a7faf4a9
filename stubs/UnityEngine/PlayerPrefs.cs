// Stand-in for Unity's PlayerPrefs (one JSON file in Application.persistentDataPath, written on every change) and Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform {
		Android = 11,
		LinuxPlayer = 13,
	}

	public class Application {
		/// <summary>
		/// Always reports LinuxPlayer in this stub, whatever the machine; Unity's
		/// Application.platform gives the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		// The folder named by PERSISTENT_DATA_PATH, else PersistentData/ in the working folder.
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only logs the address here; Unity's OpenURL opens it.
		/// </summary>
		public static void OpenURL(string url) { Player.HostLog("OpenURL " + url); }

		public static void Quit() { Player.QuitRequested = true; }
	}

	public class PlayerPrefs {
		const string FILE_NAME = "PlayerPrefs.json";

		class Store {
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions {
			IncludeFields = true, WriteIndented = true,
		};
		static Store sStore;
		static string sFile;

		static Store Data {
			get {
				if (sStore == null) {
					Reload();
				}
				return sStore;
			}
		}

		internal static void Reload() {
			sFile = Path.Combine(Application.persistentDataPath, FILE_NAME);
			sStore = null;
			if (File.Exists(sFile)) {
				try {
					sStore = JsonSerializer.Deserialize<Store>(File.ReadAllText(sFile), sOptions);
				} catch (Exception e) {
					Debug.LogWarning("PlayerPrefs: unreadable " + sFile + ": " + e.Message);
				}
			}
			sStore = sStore ?? new Store();
		}

		public static void Save() { File.WriteAllText(sFile ?? Path.Combine(Application.persistentDataPath, FILE_NAME), JsonSerializer.Serialize(Data, sOptions)); }

		static void Remove(string key) {
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}

		// A key holds one type; reading it as another gives the default, as in Unity.
		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }

		/// <summary>
		/// Writes the whole file on every set in this stub; Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
	}
}
