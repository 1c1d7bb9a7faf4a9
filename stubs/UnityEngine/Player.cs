// Stand-in for the Unity player: the frame loop (Start, Update, Invoke, coroutines, host messages, Destroy),
// the reflection messages, and what a touch screen and a display give (clicks, pointers, text input, Escape, the screen as text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Player {
		const float FRAME = 1f / 30f;
		const double EPSILON = 1e-6;

		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public double time;
			public long seq;
		}

		class Posted {
			public Action action;
			public double time;
			public int frame;
			public long seq;
		}

		internal static readonly List<Transform> sRoots = new List<Transform>();
		internal static readonly List<MonoBehaviour> sStarts = new List<MonoBehaviour>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<Posted> sPosted = new List<Posted>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> sMethods = new Dictionary<(Type, string, bool), MethodInfo>();
		static long sSeq;
		static Vector2 sPressPosition;

		internal static double sTime;
		internal static float sDeltaTime;
		internal static int sFrame;
		internal static int sEscapeFrame = -1;

		public static event Action<string> OnHostLog;

		public static bool QuitRequested { get; internal set; }

		public static void HostLog(string line) {
			Action<string> handler = OnHostLog;
			if (handler != null) {
				handler(line);
			}
		}

		// A host message, run inside Step on a later frame, once delay seconds of game time have passed (any thread may post).
		public static void Post(Action action, float delay = 0) {
			lock (sPosted) {
				sPosted.Add(new Posted { action = action, time = sTime + Math.Max(0, delay), frame = sFrame, seq = sSeq++ });
			}
		}

		// One frame: time, pending Starts, Updates, due Invokes, coroutines, host messages, then Destroys.
		public static void Step(float dt) {
			sFrame++;
			sDeltaTime = dt;
			sTime += dt;
			for (int pass = 0; pass < 100 && sStarts.Count > 0; pass++) {
				MonoBehaviour[] batch = sStarts.ToArray();
				sStarts.Clear();
				foreach (MonoBehaviour mb in batch) {
					mb.mStartQueued = false;
					if (!mb.mStarted && mb.ActiveAndEnabled) {
						mb.mStarted = true;
						CallMessage(mb, "Start");
					}
				}
			}
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in Visible()) {
				foreach (Component c in go.mComponents) {
					if (c is MonoBehaviour) {
						behaviours.Add((MonoBehaviour)c);
					}
				}
			}
			// Only Update is sent each frame, while Unity also sends FixedUpdate and LateUpdate,
			// which no behaviour receives here.
			foreach (MonoBehaviour mb in behaviours) {
				if (mb.mStarted && mb.ActiveAndEnabled) {
					CallMessage(mb, "Update");
				}
			}
			List<Invocation> due = sInvokes.FindAll(i => i.time <= sTime + EPSILON);
			due.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.seq.CompareTo(b.seq));
			foreach (Invocation i in due) {
				if (sInvokes.Remove(i)) {
					MethodInfo m = FindMethod(i.target.GetType(), i.method, false);
					if (m == null) {
						Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
					} else {
						Call(m, i.target, null);
					}
				}
			}
			foreach (Coroutine co in sCoroutines.ToArray()) {
				if (co.mDone) {
					continue;
				}
				if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy) {
					co.mDone = true;
				} else if (Ready(co)) {
					Advance(co);
				}
			}
			sCoroutines.RemoveAll(co => co.mDone);
			List<Posted> posted;
			lock (sPosted) {
				posted = sPosted.FindAll(p => p.frame < sFrame && p.time <= sTime + EPSILON);
				sPosted.RemoveAll(p => posted.Contains(p));
			}
			posted.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.seq.CompareTo(b.seq));
			foreach (Posted p in posted) {
				try {
					p.action();
				} catch (Exception e) {
					LogException(e);
				}
			}
			while (sDestroyQueue.Count > 0) {
				Object o = sDestroyQueue[0];
				sDestroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		// Frames of 1/30 s until that much game time has passed (at least one frame).
		public static void Run(float seconds) {
			double end = sTime + seconds;
			do {
				Step(FRAME);
			} while (sTime < end - EPSILON);
		}

		// The topmost enabled Button of that name (last in draw order) gets its onClick.
		public static bool Click(string name) {
			// Checks only that the Button component is enabled and its object active, while a
			// Unity click also needs the button to be interactable and reached by a raycast.
			Button button = null;
			foreach (GameObject go in Visible()) {
				Button b = go.name == name ? go.GetComponent<Button>() : null;
				if (b != null && b.mEnabled) {
					button = b;
				}
			}
			if (button == null) {
				return false;
			}
			if (button.onClick != null) {
				try {
					button.onClick.Invoke();
				} catch (Exception e) {
					LogException(e);
				}
			}
			return true;
		}

		public static bool PointerDown(string name) { return Pointer<IPointerDownHandler>(name, true, (h, e) => h.OnPointerDown(e)); }
		/// <summary>
		/// Enter reaches only the nearest object that has a handler, while Unity sends
		/// OnPointerEnter to each newly entered object from the hit one up the hierarchy.
		/// </summary>
		public static bool PointerEnter(string name) { return Pointer<IPointerEnterHandler>(name, false, (h, e) => h.OnPointerEnter(e)); }
		/// <summary>
		/// The up event goes to the object named here, while Unity sends OnPointerUp to the object
		/// that received the press.
		/// </summary>
		public static bool PointerUp(string name) { return Pointer<IPointerUpHandler>(name, false, (h, e) => h.OnPointerUp(e)); }

		// The nearest object up the parent chain of the topmost object of that name that has a handler gets the event.
		static bool Pointer<T>(string name, bool press, Action<T, PointerEventData> call) where T : class {
			GameObject hit = Topmost(name, go => true);
			if (hit == null) {
				return false;
			}
			// The pointer position is the hit object's transform position, while Unity's
			// PointerEventData.position is the pointer's place on the screen in pixels.
			Vector2 position = hit.transform.position;
			if (press) {
				sPressPosition = position;
			}
			PointerEventData data = new PointerEventData { position = position, pressPosition = sPressPosition, pointerEnter = hit, pointerPress = hit };
			for (Transform t = hit.transform; t != null; t = t.mParent) {
				bool handled = false;
				foreach (Component c in t.mGameObject.mComponents.ToArray()) {
					T handler = c as T;
					if (handler != null && !c.mDestroyed && (!(c is Behaviour) || ((Behaviour)c).mEnabled)) {
						handled = true;
						try {
							call(handler, data);
						} catch (Exception e) {
							LogException(e);
						}
					}
				}
				if (handled) {
					return true;
				}
			}
			return false;
		}

		public static bool SetInputText(string name, string text) {
			GameObject go = Topmost(name, g => g.GetComponent<InputField>() != null);
			if (go == null) {
				return false;
			}
			go.GetComponent<InputField>().text = text;
			return true;
		}

		// Input.GetKeyDown(KeyCode.Escape) is true during the next frame only.
		public static void PressEscape() { sEscapeFrame = sFrame + 1; }

		// One line per visible object that shows something (`name [button] "text"`) or holds one, two spaces per depth level.
		public static string Screen() {
			StringBuilder sb = new StringBuilder();
			foreach (Transform root in sRoots.ToArray()) {
				ScreenLines(root.mGameObject, 0, sb);
			}
			return sb.ToString().TrimEnd('\n');
		}

		// Writes the lines of go's subtree; an object is named when it or something under it shows.
		static bool ScreenLines(GameObject go, int depth, StringBuilder sb) {
			if (!go.mActiveSelf) {
				return false;
			}
			Text text = go.GetComponent<Text>();
			Button button = go.GetComponent<Button>();
			InputField input = go.GetComponent<InputField>();
			string label = input != null && input.mEnabled ? input.text : text != null && text.mEnabled ? text.text : null;
			bool isButton = button != null && button.mEnabled;
			int at = sb.Length;
			bool shown = false;
			foreach (Transform child in go.mTransform.mChildren.ToArray()) {
				shown |= ScreenLines(child.mGameObject, depth + 1, sb);
			}
			if (!shown && !isButton && !(input != null && input.mEnabled) && string.IsNullOrEmpty(label)) {
				return false;
			}
			StringBuilder line = new StringBuilder();
			line.Append(' ', depth * 2).Append(go.name);
			if (isButton) {
				line.Append(" [button]");
			}
			if (input != null && input.mEnabled) {
				line.Append(" [input]");
			}
			if (!string.IsNullOrEmpty(label)) {
				line.Append(" \"").Append(label.Replace("\n", "\\n")).Append('"');
			}
			sb.Insert(at, line.Append('\n').ToString());
			return true;
		}

		// Destroys every scene object at once and starts the clock, the prefs and the caches afresh.
		public static void Reset() {
			for (int pass = 0; pass < 10 && sRoots.Count > 0; pass++) {
				foreach (Transform root in sRoots.ToArray()) {
					DestroyNow(root.mGameObject);
				}
			}
			sRoots.Clear();
			sStarts.Clear();
			sInvokes.Clear();
			sCoroutines.Clear();
			lock (sPosted) {
				sPosted.Clear();
			}
			sDestroyQueue.Clear();
			sTime = 0;
			sDeltaTime = 0;
			sFrame = 0;
			sEscapeFrame = -1;
			sPressPosition = Vector2.zero;
			QuitRequested = false;
			PlayerPrefs.Reload();
			Resources.ClearCache();
		}

		// Active scene objects in draw order: roots in creation order, children in sibling order.
		internal static List<GameObject> Visible() {
			List<GameObject> list = new List<GameObject>();
			foreach (Transform root in sRoots) {
				AddVisible(root, list);
			}
			return list;
		}

		static void AddVisible(Transform t, List<GameObject> list) {
			if (t.mGameObject.mActiveSelf) {
				list.Add(t.mGameObject);
				foreach (Transform child in t.mChildren) {
					AddVisible(child, list);
				}
			}
		}

		static GameObject Topmost(string name, Predicate<GameObject> match) {
			return Visible().FindLast(go => go.name == name && match(go));
		}

		// Lifecycle.

		internal static void Publish(GameObject root) {
			MarkInScene(root);
			if (root.mTransform.mParent == null) {
				sRoots.Add(root.mTransform);
			}
			if (root.activeInHierarchy) {
				Activate(root);
			}
		}

		static void MarkInScene(GameObject go) {
			go.mIsAsset = false;
			foreach (Transform child in go.mTransform.mChildren) {
				MarkInScene(child.mGameObject);
			}
		}

		internal static void ActiveChanged(GameObject go, bool active) {
			if (active) {
				Activate(go);
			} else {
				Deactivate(go);
			}
		}

		static void Activate(GameObject go) {
			foreach (Component c in go.mComponents.ToArray()) {
				if (!go.activeInHierarchy || go.mDestroyed) {
					return;
				}
				if (c is MonoBehaviour && !c.mDestroyed) {
					((MonoBehaviour)c).DoEnable();
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray()) {
				if (child.mGameObject.mActiveSelf && go.activeInHierarchy) {
					Activate(child.mGameObject);
				}
			}
		}

		static void Deactivate(GameObject go) {
			foreach (Component c in go.mComponents.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					StopCoroutines(co => ReferenceEquals(co.mOwner, mb));
					mb.DoDisable();
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray()) {
				if (child.mGameObject.mActiveSelf) {
					Deactivate(child.mGameObject);
				}
			}
		}

		internal static void QueueDestroy(Object obj) {
			if (!Object.Alive(obj)) {
				return;
			}
			if (!sDestroyQueue.Exists(o => ReferenceEquals(o, obj))) {
				sDestroyQueue.Add(obj);
			}
		}

		// OnDisable (if enabled and active), OnDestroy (if awoken), then fake null; a GameObject takes its children along.
		internal static void DestroyNow(Object obj) {
			if (!Object.Alive(obj)) {
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (component is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (go == null && component == null) {
				obj.mDestroyed = true;
				return;
			}
			List<Component> doomed = new List<Component>();
			List<GameObject> objects = new List<GameObject>();
			if (go != null) {
				CollectTree(go, objects);
				foreach (GameObject g in objects) {
					doomed.AddRange(g.mComponents);
				}
			} else {
				doomed.Add(component);
			}
			foreach (Component c in doomed) {
				if (c is MonoBehaviour) {
					((MonoBehaviour)c).DoDisable();
				}
			}
			foreach (Component c in doomed) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).mAwoken) {
					CallMessage(c, "OnDestroy");
				}
			}
			foreach (Component c in doomed) {
				c.mDestroyed = true;
				sInvokes.RemoveAll(i => ReferenceEquals(i.target, c));
				StopCoroutines(co => ReferenceEquals(co.mOwner, c));
			}
			if (go == null) {
				RemoveRef(component.mGameObject.mComponents, component);
				return;
			}
			foreach (GameObject g in objects) {
				g.mDestroyed = true;
			}
			Transform t = go.mTransform;
			RemoveRef(t.mParent != null ? t.mParent.mChildren : sRoots, t);
		}

		// By reference: Equals treats every destroyed object as null.
		internal static bool RemoveRef<T>(List<T> list, T item) where T : class {
			int index = list.FindIndex(x => ReferenceEquals(x, item));
			if (index >= 0) {
				list.RemoveAt(index);
			}
			return index >= 0;
		}

		static void CollectTree(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.mTransform.mChildren) {
				CollectTree(child.mGameObject, list);
			}
		}

		// Reflection messages: any visibility, walking base classes, most-derived first.

		internal static MethodInfo FindMethod(Type type, string name, bool allowArgument) {
			var key = (type, name, allowArgument);
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int count = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethodDefinition && (count == 0 || allowArgument && count == 1) && (found == null || count == 1)) {
						found = m;
					}
				}
			}
			sMethods[key] = found;
			return found;
		}

		internal static void CallMessage(Object target, string name) {
			MethodInfo m = FindMethod(target.GetType(), name, false);
			if (m != null) {
				Call(m, target, null);
			}
		}

		// Exceptions are logged with their stack and the loop goes on, as in Unity; an IEnumerator result runs as a coroutine.
		internal static void Call(MethodInfo m, object target, object[] args) {
			try {
				IEnumerator routine = m.Invoke(target, args) as IEnumerator;
				if (routine != null && target is MonoBehaviour) {
					StartCoroutine((MonoBehaviour)target, routine);
				}
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
			} catch (Exception e) {
				LogException(e);
			}
		}

		internal static void LogException(Exception e) { Console.Error.WriteLine(e); }

		internal static void AddInvoke(MonoBehaviour target, string method, float delay) {
			sInvokes.Add(new Invocation { target = target, method = method, time = sTime + Math.Max(0, delay), seq = sSeq++ });
		}

		// Coroutines: run to the first yield at once; null waits a frame, WaitForSeconds game time,
		// a CustomYieldInstruction until keepWaiting is false, a Coroutine until it ends, an IEnumerator runs nested.

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) {
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!owner.gameObject.inScene || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { mOwner = owner };
			co.mStack.Push(routine);
			sCoroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match) {
			foreach (Coroutine co in sCoroutines) {
				if (match(co)) {
					co.mDone = true;
				}
			}
		}

		static bool Ready(Coroutine co) {
			if (sFrame <= co.mWaitFrame) {
				return false;
			}
			if (co.mWait is WaitForSeconds) {
				return sTime >= co.mWaitUntil - EPSILON;
			}
			if (co.mWait is CustomYieldInstruction) {
				try {
					return !((CustomYieldInstruction)co.mWait).keepWaiting;
				} catch (Exception e) {
					LogException(e);
					return true;
				}
			}
			if (co.mWait is Coroutine) {
				return ((Coroutine)co.mWait).mDone;
			}
			return true;
		}

		static void Advance(Coroutine co) {
			while (!co.mDone) {
				IEnumerator top = co.mStack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					LogException(e);
					co.mDone = true;
					return;
				}
				if (co.mDone) {
					return;
				}
				if (!more) {
					co.mStack.Pop();
					co.mDone = co.mStack.Count == 0;
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator && !(wait is CustomYieldInstruction)) {
					co.mStack.Push((IEnumerator)wait);
					continue;
				}
				co.mWait = wait;
				co.mWaitFrame = sFrame;
				if (wait is WaitForSeconds) {
					co.mWaitUntil = sTime + ((WaitForSeconds)wait).mSeconds;
				}
				return;
			}
		}
	}
}
