// Stand-in for the Unity engine: not the engine, only what the game's scripts, the example and the
// tests call. Nothing is drawn or heard; Engine.Step runs one frame. "Stand-in only" marks what
// Unity itself doesn't have.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

#pragma warning disable CS0660, CS0661
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in the engine, a destroyed object equals null.
		public static bool operator == (Object a, Object b) => ReferenceEquals (a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		public static bool operator != (Object a, Object b) => !(a == b);

		// References into the copied tree point at the copies.
		public static T Instantiate<T> (T original, Transform parent = null) where T : Object {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = Copy (original as GameObject ?? ((Component)(Object)original).gameObject, map);
			copy.name += "(Clone)";
			foreach (Component c in map.Values.OfType<Component> ()) {
				for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (Engine.members)) {
						object value = f.GetValue (c);
						if (value is Object o && map.ContainsKey (o)) {
							f.SetValue (c, map [o]);
						} else if (value is Events.UnityEventBase e) {
							f.SetValue (c, e.Copy (map));
						}
					}
				}
			}
			Engine.roots.Add (copy);
			if (parent != null) {
				copy.transform.SetParent (parent, false);
			}
			if (copy.alive) {
				copy.Activate (true);
			}
			return (T)map [original];
		}

		private static GameObject Copy (GameObject source, Dictionary<Object, Object> map) {
			GameObject go = new GameObject () { name = source.name, activeSelf = source.activeSelf };
			map [source] = go;
			foreach (Component c in source.components) {
				go.components.Add ((Component)(map [c] = (Component)c.MemberwiseClone ()));
				go.components [^1].gameObject = go;
			}
			go.transform.children = new List<Transform> ();
			foreach (Transform child in source.transform.children) {
				Copy (child.gameObject, map).transform.SetParent (go.transform, false);
			}
			return go;
		}

		/// <summary>
		/// The object goes at once in this stub, unlike Unity, which destroys it after the current
		/// Update loop.
		/// </summary>
		public static void Destroy (Object o) {
			o.destroyed = true;
			if (o is Component c) {
				c.gameObject.components.Remove (c);
			} else if (o is GameObject go) {
				go.transform.SetParent (null, false);
				go.Collect (new List<Object> (), true).ForEach (d => d.destroyed = true);
			}
		}

		public static void DontDestroyOnLoad (Object o) => ((GameObject)o).kept = true;

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T> ().FirstOrDefault ();

		public static T[] FindObjectsOfType<T> () where T : Object => Engine.roots.ToList ().SelectMany (root => root.Collect (new List<T> (), false)).ToArray ();
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool kept;

		internal GameObject () {
		}

		// Made while a scene loads, it is in that scene; otherwise it is a prefab.
		public GameObject (string name, params Type[] types) {
			this.name = name;
			components.Add (types.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ());
			transform.gameObject = this;
			if (Engine.loading) {
				Engine.roots.Add (this);
			}
			foreach (Type type in types.Where (type => type != typeof (RectTransform))) {
				AddComponent (type);
			}
		}

		public bool activeSelf { get; internal set; } = true;
		public Transform transform => (Transform)components [0];
		internal bool alive => !destroyed && activeSelf && (transform.parent is null ? Engine.roots.Contains (this) : transform.parent.gameObject.alive);

		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			if (c is MonoBehaviour m && alive && !Engine.loading) {
				m.Wake (true);
			}
			return c;
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();

		public void SetActive (bool value) {
			bool was = alive;
			activeSelf = value;
			if (alive != was && !Engine.loading) {
				Activate (value);
			}
		}

		public void SendMessage (string method) {
			foreach (MonoBehaviour m in GetComponents<MonoBehaviour> ()) {
				Engine.Call (m, method);
			}
		}

		internal void Activate (bool on) {
			foreach (MonoBehaviour m in GetComponents<MonoBehaviour> ()) {
				m.Wake (on);
			}
			foreach (Transform child in transform.children.ToList ().Where (child => child.gameObject.activeSelf)) {
				child.gameObject.Activate (on);
			}
		}

		internal List<T> Collect<T> (List<T> found, bool inactive) {
			if (activeSelf || inactive) {
				found.AddRange (components.Prepend<object> (this).OfType<T> ());
				transform.children.ForEach (child => child.gameObject.Collect (found, inactive));
			}
			return found;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		public override string name {
			get => gameObject.name;
			set => gameObject.name = value;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal bool alive => !destroyed && enabled && gameObject.alive;

		internal void Wake (bool on) {
			if (on && !awoken) {
				awoken = true;
				Engine.Call (this, "Awake");
			}
			Engine.Call (this, on ? "OnEnable" : "OnDisable");
		}

		public void Invoke (string method, float delay) => Engine.invokes.Add ((this, method, delay));
	}

	// No rotation or scale here.
	public class Transform : Component {
		public Vector3 localPosition, localEulerAngles;
		internal List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }

		public Vector3 position {
			get => parent is null ? localPosition : parent.position + localPosition;
			set => localPosition = parent is null ? value : value - parent.position;
		}

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 world = position;
			Engine.roots.Remove (gameObject);
			parent?.children.Remove (this);
			parent = newParent;
			newParent?.children.Add (this);
			if (worldPositionStays) {
				position = world;
			}
		}

		public Transform Find (string childName) => children.FirstOrDefault (child => child.name == childName);
		public Vector3 InverseTransformPoint (Vector3 point) => point - position;
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
	}

	public struct Rect {
		public float width, height;
	}

	// Stand-in only: the scene's roots and the frame loop.
	public static class Engine {
		internal static List<GameObject> roots = new List<GameObject> ();
		internal static List<(MonoBehaviour target, string method, float delay)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static bool loading;
		internal const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// One frame of 1/60 s.
		public static void Step () {
			// Every Step advances a fixed 1/60 s times timeScale, unlike Unity, where deltaTime is
			// the measured frame time; a scale of 0 gives 0.
			Time.deltaTime = Time.timeScale / 60;
			MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour> ();
			foreach (MonoBehaviour m in live.Where (m => !m.started && m.alive)) {
				m.started = true;
				Call (m, "Start");
			}
			foreach (MonoBehaviour m in live.Where (m => m.alive)) {
				Call (m, "Update");
			}
			for (int i = 0; i < invokes.Count; i++) {
				var (target, method, delay) = invokes [i];
				invokes [i] = (target, method, delay -= Time.deltaTime);
				if (delay <= 0) {
					invokes.RemoveAt (i--);
					if (target != null) {
						Call (target, method);
					}
				}
			}
		}

		internal static void Call (object target, string name, params object[] args) {
			for (Type t = target.GetType (); t != null; t = t.BaseType) {
				MethodInfo method = t.GetMethod (name, members);
				if (method != null) {
					method.Invoke (target, method.GetParameters ().Length == 0 ? null : args);
					return;
				}
			}
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Application {
		// Stand-in only.
		public static bool quitRequested;
		/// <summary>
		/// Only the flag is set here, while Unity ends the running player.
		/// </summary>
		public static void Quit () => quitRequested = true;
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Ended }

	public enum Space { World, Self }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
		public int fingerId;
	}

	public static class Input {
		// Stand-in only: this frame's touch and key.
		public static Touch? touch;
		public static KeyCode keyDown;

		public static int touchCount => touch.HasValue ? 1 : 0;
		/// <summary>
		/// The index is ignored, and with no touch this throws InvalidOperationException, unlike
		/// Unity, which reads the touch at the given index.
		/// </summary>
		public static Touch GetTouch (int index) => touch.Value;
		public static bool GetKeyDown (KeyCode key) => keyDown == key;
	}

	public static class Random {
		private static System.Random random = new System.Random ();

		public static int Range (int min, int max) => random.Next (min, max);
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public static class Mathf {
		public static float Abs (float f) => Math.Abs (f);
		public static float Max (float a, float b) => Math.Max (a, b);
		public static float Clamp (float f, float min, float max) => Math.Clamp (f, min, max);
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) => (this.x, this.y) = (x, y);

		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => new Vector3 ();
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + -b;
		public static Vector3 operator - (Vector3 a) => a * -1;
		public static Vector3 operator * (Vector3 a, float f) => new Vector3 (a.x * f, a.y * f, a.z * f);
		public static Vector3 operator / (Vector3 a, float f) => a * (1 / f);
	}

	public class Camera : Behaviour {
		/// <summary>
		/// The first Camera found is returned whatever its tag, unlike Unity, which picks an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera> ();
	}

	public class Animator : Behaviour {
		private Dictionary<string, int> values;

		public void SetBool (string name, bool value) => SetInteger (name, value ? 1 : 0);
		public void SetInteger (string name, int value) => (values ??= new Dictionary<string, int> ()) [name] = value;
		public bool GetBool (string name) => values?.GetValueOrDefault (name) > 0;
	}

	public class ParticleSystem : Component {
		public EmissionModule emission;

		public struct EmissionModule {
			public float rateOverTimeMultiplier;
		}
	}

	public class AudioClip : Object {
	}

	// No sound device: it only keeps its state.
	public class AudioSource : MonoBehaviour {
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		public AudioClip lastPlayed { get; private set; }

		private void Awake () => isPlaying = playOnAwake;
		public void Play () => isPlaying = true;
		public void Pause () => isPlaying = false;
		public void Stop () => isPlaying = false;
		public void PlayOneShot (AudioClip clip, float volumeScale) => lastPlayed = clip;
	}

	public static class Resources {
		private static Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		// Stand-in only.
		public static void Add (string path, Object asset) => assets [path] = asset;
		/// <summary>
		/// An unknown path throws KeyNotFoundException in this stub, unlike Unity, which returns
		/// null.
		/// </summary>
		public static T Load<T> (string path) where T : Object => (T)assets [path];
	}
}

