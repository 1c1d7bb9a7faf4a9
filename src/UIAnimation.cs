using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the UI tweens. Start only registers the tween with a runner component on the target;
/// frames advance it in Update, so nothing finishes inside Start and an endListener set right
/// after Start is still called, once, when the tween ends.
/// </summary>
public abstract class UIAnimation {
	public float duration = 0.3f;
	public float startDelay;
	public Action<UIAnimation> endListener;

	protected GameObject mTarget;
	private float mElapsed;

	public void Start(GameObject target) {
		if (target == null) {
			return;
		}
		mTarget = target;
		mElapsed = 0;
		Runner runner = target.GetComponent<Runner>();
		if (runner == null) {
			runner = target.AddComponent<Runner>();
		}
		runner.Add(this);
	}

	/// <summary>
	/// Applies the tween at progress t from 0 to 1.
	/// </summary>
	protected abstract void Apply(float t);

	/// <summary>
	/// Advances by dt seconds; true once the tween has ended.
	/// </summary>
	private bool Step(float dt) {
		mElapsed += dt;
		if (mElapsed < startDelay) {
			return false;
		}
		float t = duration <= 0 ? 1f : Mathf.Clamp01((mElapsed - startDelay) / duration);
		Apply(t);
		if (t < 1f) {
			return false;
		}
		if (endListener != null) {
			endListener(this);
		}
		return true;
	}

	/// <summary>
	/// Drives the tweens of its GameObject; tweens pause while the object is inactive.
	/// </summary>
	public class Runner : MonoBehaviour {
		private readonly List<UIAnimation> mAnimations = new List<UIAnimation>();

		public void Add(UIAnimation animation) {
			if (!mAnimations.Contains(animation)) {
				mAnimations.Add(animation);
			}
		}

		private void Update() {
			// A copy, because an end listener may start another tween on this object.
			UIAnimation[] running = mAnimations.ToArray();
			foreach (UIAnimation animation in running) {
				if (animation.Step(Time.deltaTime)) {
					mAnimations.Remove(animation);
				}
			}
		}
	}
}
