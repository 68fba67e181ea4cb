// Stand-in for the Unity engine: the object model the scripts build on – Object (destroyed objects
// compare equal to null), GameObject with its components and active state, Component, Behaviour and
// MonoBehaviour with coroutines and Invoke, and the attributes the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Keeps the engine's object model in plain managed objects: an object counts as null once its
	/// destroyed flag is set. Game objects, components and scripts report their changes to the
	/// shared World, which runs the life cycle. Those changes include registration, new components,
	/// activation, enabling, coroutines and invokes. Destroy only queues an object, while
	/// DestroyImmediate hands it to World at once.
	/// </summary>
	public class Object {
		string _name = string.Empty;
		internal bool destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		/// <summary>
		/// The delay t is ignored, so the object joins the destruction queue at once, unlike Unity,
		/// which destroys it after t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) {
			if (!IsNull(obj)) World.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) {
			World.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) {
			return World.Instantiate(original);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)World.Instantiate(original);
		}

		/// <summary>
		/// Only components are collected, so asking for GameObject gives an empty array, unlike
		/// Unity, which returns the active game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in World.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is T t) found.Add(t);
				}
			}
			return found.ToArray();
		}
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		public int layer;
		/// <summary>
		/// Any string is accepted here and through Component.tag, unlike Unity, which throws when a
		/// tag is set that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name, params Type[] components) {
			this.name = name;
			isAsset = World.assetDepth > 0;
			_transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			_transform._go = this;
			this.components.Add(_transform);
			World.Register(this);
			foreach (Type t in components) {
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
			}
		}

		public Transform transform {
			get { return _transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return _activeSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = _transform; t != null; t = t._parent) {
					if (!t._go._activeSelf) return false;
				}
				return !destroyed;
			}
		}

		public void SetActive(bool value) {
			if (value == _activeSelf) return;
			bool before = activeInHierarchy;
			_activeSelf = value;
			World.HierarchyActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				RequireComponent rc = (RequireComponent)attr;
				foreach (Type needed in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) {
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			components.Add(c);
			c.OnAdded();
			World.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			CollectInChildren(_transform, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found) {
			if (!includeInactive && !t._go.activeInHierarchy) return;
			foreach (Component c in t._go.components) {
				if (c is T x) found.Add(x);
			}
			foreach (Transform child in t.children.ToArray()) CollectInChildren(child, includeInactive, found);
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			World.SendMessage(this, methodName, value, options);
		}

		public static GameObject Find(string name) {
			return World.Find(name);
		}
	}

	public class Component : Object {
		internal GameObject _go;

		public GameObject gameObject {
			get { return _go; }
		}

		public Transform transform {
			get { return _go._transform; }
		}

		public override string name {
			get { return _go.name; }
			set { _go.name = value; }
		}

		public string tag {
			get { return _go.tag; }
			set { _go.tag = value; }
		}

		// Called right after AddComponent attaches this component, before any script message.
		internal virtual void OnAdded() {
		}

		public T GetComponent<T>() {
			return _go.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return _go.GetComponent(type);
		}

		public T[] GetComponents<T>() {
			return _go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			return _go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			return _go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName) {
			_go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value) {
			_go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			_go.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			_go.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component {
		internal bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				World.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		// Life-cycle state the engine keeps for each script.
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return World.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator routine = World.CallMessage(this, methodName, value, value != null, false) as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return World.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) {
			World.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine) {
			World.StopCoroutines(this, c => c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine) {
			World.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines() {
			World.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time) {
			World.invokes.Add(new World.Invocation { owner = this, method = methodName, due = Time.timeAsDouble + time, repeat = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			World.invokes.Add(new World.Invocation { owner = this, method = methodName, due = Time.timeAsDouble + time, repeat = repeatRate });
		}

		public void CancelInvoke() {
			World.invokes.RemoveAll(i => i.owner == (object)this);
		}

		public void CancelInvoke(string methodName) {
			World.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		}
	}

	public class ScriptableObject : Object {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2) {
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) {
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
	}
}
