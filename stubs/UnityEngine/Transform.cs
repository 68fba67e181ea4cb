// Stand-in for the Unity engine: Transform (parent/child tree, local and world position, rotation and
// scale, lookup of children by name or path) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Stores each transform's local position, rotation and scale and derives the world values on
	/// each call by walking up the parent chain, multiplying matrices or rotations, so nothing is
	/// cached. SetParent keeps the world pose when asked and then tells World about any change of
	/// activation.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		public Vector3 localPosition {
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = value.normalized; }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix {
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = (_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value).normalized; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 p) {
			return localToWorldMatrix.MultiplyPoint3x4(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			return worldToLocalMatrix.MultiplyPoint3x4(p);
		}

		public Transform parent {
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			if (newParent == _parent) return;
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			bool before = _go.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				_localScale = new Vector3(Divide(worldScale.x, parentScale.x, _localScale.x), Divide(worldScale.y, parentScale.y, _localScale.y), Divide(worldScale.z, parentScale.z, _localScale.z));
			}
			World.HierarchyActiveChanged(_go, before);
		}

		static float Divide(float a, float b, float fallback) {
			return b == 0 ? fallback : a / b;
		}

		public Transform root {
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) {
			return Find(path);
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