namespace UnityEngine.Events {

	// A listener is kept as target and method name, as the engine saves one.
	public class UnityEventBase {
		private List<(Object target, string method)> calls = new List<(Object, string)> ();

		public void AddListener (Object target, string method) => calls.Add ((target, method));

		internal UnityEventBase Copy (Dictionary<Object, Object> map) {
			UnityEventBase copy = (UnityEventBase)MemberwiseClone ();
			copy.calls = calls.Select (c => (map.GetValueOrDefault (c.target, c.target), c.method)).ToList ();
			return copy;
		}

		protected void Call (params object[] args) {
			foreach (var (target, method) in calls.Where (c => c.target != null).ToList ()) {
				Engine.Call (target, method, args);
			}
		}
	}

	public class UnityEvent : UnityEventBase {
		public void Invoke () => Call ();
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void Invoke (T0 arg) => Call (arg);
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class AspectRatioFitter : Behaviour {
		public enum AspectMode { WidthControlsHeight }

		public AspectMode aspectMode;

		public float aspectRatio {
			// Sets the height once from the width at assignment, unlike Unity's fitter, which
			// keeps resizing on layout and also has a getter.
			set => ((RectTransform)transform).sizeDelta.y = ((RectTransform)transform).sizeDelta.x / value;
		}
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; private set; }

		private void OnEnable () => current = this;

		// No UI is drawn here.
		public bool IsPointerOverGameObject (int pointerId) => false;
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		private static Dictionary<string, Action> builders = new Dictionary<string, Action> ();
		private static Scene active;

		// Stand-in only: the code that builds a scene.
		public static void Register (string name, Action build) => builders [name] = build;
		public static Scene GetActiveScene () => active;

		public static void LoadScene (string name) {
			// The old scene is destroyed and the new one built within this call, unlike Unity,
			// where LoadScene finishes on the next frame.
			Engine.roots.Where (go => !go.kept).ToList ().ForEach (Object.Destroy);
			List<GameObject> kept = Engine.roots.ToList ();
			active = new Scene { name = name };
			Engine.loading = true;
			builders [name] ();
			Engine.loading = false;
			Engine.roots.Except (kept).Where (go => go.activeSelf).ToList ().ForEach (go => go.Activate (true));
		}
	}
}
