// Stand-in for the Unity engine: cameras (projection between the screen and the world, orthographic
// or perspective) and physics raycasts against box and mesh colliders in world space.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TransparencySortMode {
		Default,
		Perspective,
		Orthographic
	}

	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public TransparencySortMode transparencySortMode;

		public int pixelWidth {
			// The whole screen in this stub: there is no viewport rectangle to narrow it, unlike
			// Unity's cameras.
			get { return Screen.width; }
		}

		public int pixelHeight {
			get { return Screen.height; }
		}

		public float aspect {
			get { return (float)pixelWidth / pixelHeight; }
		}

		// Enabled cameras on active objects, lowest depth first.
		public static Camera[] allCameras {
			get {
				List<Camera> cameras = new List<Camera>();
				foreach (GameObject go in World.SceneObjects()) {
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components) {
						if (c is Camera cam && cam.enabled) cameras.Add(cam);
					}
				}
				Camera[] sorted = cameras.ToArray();
				System.Array.Sort(sorted, (a, b) => a.depth.CompareTo(b.depth));
				return sorted;
			}
		}

		// The first camera tagged MainCamera, else the first camera.
		public static Camera main {
			get {
				Camera[] all = allCameras;
				foreach (Camera c in all) {
					if (c.tag == "MainCamera") return c;
				}
				// With no camera tagged MainCamera this stub falls back to the first camera,
				// unlike Unity, where Camera.main is then null.
				return all.Length > 0 ? all[0] : null;
			}
		}

		// Half the view's height and width at a distance along the view direction.
		Vector2 HalfExtents(float distance) {
			float halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector2 half = HalfExtents(position.z);
			Vector3 local = new Vector3((position.x / pixelWidth * 2 - 1) * half.x, (position.y / pixelHeight * 2 - 1) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtents(local.z);
			return new Vector3((local.x / half.x + 1) * 0.5f * pixelWidth, (local.y / half.y + 1) * 0.5f * pixelHeight, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, direction);
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform {
			get { return collider != null ? collider.transform : null; }
		}
	}

	public static class Physics {
		public const int DefaultRaycastLayers = -5;

		// The nearest enabled collider on an active object of the masked layers that the ray enters.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (GameObject go in World.SceneObjects()) {
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
				foreach (Component c in go.components) {
					if (c is Collider col && col.enabled && col.Intersect(ray, out float d) && d <= best) {
						best = d;
						hitInfo = new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) };
					}
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}
	}

	public abstract class Collider : Component {
		public bool enabled = true;

		internal abstract bool Intersect(Ray ray, out float distance);
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// Added beside a mesh, the box fits the mesh.
		internal override void OnAdded() {
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null) {
				center = filter.sharedMesh.bounds.center;
				size = filter.sharedMesh.bounds.size;
			}
		}

		// Slab test in the box's own space; a ray starting inside the box does not hit it.
		internal override bool Intersect(Ray ray, out float distance) {
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(d[i]) < 1e-9f) {
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || near < 0) return false;
			distance = near;
			return true;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;

		internal override void OnAdded() {
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null) sharedMesh = filter.sharedMesh;
		}

		// Triangles are hit from their front side only, as the engine's mesh colliders are.
		internal override bool Intersect(Ray ray, out float distance) {
			distance = float.PositiveInfinity;
			if (sharedMesh == null) return false;
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3[] v = sharedMesh.vertices;
			int[] tri = sharedMesh.triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3) {
				Vector3 a = m.MultiplyPoint3x4(v[tri[i]]), b = m.MultiplyPoint3x4(v[tri[i + 1]]), c = m.MultiplyPoint3x4(v[tri[i + 2]]);
				Vector3 e1 = b - a, e2 = c - a;
				if (Vector3.Dot(Vector3.Cross(e1, e2), ray.direction) >= 0) continue;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-12f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0 || u > 1) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				if (w < 0 || u + w > 1) continue;
				float t = Vector3.Dot(e2, q) / det;
				if (t >= 0 && t < distance) distance = t;
			}
			return !float.IsPositiveInfinity(distance);
		}
	}
}
