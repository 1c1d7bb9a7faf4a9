using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from worker threads on the main thread, in Update. The instance is a root
/// object made on first use, so that first use must happen on the main thread.
/// </summary>
public class MainThreadHandler : MonoBehaviour {
	private static MainThreadHandler sInstance;

	private readonly Queue<Action> mQueue = new Queue<Action>();
	private readonly List<Action> mRunning = new List<Action>();

	public static MainThreadHandler Instance {
		get {
			if (sInstance == null) {
				GameObject g = new GameObject("MainThreadHandler");
				g.AddComponent<MainThreadHandler>();
			}
			return sInstance;
		}
	}

	private void Awake() {
		if (sInstance == null) {
			sInstance = this;
			DontDestroyOnLoad(this);
		} else {
			Destroy(this);
		}
	}

	/// <summary>
	/// Thread-safe; the action runs in a later Update on the main thread.
	/// </summary>
	public void Enqueue(Action action) {
		if (action == null) {
			return;
		}
		lock (mQueue) {
			mQueue.Enqueue(action);
		}
	}

	private void Update() {
		lock (mQueue) {
			while (mQueue.Count > 0) {
				mRunning.Add(mQueue.Dequeue());
			}
		}
		// Actions run outside the lock, so they may enqueue more for the next frame.
		foreach (Action action in mRunning) {
			try {
				action();
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}
		mRunning.Clear();
	}

	private void OnDestroy() {
		if (sInstance == this) {
			sInstance = null;
		}
	}
}
