// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with the life of a script (Awake, Start, Update, FixedUpdate,
// OnDestroy) driven by Player, Destroy, Instantiate and the Find methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) {
			if (!IsNull(obj)) Player.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal virtual void DestroyNow() { destroyed = true; }

		public static Object Instantiate(Object original) {
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			return Instantiate(go, go.transform.position, go.transform.rotation);
		}
		/// <summary>
		/// Given a component, both overloads here return the copied GameObject, whereas Unity
		/// returns the copy of that component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return (original as GameObject ?? ((Component)original).gameObject).Copy(position, rotation);
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Player.Components<T>().FindAll(c => ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		bool _activeSelf = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, false, null) { }
		internal GameObject(string name, bool prefab, Transform parent) {
			this.name = name;
			this.prefab = prefab;
			components.Add(new Transform { gameObject = this });
			if (parent != null) transform.parent = parent;
			if (!prefab) Player.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy {
			get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool live { get { return !prefab && !destroyed; } }

		public void SetActive(bool value) {
			if (_activeSelf == value) return;
			_activeSelf = value;
			// Deactivating here only stops coroutines and sends no OnDisable. Unity also calls
			// OnDisable on the enabled scripts.
			if (value) WakeActive();
			else foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>()) m.StopAllCoroutines();
		}

		// Awake and OnEnable for the scripts of a live object and its children that are now active.
		void WakeActive() {
			if (live)
				foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>())
					if (m.gameObject.activeInHierarchy) m.Wake();
		}

		public T AddComponent<T>() where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && live && activeInHierarchy) ((MonoBehaviour)(Component)c).Wake();
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed) found.Add((T)(object)c);
			foreach (Transform child in transform.children.ToArray())
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in Player.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Player.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		// Every script of the object and its children hears OnDestroy before any of them is gone.
		internal override void DestroyNow() {
			foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>())
				m.Send("OnDestroy", null, true);
			Transform parent = transform.parent;
			if (parent != null) parent.children.Remove(transform);
			Remove();
		}

		void Remove() {
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Remove();
			foreach (Component c in components.ToArray())
				if (!(c is Transform)) c.Remove();
			transform.destroyed = destroyed = true;
			Player.objects.Remove(this);
		}

		// A live copy of this object and its children, where references into the original point
		// at the copy's own objects.
		internal GameObject Copy(Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) ((Component)pair.Value).CopyFrom((Component)pair.Key, map);
			copy.name = name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.WakeActive();
			return copy;
		}

		GameObject CopyTree(Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(name, false, null);
			go._activeSelf = _activeSelf;
			go.tag = tag;
			go.layer = layer;
			go.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(go.transform);
			map[this] = go;
			map[transform] = go.transform;
			foreach (Component c in components)
				if (!(c is Transform) && !c.destroyed) {
					Component cc = (Component)Activator.CreateInstance(c.GetType());
					cc.gameObject = go;
					go.components.Add(cc);
					map[c] = cc;
				}
			foreach (Transform child in transform.children)
				child.gameObject.CopyTree(go.transform, map);
			return go;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		// Unity copies what the inspector shows: the public fields, and the engine's own state.
		internal virtual void CopyFrom(Component original, Dictionary<Object, Object> map) {
			// The walk stops at MonoBehaviour, so a script's enabled flag is not copied and every
			// script copy starts enabled, unlike in Unity. Private fields marked SerializeField
			// are not copied either, though Unity copies them.
			for (Type t = GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || t.Assembly == typeof(Component).Assembly)
						f.SetValue(this, Remap(f.GetValue(original), map));
		}

		/// <summary>
		/// Only single references and arrays are remapped here. A public List of objects is shared,
		/// still pointing into the original, while Unity remaps lists too.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (!ReferenceEquals(o, null) && map.ContainsKey(o)) return map[o];
			Array array = value as Array;
			if (array != null && array.GetType().GetElementType().IsSubclassOf(typeof(Object))) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		internal override void DestroyNow() {
			if (this is MonoBehaviour) ((MonoBehaviour)this).Send("OnDestroy", null, true);
			Remove();
		}

		internal virtual void Remove() {
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal float wakeTime;
		internal int frame;
		internal bool endOfFrame;
		internal Coroutine(IEnumerator routine) { this.routine = routine; }
	}

	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// Awake once, then OnEnable each time the script becomes active.
		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Player.pending.Add(this);
				Send("Awake");
			}
			if (enabled) Send("OnEnable");
		}

		// Calls the script's own method of that name, if it has one; an exception is printed
		// and the game goes on, as in Unity.
		internal void Send(string message, object argument = null, bool awokenOnly = false) {
			if (awokenOnly && !awoken) return;
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(GetType(), message);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
				methods[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			try {
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { argument });
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }
		public void StopAllCoroutines() { coroutines.Clear(); }

		// Runs a coroutine to its next yield, and sets when it goes on.
		internal void Step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				more = false;
			}
			if (!more) {
				coroutines.Remove(c);
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.wakeTime = wait != null ? Time.time + wait.seconds : 0;
			c.frame = Player.frameCount;
			c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
		}

		public static void print(object message) { Debug.Log(message); }

		internal override void Remove() {
			base.Remove();
			coroutines.Clear();
			Player.pending.Remove(this);
		}
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parent == null ? local : parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parent != null) p = parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
		}
		static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map) {
			Transform t = (Transform)original;
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
	}
}
