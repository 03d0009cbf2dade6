// Part of the headless stand-in for the Unity engine (UnityEngine), not Unity's code:
// the player loop — object registry, script messages, frames, coroutines, Invoke, Destroy,
// Instantiate (a copy of a prefab hierarchy with its components' serialized fields) and scene loading.
// The host (host/) drives it: it registers scene builders, feeds Input and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances game time by exactly this step, however much real time passes;
		/// Unity measures the real time between frames instead.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		private static readonly List<string> sceneOrder = new List<string>();
		private static readonly List<MonoBehaviour> deferredAwake = new List<MonoBehaviour>();
		private static string pendingScene;
		private static float fixedAccumulator;
		internal static bool assetMode;
		private static int building;

		public static bool QuitRequested { get; internal set; }

		private class InvokeEntry { public MonoBehaviour target; public string method; public float time; }

		// ---------------- scenes ----------------
		public static void RegisterScene(string name, Action builder)
		{
			if (!sceneBuilders.ContainsKey(name)) sceneOrder.Add(name);
			sceneBuilders[name] = builder;
		}
		public static IList<string> Scenes { get { return sceneOrder; } }

		internal static void RequestLoad(string name) { pendingScene = name; }

		/// <summary>Loads a scene now: destroys what is not kept, builds the scene, then wakes its objects.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			if (!sceneBuilders.ContainsKey(name)) { Debug.LogError("Level '" + name + "' is not in the build."); return; }
			foreach (var g in objects.ToArray())
				if (g.transform.parent == null && !g.dontDestroyOnLoad) DestroyNow(g);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			Build(sceneBuilders[name]);
		}

		/// <summary>Runs a builder with script messages held back, then sends Awake and OnEnable to what it made.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building == 0) FlushAwake();
		}

		/// <summary>Objects created inside this call are prefab assets: they never receive messages.</summary>
		public static void Assets(Action builder)
		{
			bool was = assetMode;
			assetMode = true;
			try { builder(); }
			finally { assetMode = was; }
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); pendingDestroy.Clear(); invokes.Clear(); deferredAwake.Clear();
			pendingScene = null; fixedAccumulator = 0f; QuitRequested = false;
			Time.Reset(); Input.Feed(null, null); Random.InitState(Random.DefaultSeed);
		}

		// ---------------- registry ----------------
		internal static void Register(GameObject g) { if (!g.isAsset) objects.Add(g); }
		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static string PathOf(GameObject g)
		{
			string p = "/" + g.name;
			for (Transform t = g.transform.parent; t != null; t = t.parent) p = "/" + t.name + p;
			return p;
		}

		// ---------------- messages ----------------
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (byName.TryGetValue(name, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) break;
			}
			byName[name] = m;
			return m;
		}

		internal static void CallMessage(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator && b.gameObject.activeInHierarchy) StartCoroutine(b, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		private static void Send(MonoBehaviour b, string name) { if (!b.destroyed) CallMessage(b, name, null); }

		/// <summary>An exception thrown by a script: logged, as Unity does, and the player goes on.</summary>
		private static void Report(Exception e) { Console.Error.WriteLine("[exception] " + e); }

		internal static void Added(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null || c.go.isAsset) return;
			// While a builder runs, a script added here gets Awake and OnEnable only once the
			// outermost Build returns; in Unity, adding a component to an active object sends
			// Awake at once.
			if (building > 0) { deferredAwake.Add(b); return; }
			Wake(b);
		}

		private static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || b.go.isAsset || !b.go.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.onEnableSent && b.go.activeInHierarchy) { b.onEnableSent = true; Send(b, "OnEnable"); }
		}

		private static void Sleep(MonoBehaviour b)
		{
			if (!b.onEnableSent) return;
			b.onEnableSent = false;
			Send(b, "OnDisable");
		}

		private static void FlushAwake()
		{
			var list = deferredAwake.ToArray();
			deferredAwake.Clear();
			foreach (var b in list) if (!b.awoken && !b.destroyed && b.go.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
			foreach (var b in list) Wake(b);
		}

		internal static void ActiveChanged(GameObject g)
		{
			if (g.isAsset || building > 0) return;
			foreach (Transform t in GameObject.Descendants(g.transform))
				foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
				{
					if (t.gameObject.activeInHierarchy) Wake(b);
					else
					{
						Sleep(b);
						coroutines.RemoveAll(c => c.owner == b);
					}
				}
		}

		internal static void EnabledChanged(Behaviour c)
		{
			var b = c as MonoBehaviour;
			if (b == null || c.go == null || c.go.isAsset || building > 0) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		// ---------------- frames ----------------
		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);
			var live = objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

			foreach (var b in live)
				if (!b.started && b.enabled && b.awoken && !b.destroyed && b.go.activeInHierarchy) { b.started = true; Send(b, "Start"); }

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				foreach (var b in live) if (Running(b)) Send(b, "FixedUpdate");
			}
			foreach (var b in live) if (Running(b)) Send(b, "Update");

			foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(inv);
				Send(inv.target, inv.method);
			}
			StepCoroutines(false);
			foreach (var b in live) if (Running(b)) Send(b, "LateUpdate");
			// OnGUI runs once per frame here, with no GUI events; Unity may call it several times
			// a frame, once for each GUI event.
			foreach (var b in live) if (Running(b)) Send(b, "OnGUI");
			StepCoroutines(true);

			foreach (var d in pendingDestroy.ToArray()) DestroyNow(d);
			pendingDestroy.Clear();
			Input.Feed(null, null);
			if (pendingScene != null) LoadScene(pendingScene);
		}

		/// <summary>The player closes: every live script gets OnApplicationQuit.</summary>
		public static void Quit()
		{
			// Only OnApplicationQuit is sent and nothing is destroyed; in Unity the objects are
			// then torn down on exit, which also sends OnDisable and OnDestroy.
			foreach (var b in objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
				if (b.awoken) Send(b, "OnApplicationQuit");
		}

		private static bool Running(MonoBehaviour b) { return b.started && b.enabled && !b.destroyed && b.go.activeInHierarchy; }

		// ---------------- coroutines ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (!coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { coroutines.Remove(c); continue; }
				if (endOfFrame != (c.wait is WaitForEndOfFrame)) continue;
				if (c.startFrame == Time.frameCount && !endOfFrame) continue;
				var w = c.wait as WaitForSeconds;
				if (w != null && Time.time < c.resumeAt) continue;
				var other = c.wait as Coroutine;
				if (other != null && !other.done) continue;
				Step(c);
				if (c.done) coroutines.Remove(c);
			}
		}

		private static void Step(Coroutine c)
		{
			c.wait = null;
			c.startFrame = Time.frameCount;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.stack.Clear(); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				var w = y as WaitForSeconds;
				if (w != null) c.resumeAt = Time.time + w.seconds;
				return;
			}
			c.done = true;
		}

		// ---------------- Invoke ----------------
		internal static void AddInvoke(MonoBehaviour b, string method, float time)
		{
			invokes.Add(new InvokeEntry { target = b, method = method, time = Time.time + time });
		}
		internal static bool IsInvoking(MonoBehaviour b) { return invokes.Any(i => i.target == b); }
		internal static void CancelInvoke(MonoBehaviour b, string method) { invokes.RemoveAll(i => i.target == b && i.method == method); }

		// ---------------- Destroy ----------------
		internal static void Destroy(Object obj)
		{
			if (obj != null) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			var g = obj as GameObject;
			if (g != null)
			{
				foreach (Transform t in GameObject.Descendants(g.transform).Reverse())
				{
					foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) DestroyComponent(b);
					t.destroyed = true;
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			var c = obj as Component;
			// Destroying a Transform is ignored silently here, where Unity refuses it and logs an
			// error.
			if (c != null && !(c is Transform)) { DestroyComponent(c); c.go.components.Remove(c); }
		}

		private static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.awoken) { Sleep(b); Send(b, "OnDestroy"); }
				coroutines.RemoveAll(x => x.owner == b);
				invokes.RemoveAll(x => x.target == b);
			}
			c.destroyed = true;
		}

		// ---------------- Instantiate ----------------
		internal static Object Instantiate(Object original)
		{
			var g = original as GameObject;
			var c = original as Component;
			if (g == null && c == null) throw new ArgumentException("Instantiate: not a GameObject or Component");
			GameObject src = g ?? c.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneHierarchy(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			deferredAwake.AddRange(map.Values.OfType<MonoBehaviour>());
			// Inside Build, the copies' Awake and OnEnable wait until the builder returns; Unity
			// sends them before Instantiate returns.
			if (building == 0) FlushAwake();
			return g != null ? (Object)copy : (Object)map[c];
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = (o as GameObject)?.transform ?? ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		private static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(src.name, true);
			copy.isAsset = assetMode;
			copy.layer = src.layer; copy.activeSelf = src.activeSelf;
			map[src] = copy;
			foreach (var c in src.components)
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = copy;
				copy.components.Add(nc);
				map[c] = nc;
				if (c is Transform) copy.SetTransform((Transform)nc);
			}
			Transform st = src.transform, ct = copy.transform;
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			if (parent != null) { ct.parentTransform = parent; parent.children.Add(ct); }
			Register(copy);
			foreach (var child in st.children) CloneHierarchy(child.gameObject, ct, map);
			return copy;
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool engine = t.Assembly == typeof(Engine).Assembly;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
			{
				object v;
				if (CopyValue(f.GetValue(from), f.FieldType, map, out v)) f.SetValue(to, v);
			}
		}

		private static bool CopyValue(object v, Type type, Dictionary<object, object> map, out object result)
		{
			result = v;
			// A null field of a serializable class stays null in the copy here, whereas Unity's
			// serializer gives such a field a new, empty instance.
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			object mapped;
			if (v is Object) { if (map.TryGetValue(v, out mapped)) result = mapped; return true; }
			Type vt = v.GetType();
			if (vt.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (CopyValue(a.GetValue(i), vt.GetElementType(), map, out e)) na.SetValue(e, i);
				}
				result = na;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(vt);
				Type et = vt.GetGenericArguments()[0];
				foreach (var item in (IList)v)
				{
					object e;
					list.Add(CopyValue(item, et, map, out e) ? e : null);
				}
				result = list;
				return true;
			}
			if (vt.IsValueType) return true;
			if (!vt.IsSerializable || typeof(IDictionary).IsAssignableFrom(vt)) return false;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
			var ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null) copy = ctor.Invoke(null);
			CopyFields(v, copy, map);
			result = copy;
			return true;
		}
	}
}
