using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named preset animations.
/// </summary>
public class UIAnimationManager {
	public const string SHAKE = "shake";

	private const float SHAKE_OFFSET = 8f;
	private const float SHAKE_STEP_DURATION = 0.05f;

	/// <summary>
	/// Targets shaking now; a second shake is ignored until the first ends, so the target always
	/// comes back to where it started.
	/// </summary>
	private static readonly HashSet<Transform> sShaking = new HashSet<Transform>();

	public static void StartAnimation(string name, Transform target) {
		if (target == null) {
			return;
		}
		switch (name) {
		case SHAKE:
			Shake(target);
			break;
		default:
			Debug.LogWarning("UIAnimationManager: unknown animation " + name);
			break;
		}
	}

	/// <summary>
	/// Right, left, and back to the start: three short translations chained by their end
	/// listeners.
	/// </summary>
	private static void Shake(Transform target) {
		if (sShaking.Contains(target)) {
			return;
		}
		sShaking.Add(target);
		Vector3 start = target.localPosition;
		float[] xs = { start.x, start.x + SHAKE_OFFSET, start.x - SHAKE_OFFSET, start.x };
		StartShakeStep(target, xs, start.y, 0);
	}

	private static void StartShakeStep(Transform target, float[] xs, float y, int step) {
		if (step + 1 >= xs.Length || target == null) {
			sShaking.Remove(target);
			return;
		}
		TranslateAnimation translate = new TranslateAnimation(xs[step], y, xs[step + 1], y);
		translate.duration = SHAKE_STEP_DURATION;
		translate.endListener = (UIAnimation anim) => {
			StartShakeStep(target, xs, y, step + 1);
		};
		translate.Start(target.gameObject);
	}
}
