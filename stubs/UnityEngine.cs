// Stand-in for the Unity engine, holding only what the game's scripts and its host call: the
// scene's objects and components, the frame loop (Engine), input fed by the host, what OnGUI
// draws, sphere contacts, and PlayerPrefs kept in a text file. It renders and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	/// <summary>A rotation kept as its Euler angles: the stand-in composes no rotations.</summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum KeyCode { Escape = 27, Space = 32 }

	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public class Object {
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Removes the object and its children from the scene at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }

		/// <summary>
		/// Only a GameObject can be cloned here; Unity's Instantiate also takes a component and
		/// returns that component on the cloned object.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation);
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = Attach(new Transform());
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only Awake is sent on activation; Unity also sends OnEnable, and OnDisable on
		/// deactivation, which this stub never calls.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
			if (activeInHierarchy) Engine.Wake(this);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }

		internal T Attach<T>(T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour) Engine.scripts.Add(component.GetType());
			return component;
		}

		/// <summary>
		/// Matches the whole name only; Unity's Find also accepts a path with slashes, which finds
		/// nothing here.
		/// </summary>
		public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component {
		internal bool woken, started;
	}

	/// <summary>Position follows the parent; angles are kept per object and read back in 0..360.</summary>
	public class Transform : Component {
		Transform parentTransform;
		Vector3 angles;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			// The local position is kept, so the world position jumps to follow the new parent;
			// Unity's parent setter keeps the world position.
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Vector3 eulerAngles {
			get { return new Vector3(Angle(angles.x), Angle(angles.y), Angle(angles.z)); }
			set { angles = value; }
		}
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } }
		public Transform root { get { return parent == null ? this : parent.root; } }

		static float Angle(float a) { a %= 360; return a < 0 ? a + 360 : a; }
	}

	/// <summary>A perspective camera looking along +z.</summary>
	public class Camera : Component {
		public float fieldOfView = 60;

		/// <summary>
		/// Ignores the camera's rotation and always looks along +z, unlike Unity, which uses the
		/// camera's full transform.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 point) {
			Vector3 d = point - transform.position;
			float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
			return new Vector3(Screen.width / 2f + d.x * f / d.z, Screen.height / 2f + d.y * f / d.z, d.z);
		}
	}

	public class Texture : Object {}
	public class AudioClip : Object {}
	public class Material { public Texture mainTexture; }
	public class Renderer : Component { public Material material = new Material(); }

	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop; in Unity it turns false when a clip that does not loop
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Component {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	public class ParticleSystem : Component {
		public int particleCount { get; private set; }
		/// <summary>
		/// The count only grows; in Unity particles die after their lifetime and the count falls.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Collider : Component {}
	public class SphereCollider : Collider { public float radius = 0.5f; }
	public class Collision { public Collider collider; }

	public static class Screen {
		public static int width = 800, height = 480;
	}

	public static class Time {
		public static float time { get; internal set; }
	}

	public static class Random {
		static System.Random generator = new System.Random(1);
		public static void InitState(int seed) { generator = new System.Random(seed); }
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Mathf {
		public static float Floor(float f) { return (float)Math.Floor(f); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application {
		/// <summary>Set by Quit; the host stops when it sees it.</summary>
		public static bool quitRequested;
		public static void Quit() { quitRequested = true; }
	}

	/// <summary>Keeps its ints in a text file, one "key=value" a line.</summary>
	public static class PlayerPrefs {
		public static string path = "playerprefs.txt";

		public static int GetInt(string key, int defaultValue) { return Read().TryGetValue(key, out int value) ? value : defaultValue; }

		/// <summary>
		/// Each write goes to the file at once; Unity keeps changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) {
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}

		static Dictionary<string, int> Read() {
			if (!File.Exists(path)) return new Dictionary<string, int>();
			return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}
	}

	/// <summary>
	/// The host sets fingers, the mouse and keys between frames; each frame reads them as the
	/// engine's input for that frame.
	/// </summary>
	public static class Input {
		static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>(), lastFingers = new Dictionary<int, Vector2>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static bool button, held, down, up;
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked; other buttons always read false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && held; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }

		public static void SetTouch(int finger, float x, float y) { fingers[finger] = new Vector2(x, y); }
		public static void Lift(int finger) { fingers.Remove(finger); }
		public static void SetMouse(bool pressed, float x, float y) { button = pressed; mousePosition = new Vector3(x, y, 0); }
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }

		internal static void NextFrame() {
			down = button && !held;
			up = !button && held;
			held = button;
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
			List<Touch> list = new List<Touch>();
			foreach (int id in lastFingers.Keys.Union(fingers.Keys).OrderBy(id => id)) {
				bool had = lastFingers.TryGetValue(id, out Vector2 last), on = fingers.TryGetValue(id, out Vector2 at);
				Touch touch = new Touch { fingerId = id, position = on ? at : last, deltaPosition = on && had ? at - last : new Vector2() };
				touch.phase = !on ? TouchPhase.Ended : !had ? TouchPhase.Began
					: touch.deltaPosition.x == 0 && touch.deltaPosition.y == 0 ? TouchPhase.Stationary : TouchPhase.Moved;
				list.Add(touch);
			}
			touches = list.ToArray();
			lastFingers = new Dictionary<int, Vector2>(fingers);
		}

		internal static void Reset() {
			fingers.Clear();
			lastFingers.Clear();
			nextKeys.Clear();
			keys.Clear();
			button = held = down = up = false;
			touches = new Touch[0];
		}
	}

	public class GUIStyle { public int fontSize; }
	public class GUISkin { public GUIStyle label = new GUIStyle(); }

	public static class GUI {
		public static GUISkin skin;
		/// <summary>What OnGUI drew in the last frame, for the host to print.</summary>
		public static readonly List<(string kind, Rect rect, string content)> drawn = new List<(string, Rect, string)>();

		public static void DrawTexture(Rect position, Texture image) { drawn.Add(("texture", position, image.name)); }
		public static void Label(Rect position, string text) { drawn.Add(("label", position, text)); }

		/// <summary>True in the frame in which mouse button 0 goes up inside it; GUI y runs down from the top.</summary>
		public static bool Button(Rect position, Texture image) {
			drawn.Add(("button", position, image.name));
			// Any release inside counts, wherever the press began; Unity's GUI.Button needs the
			// press to begin on it too.
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	/// <summary>Forwards to the platform that a games plug-in activates.</summary>
	public static class Social {
		/// <summary>
		/// Null until a plug-in sets it, and again after Engine.Reset, so calls through Social
		/// throw until then; in Unity it starts as a built-in platform.
		/// </summary>
		public static ISocialPlatform Active;
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}

	/// <summary>The engine's frame loop, run by the host and the tests (stand-in only).</summary>
	public static class Engine {
		public const float frameTime = 0.02f;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static readonly HashSet<Type> scripts = new HashSet<Type>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();
		static int frame;

		public static IReadOnlyList<GameObject> objects { get { return scene; } }

		/// <summary>
		/// Empties the scene, sets the time to 0 and clears the scripts' statics, as a fresh start of
		/// the program does.
		/// </summary>
		public static void Reset() {
			foreach (Type type in scripts)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			scene.Clear();
			doomed.Clear();
			contacts.Clear();
			frame = 0;
			Time.time = 0;
			Random.InitState(1);
			Input.Reset();
			GUI.drawn.Clear();
			Social.Active = null;
			Application.quitRequested = false;
		}

		/// <summary>
		/// One frame: Awake, Start, OnApplicationFocus in the first frame, FixedUpdate, contacts,
		/// Update, OnGUI, then the destroys with their OnDestroy.
		/// </summary>
		public static void Frame() {
			Input.NextFrame();
			Wake(scene.ToArray());
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
			if (frame == 0) Broadcast("OnApplicationFocus", true);
			// FixedUpdate runs exactly once a frame; Unity may run it zero or several times, once
			// per fixed time step.
			Broadcast("FixedUpdate");
			// Any two touching spheres get collision messages; Unity sends OnCollision messages
			// only when a rigidbody is involved.
			Contacts();
			Broadcast("Update");
			GUI.drawn.Clear();
			Broadcast("OnGUI");
			for (int i = 0; i < doomed.Count; i++) {
				doomed[i].transform.parent = null;
				foreach (GameObject g in Tree(doomed[i]).ToArray())
					if (scene.Remove(g))
						foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) if (b.woken) Send(b, "OnDestroy");
			}
			doomed.Clear();
			Time.time = ++frame * frameTime;
		}

		internal static void Wake(GameObject root) { Wake(Tree(root).ToArray()); }

		static void Wake(GameObject[] objects) {
			foreach (GameObject o in objects)
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
					if (!b.woken && o.activeInHierarchy) { b.woken = true; Send(b, "Awake"); }
		}

		static IEnumerable<GameObject> Tree(GameObject o) { return new[] { o }.Concat(o.transform.children.SelectMany(c => Tree(c.gameObject))); }

		static List<MonoBehaviour> Behaviours() { return scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

		static void Broadcast(string message, params object[] args) {
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.gameObject.activeInHierarchy) Send(b, message, args);
		}

		/// <summary>Calls the message by name, whatever its access, as the engine does.</summary>
		static void Send(MonoBehaviour b, string message, params object[] args) {
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
				messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				method?.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				// The script's exception leaves Frame and skips the rest of the frame; Unity logs
				// such exceptions and goes on.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>Spheres on active objects touch when their centres are closer than the sum of their radii.</summary>
		static void Contacts() {
			List<SphereCollider> spheres = scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<SphereCollider>()).ToList();
			HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < spheres.Count; i++)
				for (int j = i + 1; j < spheres.Count; j++) {
					Vector3 d = spheres[i].transform.position - spheres[j].transform.position;
					float r = spheres[i].radius + spheres[j].radius;
					if (d.x * d.x + d.y * d.y + d.z * d.z < r * r) now.Add((spheres[i], spheres[j]));
				}
			foreach ((SphereCollider, SphereCollider) pair in now) Collide(pair, contacts.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter");
			foreach ((SphereCollider, SphereCollider) pair in contacts) if (!now.Contains(pair)) Collide(pair, "OnCollisionExit");
			contacts = now;
		}

		static void Collide((SphereCollider a, SphereCollider b) pair, string message) {
			foreach (MonoBehaviour m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, new Collision { collider = pair.b });
			foreach (MonoBehaviour m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, new Collision { collider = pair.a });
		}

		/// <summary>
		/// Copies the hierarchy with its components and their public fields; a field that points into
		/// the original points at the copy. The copy wakes at once when it is active.
		/// </summary>
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, copies);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies)
				if (pair.Key is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
							f.SetValue(pair.Value, CopyOf(f.GetValue(c), copies));
			copy.transform.position = position;
			copy.transform.eulerAngles = rotation.eulerAngles;
			if (copy.activeInHierarchy) Wake(copy);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.eulerAngles = original.transform.eulerAngles;
			foreach (Component c in original.components)
				if (!(c is Transform)) copies[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in original.transform.children.ToArray()) Copy(child.gameObject, copy.transform, copies);
			return copy;
		}

		static object CopyOf(object value, Dictionary<Object, Object> copies) {
			if (value is Object o && copies.TryGetValue(o, out Object copy)) return copy;
			if (!(value is Array array)) return value;
			Array items = (Array)array.Clone();
			for (int i = 0; i < items.Length; i++) items.SetValue(CopyOf(items.GetValue(i), copies), i);
			return items;
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction call in calls) call(); }
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text = ""; }
	public class Button : Component { public UnityEvent onClick = new UnityEvent(); }
}
