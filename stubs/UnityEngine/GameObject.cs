// Stand-in for Unity's GameObject: components, activation, Find, SendMessage, and the deep clone behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
	public sealed class GameObject : Object {
		// > 0 while the prefab loader builds an asset: such objects are not in the scene.
		internal static int sBuildingAsset;

		internal readonly List<Component> mComponents = new List<Component>();
		internal readonly RectTransform mTransform;
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		string mTag = "Untagged";

		public GameObject(string name) : this(name, sBuildingAsset > 0) { }

		internal GameObject(string name, bool asset) {
			this.name = name;
			mIsAsset = asset;
			mTransform = new RectTransform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!asset) {
				Player.sRoots.Add(mTransform);
			}
		}

		public Transform transform { get { return mTransform; } }
		/// <summary>
		/// The setter takes any string, while Unity throws when the tag is not one defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return mTag; } set { mTag = value; } }
		public bool activeSelf { get { return mActiveSelf; } }
		internal bool inScene { get { return !mIsAsset && !mDestroyed; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = mTransform; t != null; t = t.mParent) {
					if (!t.mGameObject.mActiveSelf) {
						return false;
					}
				}
				return true;
			}
		}

		public bool CompareTag(string tag) { return mTag == tag; }

		public void SetActive(bool value) {
			if (mActiveSelf == value) {
				return;
			}
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (inScene && was != activeInHierarchy) {
				Player.ActiveChanged(this, !was);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) {
			if (typeof(Transform).IsAssignableFrom(componentType)) {
				return mTransform;
			}
			Component c = AddRaw(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && inScene && activeInHierarchy) {
				mb.DoEnable();
			}
			return c;
		}

		internal Component AddRaw(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in mComponents) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in mComponents) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks at inactive objects too, while Unity's default returns only components on active
		/// GameObjects.
		/// </summary>
		public T GetComponentInParent<T>() {
			for (Transform t = mTransform; t != null; t = t.mParent) {
				T found = t.mGameObject.GetComponent<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy) {
				Collect(this, includeInactive, found);
			}
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) {
			foreach (Component c in go.mComponents) {
				if (c is T) {
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in go.mTransform.mChildren) {
				if (includeInactive || child.mGameObject.mActiveSelf) {
					Collect(child.mGameObject, includeInactive, found);
				}
			}
		}

		/// <summary>
		/// Compares whole names only, while Unity also takes a slash-separated path that reaches a
		/// child.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Player.Visible()) {
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}

		// Calls the method on every MonoBehaviour that has it (any visibility); not sent to inactive objects.
		public void SendMessage(string methodName, object value) {
			if (!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in mComponents.ToArray()) {
				MethodInfo m = c is MonoBehaviour && !c.mDestroyed ? Player.FindMethod(c.GetType(), methodName, true) : null;
				if (m != null) {
					received = true;
					Player.Call(m, c, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			}
			if (!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Instantiate: clone the tree as an asset, copy fields, parent it, then bring it into the scene.
		internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation) {
			if (ReferenceEquals(original, null)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) {
				return original.CloneAsset();
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) {
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			if (parent != null) {
				copy.mTransform.SetParent(parent, false);
			}
			if (place) {
				copy.mTransform.position = position;
				copy.mTransform.rotation = rotation;
			}
			if (parent == null || !parent.mGameObject.mIsAsset) {
				Player.Publish(copy);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, true);
			copy.mTag = source.mTag;
			copy.mActiveSelf = source.mActiveSelf;
			map[source] = copy;
			map[source.mTransform] = copy.mTransform;
			foreach (Component c in source.mComponents) {
				if (!(c is Transform)) {
					map[c] = copy.AddRaw(c.GetType());
				}
			}
			foreach (Transform child in source.mTransform.mChildren) {
				CopyTree(child.mGameObject, map).mTransform.SetParent(copy.mTransform, false);
			}
			return copy;
		}

		// Engine components copy all their state; game components their serialized fields, as Unity does.
		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map) {
			if (source is Transform) {
				((Transform)copy).CopyValues((Transform)source);
				return;
			}
			if (source is Behaviour) {
				((Behaviour)copy).mEnabled = ((Behaviour)source).mEnabled;
			}
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || !engine && !IsSerialized(f)) {
						continue;
					}
					f.SetValue(copy, Remap(f.GetValue(source), map));
				}
			}
		}

		static bool IsSerialized(FieldInfo f) {
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType);
		}

		static bool IsSerializable(Type t) {
			if (t.IsArray) {
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if (t.IsGenericType) {
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t == typeof(UnityEvent)
				|| t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		// References into the cloned tree point at the clones; arrays and lists are copied.
		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object) {
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (value is UnityEvent) {
				// The event comes back empty, so listeners set on the source are not copied, while
				// Unity copies the persistent listeners along with the other serialized data.
				return new UnityEvent();
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) {
					list.Add(Remap(item, map));
				}
				return list;
			}
			if (value is IDictionary && value.GetType().IsGenericType) {
				IDictionary dict = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry e in (IDictionary)value) {
					dict[e.Key] = Remap(e.Value, map);
				}
				return dict;
			}
			// An instance of a [Serializable] class is handed back as it is, so the source and the
			// clone share it, while Unity gives the clone its own copy of such serialized data.
			return value;
		}
	}
}
