// Stand-in for Unity's Transform and RectTransform: the hierarchy and plain positions (no layout, no rotation maths).
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition;
		Vector3 mLocalEulerAngles;
		Quaternion mRotation = Quaternion.identity;

		internal Transform() { }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		/// <summary>
		/// Kept apart from localEulerAngles in this stub, so setting one leaves the other
		/// unchanged; in Unity they describe the same rotation.
		/// </summary>
		public Quaternion rotation { get { return mRotation; } set { mRotation = value; } }
		public Vector3 localEulerAngles { get { return mLocalEulerAngles; } set { mLocalEulerAngles = value; } }

		// World position: the local positions summed up the parent chain.
		public Vector3 position {
			// Ignores parent rotation and scale, where Unity applies both when turning local into
			// world positions.
			get { return mParent == null ? mLocalPosition : mParent.position + mLocalPosition; }
			set { mLocalPosition = mParent == null ? value : value - mParent.position; }
		}

		/// <summary>
		/// Only subtracts this position here; Unity also undoes rotation and scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 position) { return position - this.position; }

		// A "/"-separated path of child names; inactive children are found too.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.mChildren.Find(c => c.name == part);
				if (t == null) {
					return null;
				}
			}
			return t;
		}

		List<Transform> Siblings { get { return mParent != null ? mParent.mChildren : mGameObject.mIsAsset ? null : Player.sRoots; } }

		public int GetSiblingIndex() { return Siblings == null ? 0 : Siblings.FindIndex(t => ReferenceEquals(t, this)); }

		public void SetSiblingIndex(int index) {
			List<Transform> list = Siblings;
			if (list != null && Player.RemoveRef(list, this)) {
				list.Insert(Mathf.Clamp(index, 0, list.Count), this);
			}
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void DetachChildren() {
			foreach (Transform child in mChildren.ToArray()) {
				child.SetParent(null, true);
			}
		}

		public void SetParent(Transform parent, bool worldPositionStays = true) {
			if (ReferenceEquals(parent, mParent)) {
				return;
			}
			for (Transform t = parent; t != null; t = t.mParent) {
				if (ReferenceEquals(t, this)) {
					return;
				}
			}
			Vector3 world = position;
			GameObject go = mGameObject;
			bool was = go.activeInHierarchy;
			if (Siblings != null) {
				Player.RemoveRef(Siblings, this);
			}
			mParent = parent;
			if (Siblings != null) {
				Siblings.Add(this);
			}
			if (worldPositionStays) {
				position = world;
			}
			if (go.inScene && was != go.activeInHierarchy) {
				Player.ActiveChanged(go, !was);
			}
		}

		internal virtual void CopyValues(Transform source) {
			mLocalPosition = source.mLocalPosition;
			mLocalEulerAngles = source.mLocalEulerAngles;
			mRotation = source.mRotation;
		}
	}

	public sealed class RectTransform : Transform {
		static readonly Vector2 sCentre = new Vector2(0.5f, 0.5f);
		Vector2 mSizeDelta;
		Vector2 mAnchorMin = sCentre;
		Vector2 mAnchorMax = sCentre;
		Vector2 mPivot = sCentre;

		internal RectTransform() { }

		// The local x, y.
		public Vector2 anchoredPosition {
			// Equals the local x and y here whatever the anchors are; in Unity it is measured from
			// the anchor reference point.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }
		public Vector2 anchorMin { get { return mAnchorMin; } set { mAnchorMin = value; } }
		public Vector2 anchorMax { get { return mAnchorMax; } set { mAnchorMax = value; } }

		// Centred on the pivot, sized by sizeDelta.
		public Rect rect { get { return new Rect(-mSizeDelta.x * mPivot.x, -mSizeDelta.y * mPivot.y, mSizeDelta.x, mSizeDelta.y); } }

		public Vector2 offsetMin {
			get { return anchoredPosition - Scale(mSizeDelta, mPivot); }
			set {
				Vector2 offset = value - offsetMin;
				mSizeDelta -= offset;
				anchoredPosition += Scale(offset, Vector2.one - mPivot);
			}
		}

		public Vector2 offsetMax {
			get { return anchoredPosition + Scale(mSizeDelta, Vector2.one - mPivot); }
			set {
				Vector2 offset = value - offsetMax;
				mSizeDelta += offset;
				anchoredPosition += Scale(offset, mPivot);
			}
		}

		static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

		internal override void CopyValues(Transform source) {
			base.CopyValues(source);
			RectTransform rt = source as RectTransform;
			if (rt != null) {
				mSizeDelta = rt.mSizeDelta;
				mAnchorMin = rt.mAnchorMin;
				mAnchorMax = rt.mAnchorMax;
				mPivot = rt.mPivot;
			}
		}
	}
}
