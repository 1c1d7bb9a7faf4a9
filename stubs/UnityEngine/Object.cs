// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (messages, Invoke, coroutines), and its attributes.
using System;
using System.Collections;

namespace UnityEngine {
	public class Object {
		static int sNextId;
		int mId = ++sNextId;
		string mName = "";
		internal bool mDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && mDestroyed; }

		public override int GetHashCode() { return mId; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }

		// Unity's fake null: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = !Alive(a), bNull = !Alive(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		internal Object CloneAsset() {
			// This is a shallow copy, so arrays, lists and other objects held in fields are shared
			// with the original, while Unity gives an instantiated asset its own copies of its
			// serialized data.
			Object copy = (Object)MemberwiseClone();
			copy.mId = ++sNextId;
			return copy;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)GameObject.Clone(original, parent, false, default(Vector3), default(Quaternion)); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)GameObject.Clone(original, null, true, position, rotation); }

		public static void Destroy(Object obj) { Player.QueueDestroy(obj); }

		/// <summary>
		/// Empty body, while Unity moves the object into a scene that is kept when other scenes
		/// load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class Component : Object {
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		internal bool mEnabled = true;

		internal bool ActiveAndEnabled { get { return mEnabled && !mDestroyed && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool mAwoken, mOnEnabled, mStarted, mStartQueued;

		// Awake once, then OnEnable when enabled and active; Start is queued for the next frame.
		internal void DoEnable() {
			if (!mAwoken) {
				mAwoken = true;
				Player.CallMessage(this, "Awake");
			}
			if (mEnabled && !mOnEnabled && !mDestroyed && mGameObject.activeInHierarchy) {
				mOnEnabled = true;
				Player.CallMessage(this, "OnEnable");
				if (!mStarted && !mStartQueued) {
					mStartQueued = true;
					Player.sStarts.Add(this);
				}
			}
		}

		internal void DoDisable() {
			if (mOnEnabled) {
				mOnEnabled = false;
				Player.CallMessage(this, "OnDisable");
			}
		}

		public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
