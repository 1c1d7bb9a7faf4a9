/*
 * Runs a Verlet-style box simulation for UI elements, with each box's RectTransform anchored
 * position as its point. The box keeps its current and previous positions, and velocity is the
 * difference between them. UpdatePosition advances that pair one step. CollisionTest pushes two
 * overlapping boxes apart along the axis where they overlap least, sharing the push by inverse
 * mass. The simulated position reaches the screen only through UpdateUIPosition or the position
 * setter.
 */
using UnityEngine;

public class AABox : MonoBehaviour
{
	public const float STOP_EPSILON = 0.01f;

	public int m_Width;
	public int m_Height;
	public float m_InvMass;
	public float m_Damping = 1.0f;

	public Vector2 acceleration { get; set; }

	public Vector2 position {
		get { return mPosition; }
		set {
			// Writing both positions to the same value clears the implied velocity, so the box is
			// placed at rest.
			mPosition = mOldPosition = value;
			(transform as RectTransform).anchoredPosition = value;
		}
	}

	public Vector2 velocity {
		// Velocity is the displacement per step, not per second.
		get { return mPosition - mOldPosition; }
		set { mOldPosition = mPosition - value; }
	}

	private Vector2 mPosition;
	private Vector2 mOldPosition;

	// Use this for initialization
	void Start () {
		mPosition = mOldPosition = (transform as RectTransform).anchoredPosition;
	}

	public void UpdatePosition(float dt) {
		Vector2 oldPos = mPosition;
		// Damping scales the carried displacement. For example, position (10,0), old (8,0),
		// damping 1 and no acceleration gives (12,0).
		mPosition += (mPosition - mOldPosition) * m_Damping + acceleration * dt * dt;
		mOldPosition = oldPos;
	}

	public bool CollisionTest(AABox other) {
		float minDistance = float.MaxValue;
		Vector2 normal = Vector2.zero;

		// Halves the size in floats, so odd widths keep their half unit.
		float distance = IntervalDistance(x1:mPosition.x - m_Width / 2f, x2:mPosition.x + m_Width / 2f,
			x3:other.mPosition.x - other.m_Width / 2f, x4:other.mPosition.x + other.m_Width / 2f);
		// A result of zero or more means the x intervals touch or have a gap, so the boxes cannot
		// overlap.
		if (distance >= 0f) {
			return false;
		}
		minDistance = Mathf.Abs(distance);
		// The normal's length is the overlap depth, so it later serves as the push distance.
		normal.Set(minDistance, 0f);

		distance = IntervalDistance(x1:mPosition.y - m_Height / 2f, x2:mPosition.y + m_Height / 2f,
			x3:other.mPosition.y - other.m_Height / 2f, x4:other.mPosition.y + other.m_Height / 2f);
		if (distance >= 0f) {
			return false;
		}

		if (minDistance > Mathf.Abs(distance)) {
			minDistance = Mathf.Abs(distance);
			normal.Set(0f, minDistance);
		}

		// Flipping the normal makes it point from the other box toward this one, so the two boxes
		// move apart.
		if (Vector2.Dot(mPosition - other.mPosition, normal) < 0f) {
			normal = -normal;
		}

		// The ratio makes the two shares add up to the full overlap. With inverse masses 1 and 1,
		// each box moves half. If both are zero, neither box moves.
		float ratio = m_InvMass + other.m_InvMass > 0f ? 1f / (m_InvMass + other.m_InvMass) : 0.5f;
		mPosition += normal * m_InvMass * ratio;
		other.mPosition -= normal * other.m_InvMass * ratio;

		return true;
	}

	public void UpdateUIPosition() {
		(transform as RectTransform).anchoredPosition = mPosition;
	}

	public bool IsStopped() {
		// The threshold is compared with the last step's displacement.
		return (mPosition - mOldPosition).magnitude < STOP_EPSILON;
	}

	/// <summary>
	/// The result is negative when the intervals overlap. For example, [0,10] against [6,16] gives
	/// 6-10 = -4.
	/// </summary>
	private static float IntervalDistance(float x1, float x2, float x3, float x4) {
		if (x1 < x3) {
			return x3 - x2;
		} else {
			return x1 - x4;
		}
	}
}
