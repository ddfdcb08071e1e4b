// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms, with Unity's
// "destroyed equals null", Instantiate as a deep copy of a hierarchy, and FindObjectOfType over the live scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objName;

		public virtual string name { get => objName ?? ""; set => objName = value; }

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// The body is empty in this stub, while Unity keeps the object alive when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }
		public static Object FindObjectOfType(Type type) => Engine.Find(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.Find(type).ToList();
			var array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset > 0;
			AddComponentRaw(typeof(Transform));
			Engine.Register(this);
			foreach (var t in types) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => !destroyed && !isAsset && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			var before = Engine.ActiveSnapshot(this);
			activeSelfField = value;
			Engine.ActiveChanged(this, before);
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectField = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			var c = AddComponentRaw(type);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.TypeByName(className));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && Engine.IsNamed(c.GetType(), type));
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type, false).FirstOrDefault();
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Engine.Walk(transform, t => { if (includeInactive || t.gameObject.activeInHierarchy || isAsset) list.AddRange(t.gameObject.GetComponents(type)); });
			var array = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
			return (Component[])array;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public bool CompareTag(string t) => tag == t;

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) received |= Engine.Call(b, method, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			// The options argument is ignored and no error is ever logged in this stub, while
			// Unity logs an error under RequireReceiver when no component handles the message.
			Engine.Walk(transform, t => { if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver); });
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();

		public static GameObject Find(string path) => Engine.FindByPath(path);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject gameObjectField;
		public GameObject gameObject => gameObjectField;
		public Transform transform => gameObjectField?.transform;
		public override string name { get => gameObjectField?.name; set => gameObjectField.name = value; }
		public string tag { get => gameObjectField.tag; set => gameObjectField.tag = value; }
		public bool CompareTag(string t) => gameObjectField.tag == t;
		public Component GetComponent(Type type) => gameObjectField.GetComponent(type);
		public T GetComponent<T>() => gameObjectField.GetComponent<T>();
		public Component GetComponent(string type) => gameObjectField.GetComponent(type);
		public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
		public Component GetComponentInChildren(Type type) => gameObjectField.GetComponentInChildren(type);
		public Component[] GetComponentsInChildren(Type type) => gameObjectField.GetComponentsInChildren(type);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string method) => gameObjectField.SendMessage(method);
		public void SendMessage(string method, object value) => gameObjectField.SendMessage(method, value);
		public void BroadcastMessage(string method, object value, SendMessageOptions options) => gameObjectField.BroadcastMessage(method, value, options);
		public Renderer renderer => gameObjectField.renderer;
		public Collider collider => gameObjectField.collider;
		public AudioSource audio => gameObjectField.audio;
		public Animation animation => gameObjectField.animation;
		public Camera camera => gameObjectField.camera;
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentField;
			set => SetParent(value, true);
		}
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentField) return;
			Vector3 pos = position; Quaternion rot = rotation;
			var before = Engine.ActiveSnapshot(gameObject);
			parentField?.children.Remove(this);
			parentField = p;
			p?.children.Add(this);
			// Only position and rotation are restored, and localScale is left as it was, so the
			// lossy scale follows the new parent in this stub, while Unity also adjusts the local
			// scale to keep the world scale.
			if (worldPositionStays) { position = pos; rotation = rot; }
			Engine.ActiveChanged(gameObject, before);
		}
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
			set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
		public Vector3 up => rotation * Vector3.up;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? l.x / s.x : 0, s.y != 0 ? l.y / s.y : 0, s.z != 0 ? l.z / s.z : 0);
		}
	}

	public class Behaviour : Component
	{
		bool enabledField = true;
		public bool enabled
		{
			get => enabledField;
			set { if (enabledField == value) return; enabledField = value; Engine.EnabledChanged(this); }
		}
		internal void EnabledRaw(bool value) => enabledField = value;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal float waitUntil;
		internal Coroutine waitFor;
		internal bool done;
		internal int lastFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSent;
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.Method(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value != null ? new[] { value } : new object[0]);
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
