// Stand-in for the Unity engine: the one world the scripts live in – the objects of the loaded scene,
// the life-cycle messages in the engine's order (Awake and OnEnable when a script comes alive on an
// active object, Start before its first Update, Update, OnGUI, OnDisable, OnDestroy), SendMessage,
// coroutines, Invoke, destruction at the end of the frame, Instantiate and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class World {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<(string target, string method, string arg, long frame)> nativeMessages = new List<(string, string, string, long)>();
		internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
		internal static int assetDepth, deferDepth;
		internal static long frame;
		internal static double time;
		internal static bool quitRequested, quitDone;

		internal sealed class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float repeat;
		}

		internal static void Register(GameObject go) {
			if (!go.isAsset) objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed) yield return go;
			}
		}

		static bool Quiet(GameObject go) {
			return go.isAsset || deferDepth > 0;
		}

		internal static void ComponentAdded(Component c) {
			if (c is MonoBehaviour mb && !Quiet(c.gameObject) && c.gameObject.activeInHierarchy) Activate(mb);
		}

		static void Activate(MonoBehaviour mb) {
			if (!mb.awoken) {
				mb.awoken = true;
				CallMessage(mb, "Awake", null, false, true);
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			}
			if (mb._enabled && !mb.live) {
				mb.live = true;
				CallMessage(mb, "OnEnable", null, false, true);
			}
		}

		static void Deactivate(MonoBehaviour mb) {
			if (mb.live) {
				mb.live = false;
				CallMessage(mb, "OnDisable", null, false, true);
			}
		}

		static void Subtree(Transform t, List<GameObject> into) {
			into.Add(t.gameObject);
			foreach (Transform child in t.children.ToArray()) Subtree(child, into);
		}

		static void ActivateSubtree(GameObject root) {
			List<GameObject> all = new List<GameObject>();
			Subtree(root.transform, all);
			foreach (GameObject go in all) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.destroyed) Activate(mb);
				}
			}
		}

		internal static void HierarchyActiveChanged(GameObject go, bool before) {
			if (Quiet(go) || go.destroyed || before == go.activeInHierarchy) return;
			if (!before) {
				ActivateSubtree(go);
				return;
			}
			List<GameObject> all = new List<GameObject>();
			Subtree(go.transform, all);
			foreach (GameObject g in all) {
				foreach (Component c in g.components.ToArray()) {
					if (c is MonoBehaviour mb) {
						Deactivate(mb);
						StopCoroutines(mb, x => true);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			if (!(b is MonoBehaviour mb) || Quiet(b.gameObject) || !mb.gameObject.activeInHierarchy) return;
			if (mb._enabled) Activate(mb);
			else Deactivate(mb);
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			if (obj is GameObject go) {
				List<GameObject> all = new List<GameObject>();
				Subtree(go.transform, all);
				foreach (GameObject g in all) {
					foreach (Component c in g.components.ToArray()) {
						if (c is MonoBehaviour mb) Deactivate(mb);
					}
				}
				foreach (GameObject g in all) {
					foreach (Component c in g.components.ToArray()) {
						if (c is MonoBehaviour mb) Forget(mb);
					}
				}
				foreach (GameObject g in all) {
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					Deactivate(mb);
					Forget(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void Forget(MonoBehaviour mb) {
			if (mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy", null, false, false);
			StopCoroutines(mb, x => true);
			invokes.RemoveAll(i => i.owner == (object)mb);
		}

		internal static GameObject Find(string name, bool includeInactive = false) {
			bool anchored = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in SceneObjects()) {
				if (go.name != parts[parts.Length - 1] || !includeInactive && !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--) {
					t = t._parent;
					if (t == null || t.name != parts[i]) break;
				}
				if (i < 0 && (!anchored || t._parent == null)) return go;
			}
			return null;
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string), MethodInfo[]> messageCache = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name on the most derived class that declares one, public or not.
		static MethodInfo[] Candidates(Type type, string name) {
			if (messageCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				List<MethodInfo> here = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && !m.IsGenericMethodDefinition) here.Add(m);
				}
				if (here.Count > 0) {
					found = here.ToArray();
					break;
				}
			}
			messageCache[(type, name)] = found;
			return found;
		}

		static bool Accepts(ParameterInfo[] ps, object value) {
			if (ps.Length == 0) return false;
			for (int i = 1; i < ps.Length; i++) {
				if (!ps[i].HasDefaultValue) return false;
			}
			Type p = ps[0].ParameterType;
			if (value == null) return !p.IsValueType;
			return p.IsInstanceOfType(value) || (p == typeof(float) && (value is int || value is double));
		}

		static MethodInfo Pick(MethodInfo[] candidates, object value, bool hasArg) {
			if (hasArg) {
				foreach (MethodInfo m in candidates) {
					if (Accepts(m.GetParameters(), value)) return m;
				}
			}
			foreach (MethodInfo m in candidates) {
				if (m.GetParameters().Length == 0) return m;
			}
			return null;
		}

		internal static bool HasMessage(MonoBehaviour mb, string name, object value, bool hasArg) {
			return Pick(Candidates(mb.GetType(), name), value, hasArg) != null;
		}

		// Calls a script's message method; one that returns IEnumerator starts as a coroutine when
		// startCoroutine is set. Exceptions are logged, as the engine does, and do not stop the frame.
		internal static object CallMessage(MonoBehaviour mb, string name, object value, bool hasArg, bool startCoroutine) {
			MethodInfo m = Pick(Candidates(mb.GetType(), name), value, hasArg);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length > 0) {
				args = new object[ps.Length];
				args[0] = value != null && ps[0].ParameterType == typeof(float) && !(value is float) ? Convert.ToSingle(value) : value;
				for (int i = 1; i < ps.Length; i++) args[i] = ps[i].DefaultValue;
			}
			object result;
			try {
				result = m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
			if (startCoroutine && result is IEnumerator routine) StartCoroutine(mb, routine, null);
			return result;
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options) {
			if (string.IsNullOrEmpty(name) || go == null) return;
			bool received = false;
			if (go.activeInHierarchy) {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.destroyed && HasMessage(mb, name, value, true)) {
						received = true;
						CallMessage(mb, name, value, true, true);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void Broadcast(string name, object value, bool hasArg, Func<MonoBehaviour, bool> which) {
			foreach (GameObject go in SceneObjects()) {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.destroyed && which(mb)) {
						if (name == "OnGUI") GUI.owner = go;
						CallMessage(mb, name, value, hasArg, true);
					}
				}
			}
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName) {
			if (mb == null || !mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb != null ? mb.name : "null") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			if (c.done) return;
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (c.done) return;
			if (!more) {
				c.done = true;
				coroutines.Remove(c);
				foreach (Coroutine waiter in c.waiters.ToArray()) {
					waiter.wait = null;
					Advance(waiter);
				}
				return;
			}
			object y = c.routine.Current;
			c.wait = null;
			c.endOfFrame = false;
			c.waitTime = -1;
			c.waitFrame = frame + 1;
			if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested, null);
			if (y is WaitForSeconds w) {
				c.waitTime = time + w.seconds;
			} else if (y is WaitForEndOfFrame) {
				c.endOfFrame = true;
			} else if (y is Coroutine child) {
				if (!child.done) {
					c.wait = child;
					child.waiters.Add(c);
				}
			} else if (y is WWW || y is AsyncOperation) {
				c.wait = y;
			}
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.endOfFrame != endOfFrame || c.wait is Coroutine) continue;
				if (c.wait is WWW www && !www.isDone) continue;
				if (c.wait is AsyncOperation op && !op.isDone) continue;
				if (c.wait == null && (c.waitTime >= 0 ? time < c.waitTime - 1e-6 : frame < c.waitFrame)) continue;
				Advance(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner == (object)mb && which(c)) {
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		static void RunInvokes() {
			foreach (Invocation inv in invokes.ToArray()) {
				if (!invokes.Contains(inv) || inv.due > time + 1e-6) continue;
				if (inv.repeat > 0) inv.due += inv.repeat;
				else invokes.Remove(inv);
				CallMessage(inv.owner, inv.method, null, false, true);
			}
		}

		// ---- the frame ----

		internal static void Step(float dt) {
			WWW.WaitForRequests();
			frame++;
			time += dt;
			Time.deltaTime = dt;
			Input.BeginFrame();
			foreach (var m in nativeMessages.ToArray()) {
				if (m.frame > frame) continue;
				nativeMessages.Remove(m);
				GameObject target = Find(m.target);
				if (target == null) Debug.LogError("SendMessage: object " + m.target + " not found!");
				else target.SendMessage(m.method, m.arg);
			}
			RunStarts();
			// Each frame here broadcasts only Update and, below, OnGUI once. Unity also calls
			// FixedUpdate and LateUpdate on enabled scripts, and calls OnGUI once per GUI event,
			// usually several times a frame, so scripts that rely on those get no calls here.
			Broadcast("Update", null, false, mb => mb.live && mb.started);
			RunInvokes();
			RunCoroutines(false);
			Broadcast("OnGUI", null, false, mb => mb.live && mb.started);
			RunCoroutines(true);
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			foreach (AsyncOperation op in sceneLoads.ToArray()) {
				if (op.progress < 0.9f) {
					op.progress = 0.9f;
				} else if (op.allowSceneActivation) {
					sceneLoads.Remove(op);
					LoadScene(op.sceneName);
					op.progress = 1;
					op.isDone = true;
				}
			}
			Input.EndFrame();
			if (quitRequested && !quitDone) {
				quitDone = true;
				Broadcast("OnApplicationQuit", null, false, mb => mb.live);
			}
		}

		static void RunStarts() {
			bool any = true;
			while (any) {
				any = false;
				foreach (GameObject go in SceneObjects()) {
					foreach (Component c in go.components.ToArray()) {
						if (c is MonoBehaviour mb && mb.live && !mb.started && !mb.destroyed) {
							mb.started = true;
							any = true;
							CallMessage(mb, "Start", null, false, true);
						}
					}
				}
			}
		}

		internal static void Pause(bool paused) {
			Broadcast("OnApplicationPause", paused, true, mb => mb.live);
		}

		internal static void LoadScene(string name) {
			foreach (GameObject go in SceneObjects()) {
				if (go.transform._parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			}
			Application.loadedLevelName = name;
			Host.Print("[scene] " + name);
			int first = objects.Count;
			if (scenes.TryGetValue(name, out Action build)) {
				deferDepth++;
				try {
					build();
				} finally {
					deferDepth--;
				}
			} else {
				Host.Print("[scene] no scene is registered as " + name + ": the scene is empty");
			}
			foreach (GameObject go in objects.GetRange(first, objects.Count - first)) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour mb && !mb.destroyed) Activate(mb);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original) {
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				if (original is Material m) return new Material(m);
				// Besides GameObjects and components, only materials can be cloned; anything else
				// throws here, while Unity's Instantiate also clones other engine objects such as
				// a ScriptableObject.
				throw new ArgumentException("The Object you want to instantiate is null or can't be cloned.");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			deferDepth++;
			try {
				clone = CloneTree(src, map);
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				}
			} finally {
				deferDepth--;
			}
			clone.name = src.name + "(Clone)";
			clone.transform.position = src.transform.position;
			clone.transform.rotation = src.transform.rotation;
			clone.transform.localScale = src.transform.lossyScale;
			if (assetDepth == 0 && clone.activeInHierarchy) ActivateSubtree(clone);
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			bool rect = src.transform is RectTransform;
			GameObject go = rect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go._activeSelf = src._activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (rect) ((RectTransform)go.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._go = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) {
				Transform t = CloneTree(child.gameObject, map).transform;
				t._parent = go.transform;
				go.transform.children.Add(t);
			}
			return go;
		}

		// Copies what the engine would serialize: every field of its own components, and of a script
		// the public fields and those marked [SerializeField]. References into the copied tree are
		// pointed at the copies.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
			Assembly engine = typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (t.Assembly != engine && !Serialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(FieldInfo f) {
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			// Any struct counts as serialized here, whereas Unity serializes a custom struct only
			// when it is marked [Serializable].
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : value;
			if (value is Array a) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// A plain class object comes back as the same reference, so original and clone share
			// it; Unity serializes a [Serializable] class field by value, giving the clone its own
			// copy.
			return value;
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, endOfFrame;
		internal object wait;
		internal long waitFrame;
		internal double waitTime;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public class AsyncOperation : YieldInstruction {
		internal string sceneName;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
