// Stands in for UnityEngine's Transform and RectTransform: the hierarchy and 2D placement (rotation about z only), no layout engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		float localAngle;

		internal void CopyFrom(Transform other)
		{
			parentTransform = other.parentTransform;
			children = other.children;
			localPosition = other.localPosition;
			localScale = other.localScale;
			localAngle = other.localAngle;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
			foreach (Transform child in children) child.parentTransform = this;
		}

		float WorldAngle { get { return localAngle + (parentTransform == null ? 0f : parentTransform.WorldAngle); } }
		public Quaternion localRotation { get { return Quaternion.Euler(0f, 0f, localAngle); } set { localAngle = value.eulerAngles.z; } }
		public Quaternion rotation
		{
			get { return Quaternion.Euler(0f, 0f, WorldAngle); }
			set { localAngle = value.eulerAngles.z - (parentTransform == null ? 0f : parentTransform.WorldAngle); }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		static Vector3 Turn(Vector3 v, float degrees)
		{
			float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			return position + Turn(new Vector3(p.x * s.x, p.y * s.y, p.z * s.z), WorldAngle);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Turn(p - position, -WorldAngle);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 right
		{
			get { return Turn(Vector3.right, WorldAngle); }
			set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public Transform Find(string n)
		{
			// Only a direct child whose name matches exactly is found, whereas Unity's Find also
			// follows slash-separated paths to deeper children.
			foreach (Transform child in children) if (child.name == n) return child;
			return null;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool was = go.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			float angle = WorldAngle;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
				localAngle = angle - (p == null ? 0f : p.WorldAngle);
				position = pos;
			}
			if (was != go.activeInHierarchy) Engine.ActivationChanged(go, !was);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Vector2 anchoredPosition
		{
			// Here the anchored position is simply the local position, whereas in Unity it is
			// measured from the anchors.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Vector3 s = lossyScale, c = position;
			// Corners are spread evenly around the position, as if the pivot were centred, and
			// rotation is ignored, whereas Unity uses the pivot and rotation; for example,
			// sizeDelta (4, 2) at the origin gives (-2,-1), (-2,1), (2,1), (2,-1).
			float w = sizeDelta.x * s.x / 2, h = sizeDelta.y * s.y / 2;
			fourCornersArray[0] = c + new Vector3(-w, -h);
			fourCornersArray[1] = c + new Vector3(-w, h);
			fourCornersArray[2] = c + new Vector3(w, h);
			fourCornersArray[3] = c + new Vector3(w, -h);
		}
	}
}
