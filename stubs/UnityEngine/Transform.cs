// Stand-in for UnityEngine.Transform (Unity engine): position hierarchy by translation only (a child's
// position is its parent's plus its local position); scales multiply for lossyScale; rotations compose.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Vector3 position
		{
			get { return parentRaw == null ? localPosition : parentRaw.position + localPosition; }
			set { localPosition = parentRaw == null ? value : value - parentRaw.position; }
		}

		public Quaternion rotation
		{
			get { return parentRaw == null ? localRotation : parentRaw.rotation * localRotation; }
			set { localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentRaw == null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			// Turns the object the shortest way so that its up points along value.
			set {
				Vector3 from = up, to = value.normalized;
				Vector3 axis = Vector3.Cross(from, to);
				float dot = Mathf.Clamp(Vector3.Dot(from, to), -1f, 1f);
				if (axis.sqrMagnitude < 1e-10f) axis = dot > 0 ? Vector3.up : Vector3.Cross(from, Vector3.right).sqrMagnitude > 1e-6f ? Vector3.Cross(from, Vector3.right) : Vector3.Cross(from, Vector3.forward);
				// Turns from the current up, so the turn about the old up axis is kept. Unity's
				// setter sets the rotation to FromToRotation(Vector3.up, value) instead, which
				// drops that turn.
				rotation = Quaternion.AngleAxis((float)System.Math.Acos(dot) * Mathf.Rad2Deg, axis) * rotation;
			}
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Setting the parent keeps the world position and scale, as Unity does.
		public Transform parent
		{
			get { return parentRaw; }
			set {
				if (value == parentRaw) return;
				for (Transform t = value; t != null; t = t.parentRaw)
					if (t == this) { Debug.LogError("Cannot parent " + name + " under itself"); return; }
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				if (value != null) {
					Vector3 ps = value.lossyScale;
					localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				} else localScale = scale;
				Host.Refresh(go);
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		internal void SetParentRaw(Transform p)
		{
			if (parentRaw != null) parentRaw.children.Remove(this);
			parentRaw = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root { get { return parentRaw == null ? this : parentRaw.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentRaw) if (t == p) return true;
			return false;
		}

		// A child by name, or a path "a/b" of children; inactive ones too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
	}
}
