// Stand-in for the Unity engine's player loop (no Unity API of its own): the live scene, the messages in Unity's order
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, Destroy at the end of the
// frame, trigger messages between overlapping colliders, and Instantiate's copy. The host calls Engine.Step each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string name, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static int BuildingAsset;
		static int loadingScene;

		/// <summary>Loads a scene built in code: every object is in place before the first Awake, as when Unity loads a scene.</summary>
		public static void LoadScene(Action build)
		{
			loadingScene++;
			try { build(); } finally { loadingScene--; }
			foreach (var g in Live()) if (g.activeInHierarchy) foreach (var b in Behaviours(g)) if (g.activeInHierarchy) Wake(b);
		}

		/// <summary>Exceptions that scripts threw inside messages, coroutines and invokes (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Builds an object that is not in the scene (a prefab asset): no messages reach it until it is instantiated.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			BuildingAsset++;
			try { return build(); } finally { BuildingAsset--; }
		}

		/// <summary>Empties the scene (the host's start of a new session).</summary>
		public static void Reset()
		{
			// the old scene unloads as Unity's does: its enabled behaviours get OnDisable (they leave the SDKs' static events)
			foreach (var g in Live()) foreach (var b in Behaviours(g)) Sleep(b);
			// Objects are only marked destroyed and no OnDestroy is sent, unlike a Unity scene
			// unload, which sends it to every awoken behaviour.
			foreach (var g in all.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			all.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); touching.Clear(); Exceptions.Clear();
			Time.Reset(); Input.Reset(); Resources.Reset(); Application.ResetQuit();
		}

		internal static void Register(GameObject g) { if (!g.isAsset) all.Add(g); }
		public static IEnumerable<GameObject> Live() => all.Where(g => !g.destroyed).ToList();
		internal static IEnumerable<Component> Find(Type type) =>
			Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

		internal static void Walk(Transform t, Action<Transform> action)
		{
			action(t);
			foreach (var c in t.children.ToList()) Walk(c, action);
		}

		internal static GameObject FindByPath(string path)
		{
			var parts = path.TrimStart('/').Split('/');
			foreach (var g in Live())
			{
				if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				var t = g.transform; int i = parts.Length - 1;
				while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!path.StartsWith("/") || t.parent == null)) return g;
			}
			return null;
		}

		internal static bool IsNamed(Type t, string name) => t.Name == name || t.FullName == name;
		internal static Type TypeByName(string name)
		{
			if (!types.TryGetValue(name, out var t))
				types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
					.FirstOrDefault(x => IsNamed(x, name) && typeof(Component).IsAssignableFrom(x));
			return t;
		}

		// ---- messages ----
		internal static MethodInfo Method(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
			return methods[(type, name, args)] = m;
		}

		/// <summary>Calls a message on one behaviour, as Unity does: a coroutine result is started, an exception is logged.</summary>
		internal static bool Call(MonoBehaviour b, string name, object arg, bool withArg)
		{
			var m = (withArg && arg != null ? Method(b.GetType(), name, 1) : null) ?? Method(b.GetType(), name, 0);
			if (m == null && withArg) m = Method(b.GetType(), name, 1);
			if (m == null) return false;
			try
			{
				var args = m.GetParameters().Length == 1 ? new[] { arg } : new object[0];
				if (m.Invoke(b, args) is IEnumerator routine) StartCoroutine(b, routine, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
		static void Message(MonoBehaviour b, string name) => Call(b, name, null, false);

		static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => g.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b && c.gameObject.activeInHierarchy && loadingScene == 0) Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
			if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableSent = true; Message(b, "OnEnable"); }
		}

		static void Sleep(MonoBehaviour b)
		{
			if (b.enableSent) { b.enableSent = false; Message(b, "OnDisable"); }
		}

		internal static List<GameObject> ActiveSnapshot(GameObject root)
		{
			var list = new List<GameObject>();
			Walk(root.transform, t => { if (t.gameObject.activeInHierarchy) list.Add(t.gameObject); });
			return list;
		}

		internal static void ActiveChanged(GameObject root, List<GameObject> before)
		{
			var now = ActiveSnapshot(root);
			if (loadingScene > 0) return;
			foreach (var g in now.Except(before).ToList()) foreach (var b in Behaviours(g)) if (g.activeInHierarchy) Wake(b);
			foreach (var g in before.Except(now).ToList())
				foreach (var b in Behaviours(g)) { Sleep(b); coroutines.RemoveAll(c => c.owner == b); }
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour m && m.gameObject.activeInHierarchy && loadingScene == 0)
			{
				if (m.enabled) Wake(m); else Sleep(m);
			}
		}

		// ---- the frame ----
		/// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (var b in ActiveBehaviours().Where(b => !b.started)) if (StillActive(b)) { b.started = true; Message(b, "Start"); }
			// Trigger messages go out once per Step and no FixedUpdate is sent, whereas Unity runs
			// physics on a fixed timestep that can come zero or several times in one frame.
			Triggers();
			foreach (var b in ActiveBehaviours().Where(b => b.started)) if (StillActive(b)) Message(b, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (var b in ActiveBehaviours().Where(b => b.started)) if (StillActive(b)) Message(b, "LateUpdate");
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
		}

		// a behaviour that an earlier one of the same pass disabled, deactivated or destroyed gets no message
		static bool StillActive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		static List<MonoBehaviour> ActiveBehaviours() =>
			Live().Where(g => g.activeInHierarchy).SelectMany(Behaviours).Where(b => b.enabled).ToList();

		/// <summary>Sends a message to every active behaviour (the host's OnApplicationPause and the like).</summary>
		public static void Broadcast(string name, object arg)
		{
			foreach (var b in ActiveBehaviours()) if (b.gameObject.activeInHierarchy) Call(b, name, arg, true);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; break; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				switch (top.Current)
				{
					case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; return;
					case Coroutine other: c.waitFor = other; return;
					case IEnumerator nested: c.stack.Push(nested); continue;
					// Any other yield value resumes on the next frame's coroutine pass, whereas
					// Unity would resume a WaitForEndOfFrame at the end of the current frame.
					default: c.waitUntil = Time.time; return;
				}
			}
			coroutines.Remove(c);
		}

		static void RunCoroutines()
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); c.done = true; continue; }
				if (c.waitFor != null) { if (!c.waitFor.done) continue; c.waitFor = null; }
				if (Time.time < c.waitUntil || c.stack.Count == 0) continue;
				if (c.lastFrame == Time.frameCount) continue;
				Resume(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner && (name == null || c.methodName == name)).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		// ---- Invoke ----
		internal static void Invoke(MonoBehaviour owner, string name, float delay) => invokes.Add((owner, name, Time.time + delay));
		internal static void CancelInvoke(MonoBehaviour owner, string name) => invokes.RemoveAll(i => i.owner == owner && i.name == name);
		static void RunInvokes()
		{
			foreach (var i in invokes.ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.at > Time.time) continue;
				invokes.Remove(i);
				Message(i.owner, i.name);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float delay) { if (obj != null) doomed.Add((obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				var tree = new List<GameObject>();
				Walk(g.transform, t => tree.Add(t.gameObject));
				foreach (var x in tree) foreach (var b in Behaviours(x)) Sleep(b);
				foreach (var x in tree) foreach (var b in Behaviours(x)) if (b.awoken) Message(b, "OnDestroy");
				foreach (var x in tree) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
				g.transform.parent?.children.Remove(g.transform);
				all.RemoveAll(x => x.destroyed);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b) { Sleep(b); if (b.awoken) Message(b, "OnDestroy"); }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
			coroutines.RemoveAll(c => c.owner.destroyed);
		}

		// ---- physics ----
		static void Triggers()
		{
			var cols = Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					// Only one of a pair needs to be a trigger here; Unity also requires a
					// Rigidbody on one of them and applies its layer collision matrix, and neither
					// is checked.
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds)) continue;
					now.Add((a, b));
					string msg = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
					Send(a.gameObject, msg, b); Send(b.gameObject, msg, a);
				}
			foreach (var (a, b) in touching.Except(now).ToList())
				if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) { Send(a.gameObject, "OnTriggerExit", b); Send(b.gameObject, "OnTriggerExit", a); }
			touching.Clear(); touching.UnionWith(now);
		}

		static void Send(GameObject g, string name, object arg)
		{
			foreach (var b in Behaviours(g)) if (b.enabled && g.activeInHierarchy && Method(b.GetType(), name, 1) != null) Call(b, name, arg, true);
		}

		/// <summary>
		/// Colliders are compared by their axis-aligned bounds, so two sphere colliders overlap
		/// here as soon as their bounding cubes do, which along a diagonal is earlier than in
		/// Unity.
		/// </summary>
		static bool Overlap(Bounds a, Bounds b) =>
			Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x &&
			Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y &&
			Math.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z;

		internal static RaycastHit[] SphereCast(Vector3 origin, float radius, Vector3 dir, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			dir = dir.normalized;
			foreach (var c in Live().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider>()))
			{
				if (!c.enabled || c.destroyed) continue;
				Bounds bd = c.bounds;
				// The sphere is swept against each bounding box grown by the radius on every side,
				// so near a box's corners it reports hits where Unity's swept sphere would pass
				// by.
				Vector3 min = bd.min - Vector3.one * radius, max = bd.max + Vector3.one * radius;
				float t0 = 0, t1 = distance; bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					if (Math.Abs(dir[k]) < 1e-9f) { if (origin[k] < min[k] || origin[k] > max[k]) miss = true; continue; }
					float a = (min[k] - origin[k]) / dir[k], b = (max[k] - origin[k]) / dir[k];
					if (a > b) (a, b) = (b, a);
					t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
					if (t0 > t1) miss = true;
				}
				if (!miss) hits.Add(new RaycastHit { collider = c, distance = t0, point = origin + dir * t0 });
			}
			return hits.ToArray();
		}
	}

	/// <summary>Instantiate: copies a game object with its children and components; references into the copied tree point at the copy.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return CloneTree(g, position, rotation);
			if (original is Component c) return CloneTree(c.gameObject, position, rotation).components[c.gameObject.components.IndexOf(c)];
			// Other objects get a shallow copy, so their lists and arrays stay shared with the
			// original; Unity copies their serialized fields into a new instance.
			var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject root, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copyRoot;
			Engine.BuildingAsset++;
			try { copyRoot = Copy(root, null, map); }
			finally { Engine.BuildingAsset--; }
			copyRoot.name = root.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList()) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) copyRoot.transform.position = position.Value;
			if (rotation.HasValue) copyRoot.transform.rotation = rotation.Value;
			var tree = new List<GameObject>();
			Engine.Walk(copyRoot.transform, t => tree.Add(t.gameObject));
			foreach (var x in tree) { x.isAsset = false; Engine.Register(x); }
			foreach (var x in tree) if (x.activeInHierarchy) foreach (var c in x.components.ToList()) Engine.Added(c);
			return copyRoot;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.activeSelfField = src.activeSelfField;
			map[src] = g;
			var t = g.transform;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			map[src.transform] = t;
			if (parent != null) t.parent = parent;
			t.localPosition = src.transform.localPosition;
			foreach (var c in src.components.Skip(1)) map[c] = g.AddComponentRaw(c.GetType());
			foreach (var child in src.transform.children) Copy(child.gameObject, t, map);
			return g;
		}

		/// <summary>
		/// Readonly fields pass this test and get copied, though Unity does not serialize them; a
		/// public delegate field ends up shared with the original through Remap, where Unity leaves
		/// it out.
		/// </summary>
		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && f.DeclaringType.Assembly != typeof(Object).Assembly;

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map, 0));
			if (src is Behaviour b) ((Behaviour)dst).EnabledRaw(b.enabled);
			if (src is Component && src.GetType().Assembly == typeof(Object).Assembly) StandInFields(src, dst, map);
		}

		// Engine components (colliders, renderers, sprites) keep their state in their own fields.
		static void StandInFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && f.Name != "gameObjectField") f.SetValue(dst, Remap(f.GetValue(src), map, 0));
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) list.Add(Remap(x, map, depth + 1));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null && !(v is Delegate))
			{
				var copy = Activator.CreateInstance(type, true);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
