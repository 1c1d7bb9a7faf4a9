// Stand-in for Unity's asset loading: Resources, AssetBundle, TextAsset, Sprite, AudioClip,
// and the loader of the hand-written JSON prefabs (DESIGN.md, "Prefabs").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] mBytes;

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] bytes) { mBytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF'); } }
	}

	public sealed class Sprite : Object {
		internal Sprite(string name) { this.name = name; }
	}

	public sealed class AudioClip : Object {
		internal AudioClip(string name) { this.name = name; }
	}

	// Resources/<path> beside the running assembly; each loaded asset is cached (same object per path).
	public class Resources {
		static readonly string[] sExtensions = { ".prefab", ".json", ".txt", ".bytes", ".png", ".wav" };
		static readonly Type[] sKinds = { typeof(GameObject), typeof(TextAsset), typeof(TextAsset), typeof(TextAsset), typeof(Sprite), typeof(AudioClip) };
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		internal static Object Load(string path, Type type) {
			if (typeof(Component).IsAssignableFrom(type)) {
				GameObject go = Load(path, typeof(GameObject)) as GameObject;
				return go == null ? null : go.GetComponent(type);
			}
			for (int i = 0; i < sExtensions.Length; i++) {
				// Looks only in a Resources folder beside the running assembly and takes the first
				// listed extension whose file exists and whose kind fits the requested type; Unity
				// loads from the Resources folders built into the player.
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + sExtensions[i]);
				if (type.IsAssignableFrom(sKinds[i]) && File.Exists(file)) {
					Object asset;
					if (!sCache.TryGetValue(file, out asset) || !asset) {
						asset = sCache[file] = LoadFile(file, sKinds[i]);
					}
					return asset;
				}
			}
			return null;
		}

		static Object LoadFile(string file, Type kind) {
			string name = Path.GetFileNameWithoutExtension(file);
			if (kind == typeof(GameObject)) {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), PrefabLoader.sJsonOptions)) {
					return PrefabLoader.Build(doc.RootElement, name);
				}
			}
			if (kind == typeof(TextAsset)) {
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			// Sprites and clips here carry only a name, with no pixels or samples, unlike Unity's.
			return kind == typeof(Sprite) ? (Object)new Sprite(name) : new AudioClip(name);
		}

		internal static void ClearCache() { sCache.Clear(); }
	}

	// A JSON file whose keys are asset names and whose values are prefab objects (or, for a TextAsset, text).
	public sealed class AssetBundle : Object {
		readonly Dictionary<string, JsonElement> mAssets = new Dictionary<string, JsonElement>();
		readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();

		AssetBundle() { }

		/// <summary>
		/// Reads a JSON file of named entries here, where Unity reads a built binary bundle.
		/// </summary>
		public static AssetBundle LoadFromFile(string path) {
			if (!File.Exists(path)) {
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			try {
				AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), PrefabLoader.sJsonOptions)) {
					foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
						bundle.mAssets[p.Name] = p.Value.Clone();
					}
				}
				return bundle;
			} catch (Exception e) {
				Debug.LogError("Failed to read data for the AssetBundle " + path + ": " + e.Message);
				return null;
			}
		}

		public T LoadAsset<T>(string name) where T : Object {
			JsonElement json;
			if (!mAssets.TryGetValue(name, out json)) {
				return null;
			}
			Type type = typeof(T);
			string key = name + ":" + (typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type).Name;
			Object asset;
			if (!mLoaded.TryGetValue(key, out asset) || !asset) {
				if (type == typeof(Sprite)) {
					asset = new Sprite(name);
				} else if (type == typeof(TextAsset)) {
					asset = new TextAsset(json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText()) { name = name };
				} else if (type == typeof(AudioClip)) {
					asset = new AudioClip(name);
				} else {
					asset = PrefabLoader.Build(json, name);
				}
				mLoaded[key] = asset;
			}
			GameObject go = asset as GameObject;
			return (go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : asset) as T;
		}

		/// <summary>
		/// The argument is ignored in this stub: objects already loaded are never destroyed, only
		/// forgotten, whereas Unity destroys them when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) {
			mAssets.Clear();
			mLoaded.Clear();
		}
	}

	// Builds a prefab asset (not in the scene): the whole tree first, then the fields, so paths resolve.
	internal static class PrefabLoader {
		internal static readonly JsonDocumentOptions sJsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Build(JsonElement json, string name) {
			List<KeyValuePair<Component, JsonElement>> bindings = new List<KeyValuePair<Component, JsonElement>>();
			GameObject root;
			GameObject.sBuildingAsset++;
			try {
				root = Create(json, name, bindings);
			} finally {
				GameObject.sBuildingAsset--;
			}
			foreach (KeyValuePair<Component, JsonElement> binding in bindings) {
				foreach (JsonProperty field in binding.Value.EnumerateObject()) {
					Set(binding.Key, field.Name, field.Value, root);
				}
			}
			return root;
		}

		static GameObject Create(JsonElement json, string defaultName, List<KeyValuePair<Component, JsonElement>> bindings) {
			JsonElement value;
			GameObject go = new GameObject(json.TryGetProperty("name", out value) ? value.GetString() : defaultName ?? "GameObject");
			if (json.TryGetProperty("tag", out value)) {
				go.tag = value.GetString();
			}
			if (json.TryGetProperty("active", out value)) {
				go.mActiveSelf = value.GetBoolean();
			}
			if (json.TryGetProperty("components", out value)) {
				foreach (JsonProperty entry in value.EnumerateObject()) {
					Type type = FindType(entry.Name);
					if (type == null) {
						Debug.LogError("prefab " + go.name + ": unknown component " + entry.Name);
						continue;
					}
					Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
					if (entry.Value.ValueKind == JsonValueKind.Object) {
						bindings.Add(new KeyValuePair<Component, JsonElement>(c, entry.Value));
					}
				}
			}
			if (json.TryGetProperty("children", out value)) {
				foreach (JsonElement child in value.EnumerateArray()) {
					Create(child, null, bindings).transform.SetParent(go.transform, false);
				}
			}
			return go;
		}

		// A component type by simple or full name, in every loaded assembly (so the game's own types resolve).
		static Type FindType(string name) {
			Type found;
			if (sTypes.TryGetValue(name, out found)) {
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type t in types) {
					if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name && found == null)) {
						found = t;
					}
				}
			}
			if (found != null) {
				sTypes[name] = found;
			}
			return found;
		}

		// A field by name (any visibility, walking base classes), else a settable property of that name.
		static void Set(Component c, string name, JsonElement json, GameObject root) {
			try {
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					FieldInfo f = t.GetField(name, MEMBERS);
					if (f != null) {
						f.SetValue(c, Convert(json, f.FieldType, root));
						return;
					}
				}
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					PropertyInfo p = t.GetProperty(name, MEMBERS);
					if (p != null && p.CanWrite) {
						p.SetValue(c, Convert(json, p.PropertyType, root));
						return;
					}
				}
				Debug.LogError("prefab " + root.name + ": no field " + name + " on " + c.GetType().Name);
			} catch (Exception e) {
				Debug.LogError("prefab " + root.name + ": cannot set " + c.GetType().Name + "." + name + ": " + (e.InnerException ?? e).Message);
			}
		}

		static object Convert(JsonElement json, Type type, GameObject root) {
			if (json.ValueKind == JsonValueKind.Null) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string)) {
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			}
			if (type == typeof(bool)) {
				return json.GetBoolean();
			}
			if (type == typeof(char)) {
				string s = json.GetString();
				return s.Length > 0 ? s[0] : '\0';
			}
			if (type.IsEnum) {
				return json.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, json.GetInt64()) : Enum.Parse(type, json.GetString(), true);
			}
			if (type.IsPrimitive || type == typeof(decimal)) {
				object number = json.ValueKind == JsonValueKind.String ? (object)json.GetString()
					: type == typeof(float) || type == typeof(double) ? (object)json.GetDouble() : json.GetDecimal();
				return System.Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(Vector2) || type == typeof(Vector3)) {
				float[] v = Floats(json);
				return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
			}
			if (type == typeof(Color)) {
				if (json.ValueKind == JsonValueKind.String) {
					return ParseColor(json.GetString());
				}
				float[] c = Floats(json);
				return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
			}
			if (type.IsArray) {
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, json.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray()) {
					array.SetValue(Convert(item, element, root), i++);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray()) {
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type) && json.ValueKind == JsonValueKind.String) {
				return Reference(json.GetString(), type, root);
			}
			return JsonSerializer.Deserialize(json.GetRawText(), type, new JsonSerializerOptions { IncludeFields = true });
		}

		// "@path": an asset from Resources; else a "/"-separated path of child names from the root ("." = the root).
		static Object Reference(string path, Type type, GameObject root) {
			if (path.StartsWith("@")) {
				Object asset = Resources.Load(path.Substring(1), type);
				if (asset == null) {
					Debug.LogError("prefab " + root.name + ": no resource " + path);
				}
				return asset;
			}
			if (path.StartsWith("./")) {
				path = path.Substring(2);
			}
			Transform t = path == "." || path == "" ? root.transform : root.transform.Find(path);
			if (t == null) {
				Debug.LogError("prefab " + root.name + ": no object at " + path);
				return null;
			}
			if (type.IsAssignableFrom(typeof(GameObject))) {
				return t.gameObject;
			}
			return typeof(Component).IsAssignableFrom(type) ? t.gameObject.GetComponent(type) : null;
		}

		static float[] Floats(JsonElement json) {
			List<float> values = new List<float>();
			foreach (JsonElement item in json.EnumerateArray()) {
				values.Add((float)item.GetDouble());
			}
			return values.ToArray();
		}

		static Color ParseColor(string hex) {
			hex = hex.TrimStart('#');
			float[] c = { 1, 1, 1, 1 };
			for (int i = 0; i < 4 && i * 2 + 2 <= hex.Length; i++) {
				c[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
			}
			return new Color(c[0], c[1], c[2], c[3]);
		}
	}
}
