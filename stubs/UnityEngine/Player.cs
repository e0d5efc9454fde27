// Stand-in for the Unity player's frame loop and its services (Time, Input, Application, Screen,
// Debug, PlayerPrefs). Player is for the host alone: it registers and loads the levels, runs
// frames, and passes on the keyboard, the mouse, touches and the physics' contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Player {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static string levelToLoad;
		static List<Pair> contacts = new List<Pair>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static bool mouseHeld, mousePressed, mouseReleased;
		static float fixedTime;
		internal static int frameCount;

		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		class Pair {
			public GameObject a, b;
			public float seconds;
			public bool entered;
		}

		// An object that is no part of the level: a prefab, which only Instantiate brings to life.
		public static GameObject Prefab(string name, Transform parent = null) {
			return new GameObject(name, true, parent);
		}

		public static void Register(string level, Action builder) { levels[level] = builder; }

		// Destroys every live object and builds the level.
		public static void Load(string level) {
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) go.DestroyNow();
			destroys.Clear();
			contacts.Clear();
			levels[level]();
		}
		internal static void LoadLevel(string level) { levelToLoad = level; }

		public static void Press(KeyCode key) { held.Add(key); pressed.Add(key); }
		public static void Release(KeyCode key) { held.Remove(key); released.Add(key); }
		public static void MouseDown() { mouseHeld = mousePressed = true; }
		public static void MouseUp() { mouseHeld = false; mouseReleased = true; }

		// Tells both objects' scripts that they touch, for that many seconds of game time.
		public static void Contact(GameObject a, GameObject b, float seconds) {
			contacts.Add(new Pair { a = a, b = b, seconds = seconds });
		}

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Frame();
		}

		public static void Frame() {
			frameCount++;
			Input.keysDown = new HashSet<KeyCode>(pressed);
			Input.keysUp = new HashSet<KeyCode>(released);
			Input.keys = new HashSet<KeyCode>(held);
			Input.mouseDown = mousePressed;
			Input.mouseUp = mouseReleased;
			Input.mouse = mouseHeld;
			pressed.Clear();
			released.Clear();
			mousePressed = mouseReleased = false;

			Time.unscaledDeltaTime = 0.02f;
			Time.unscaledTime += 0.02f;
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;

			RunStarts();
			while (fixedTime + Time.fixedDeltaTime <= Time.time) {
				fixedTime += Time.fixedDeltaTime;
				Each(m => m.Send("FixedUpdate"));
				StepContacts();
				RunStarts();
			}
			Each(m => m.Send("Update"));
			foreach (AudioSource a in Components<AudioSource>())
				if (a.gameObject.activeInHierarchy) a.Advance();
			Resume(false);
			Resume(true);

			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time) {
					destroys.Remove(d);
					if (d.Key) d.Key.DestroyNow();
				}
			if (levelToLoad != null) {
				string level = levelToLoad;
				levelToLoad = null;
				Load(level);
			}
		}

		static void RunStarts() {
			for (int i = 0; i < pending.Count; i++) {
				MonoBehaviour m = pending[i];
				if (m.enabled && m.gameObject.activeInHierarchy) {
					pending.RemoveAt(i--);
					m.started = true;
					m.Send("Start");
				}
			}
		}

		// The components of type T on the live objects, as they stand now.
		internal static List<T> Components<T>() {
			List<T> found = new List<T>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is T) found.Add((T)(object)c);
			return found;
		}

		static void Each(Action<MonoBehaviour> message) {
			foreach (MonoBehaviour m in Components<MonoBehaviour>())
				if (m.started && m.enabled && m.gameObject.activeInHierarchy) message(m);
		}

		static void Resume(bool endOfFrame) {
			foreach (MonoBehaviour m in Components<MonoBehaviour>())
				foreach (Coroutine co in m.coroutines.ToArray())
					if (co.endOfFrame == endOfFrame && (endOfFrame || co.frame < frameCount) && co.wakeTime <= Time.time && m.coroutines.Contains(co)) m.Step(co);
		}

		static void StepContacts() {
			foreach (Pair c in contacts.ToArray()) {
				Collider2D ca = c.a.GetComponent<Collider2D>(), cb = c.b.GetComponent<Collider2D>();
				if (!c.a.activeInHierarchy || !c.b.activeInHierarchy || ca == null || cb == null) {
					contacts.Remove(c);
					continue;
				}
				if (!c.entered) {
					c.entered = true;
					Notify(ca, cb, "Enter");
				}
				Notify(ca, cb, "Stay");
				c.seconds -= Time.fixedDeltaTime;
				if (c.seconds <= 0.0001f) {
					contacts.Remove(c);
					Notify(ca, cb, "Exit");
				}
			}
		}

		static void Notify(Collider2D a, Collider2D b, string phase) {
			bool trigger = a.isTrigger || b.isTrigger;
			Tell(a, b, trigger, phase);
			Tell(b, a, trigger, phase);
		}

		static void Tell(Collider2D self, Collider2D other, bool trigger, string phase) {
			object argument = other;
			if (!trigger) {
				Rigidbody2D rs = self.GetComponent<Rigidbody2D>(), ro = other.GetComponent<Rigidbody2D>();
				// The contact point is the midpoint of the two objects' positions in this stub,
				// whereas Unity reports points on the colliders' surfaces found by its solver.
				Vector2 point = (self.transform.position + other.transform.position) / 2;
				argument = new Collision2D {
					collider = other,
					relativeVelocity = (rs != null ? rs.velocity : Vector2.zero) - (ro != null ? ro.velocity : Vector2.zero),
					contacts = new[] { new ContactPoint2D { point = point, collider = other } }
				};
			}
			foreach (Component c in self.gameObject.components.ToArray())
				if (c is MonoBehaviour) ((MonoBehaviour)c).Send((trigger ? "OnTrigger" : "OnCollision") + phase + "2D", argument);
		}
	}

	public static class Time {
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Unlike Unity, where this is wall-clock time unaffected by the time scale, here it is the
		/// simulated unscaled time: 0.02 s per Frame however fast frames really run.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static bool mouse, mouseDown, mouseUp;
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked here; Unity also reports the right and middle buttons, while
		/// these give false for any other number.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static Vector3 mousePosition { get { return Player.mousePosition; } }
		public static Touch[] touches { get { return Player.touches; } }
		public static int touchCount { get { return Player.touches.Length; } }
	}

	public static class Application {
		public static RuntimePlatform platform { get { return Player.platform; } }
		public static SystemLanguage systemLanguage {
			get {
				switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName) {
				case "ru": return SystemLanguage.Russian;
				case "en": return SystemLanguage.English;
				default: return SystemLanguage.Unknown;
				}
			}
		}
		public static void LoadLevel(string name) { Player.LoadLevel(name); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, unlike Unity, where the values follow the actual
		/// window or display.
		/// </summary>
		public const int width = 1280, height = 720;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Kept in a file beside the running program, so that they outlive a restart.
	public static class PlayerPrefs {
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return prefs;
			}
		}
		static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value)); }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { int v; return Prefs.TryGetValue(key, out v) ? v : 0; }
		/// <summary>
		/// Each SetInt and DeleteAll rewrites the file at once here, while Unity writes its store
		/// on quit or on PlayerPrefs.Save; only ints are kept.
		/// </summary>
		public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
