using UnityEngine;

/// <summary>
/// Moves the target's localPosition from (fromX, fromY) to (toX, toY), keeping its z.
/// </summary>
public class TranslateAnimation : UIAnimation {
	private float mFromX;
	private float mFromY;
	private float mToX;
	private float mToY;

	public TranslateAnimation(float fromX, float fromY, float toX, float toY) {
		mFromX = fromX;
		mFromY = fromY;
		mToX = toX;
		mToY = toY;
	}

	protected override void Apply(float t) {
		Transform transform = mTarget.transform;
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Lerp(mFromX, mToX, t), Mathf.Lerp(mFromY, mToY, t), position.z);
	}
}
