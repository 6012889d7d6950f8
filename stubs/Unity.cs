// Stand-in for the Unity engine (UnityEngine): not Unity, only the members that the game's
// scripts use, with a plain object model, frame step, box physics and camera view so that the
// scripts run outside Unity. Engine is the host's side: it steps frames and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { Escape }
	public enum Space { World, Self }
	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Component component = original as Component;
			GameObject copy = Engine.Copy(component != null ? component.gameObject : (GameObject)original, position, rotation);
			return component != null ? copy.GetComponent(component.GetType().Name) : copy;
		}

		public static void Destroy(Object obj, float t)
		{
			// Destroys the whole object that owns a component passed in, unlike Unity, which
			// removes only that component; with t of 0 the object goes at the end of the current
			// Step.
			Engine.destroying.Add(new Engine.Timer { owner = Engine.Owner(obj), at = Time.time + t });
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.Owner(target).kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool kept, template;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		// In the running scene: not destroyed, and not part of a prefab.
		internal bool live { get { return !destroyed && !Root().template; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		internal GameObject Root()
		{
			return transform.parent == null ? this : transform.parent.gameObject.Root();
		}

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy && live)
				Engine.Activate(this, value);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour && live && activeInHierarchy)
				Engine.Send(component, "OnEnable");
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>Calls the method of that name on each script of the object, whatever its access.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A method that no script has is passed over in silence, unlike Unity's default, which
			// logs an error when nothing receives the message.
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				Engine.Send(script, methodName, value);
		}

		public static GameObject Find(string name)
		{
			// Matches the name only; unlike Unity, a path with slashes is not followed down the
			// hierarchy.
			return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		internal Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.timers.Add(new Engine.Timer { owner = gameObject, script = this, method = methodName, at = Time.time + time });
		}

		public void CancelInvoke()
		{
			Engine.timers.RemoveAll(t => t.script == this && t.routine == null);
		}

		public void StartCoroutine(string methodName, object value)
		{
			Engine.Resume(new Engine.Timer { owner = gameObject, script = this, routine = (IEnumerator)Engine.Send(this, methodName, value) });
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// The parent's scale is ignored here, unlike Unity, where a parent's scale stretches
			// the child's world position.
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		// Kept normalised, as the scripts build rotations from loose components.
		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set
			{
				Quaternion q = value.normalized;
				localRotation = parent == null ? q : Quaternion.Inverse(parent.rotation) * q;
			}
		}

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
		public Transform GetChild(int index) { return children[index]; }

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			float pitch = Mathf.Atan2(-d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			rotation = Quaternion.AngleAxis(yaw, Vector3.up) * Quaternion.AngleAxis(pitch, new Vector3(1, 0, 0));
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		internal Quaternion normalized
		{
			get
			{
				float m = Mathf.Sqrt(x * x + y * y + z * z + w * w);
				return m > 1e-6f ? new Quaternion(x / m, y / m, z / m, w / m) : identity;
			}
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.Deg2Rad / 2;
			Vector3 a = axis.normalized * Mathf.Sin(half);
			return new Quaternion(a.x, a.y, a.z, Mathf.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float value) { return Math.Abs(value); }
		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();
		/// <summary>The maximum is exclusive.</summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		/// <summary>
		/// Internal and fixed here, while Unity's is public and can be set.
		/// </summary>
		internal const float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		/// <summary>The host releases a key for the next frame.</summary>
		public static void Release(KeyCode key) { released.Add(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Plain settable fields with fixed values, unlike Unity's read-only properties that report
		/// the real screen.
		/// </summary>
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate;
		public static bool isQuitting { get; internal set; }

		/// <summary>The scene is swapped at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.nextScene = name; }

		/// <summary>
		/// The program keeps running: this only calls OnApplicationQuit and sets the flag, and
		/// PlayerPrefs reach the file only through Save, unlike a Unity player, which quits and
		/// writes them to disk.
		/// </summary>
		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			isQuitting = true;
		}
	}

	public static class Debug
	{
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>The file that keeps the preferences from one run to the next.</summary>
		public static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SkyGame", "prefs.txt");
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(path))
						foreach (string[] line in File.ReadAllLines(path).Select(l => l.Split('=')))
							values[line[0]] = int.Parse(line[1], CultureInfo.InvariantCulture);
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void DeleteAll() { values = new Dictionary<string, int>(); }

		public static void Save()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			File.WriteAllLines(path, Values.Select(v => v.Key + "=" + v.Value.ToString(CultureInfo.InvariantCulture)));
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false when a clip that
		/// does not loop ends; pitch changes nothing here.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool enableEmission = true;
		/// <summary>
		/// Plays nothing, and duration and enableEmission are never read.
		/// </summary>
		public void Play() { }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture2D mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal bool visible;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		/// <summary>
		/// The position is ignored and no turn results, unlike Unity, where a force off the centre
		/// adds torque; only velocity changes, as if the mass were 1, and angularVelocity is never
		/// applied.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			if (!isKinematic) velocity += force * Time.fixedDeltaTime;
		}
	}

	/// <summary>Looks along +z from its position, without rotation.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		private const float nearClipPlane = 0.3f;
		private const float farClipPlane = 1000f;

		public static Camera[] allCameras { get { return Engine.Active<Camera>(); } }

		private Vector3 HalfView(float depth)
		{
			float halfHeight = depth * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(halfHeight * Screen.width / Screen.height, halfHeight, depth);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 half = HalfView(position.z);
			return transform.position + new Vector3((position.x * 2 - 1) * half.x, (position.y * 2 - 1) * half.y, position.z);
		}

		internal bool Sees(Vector3 point)
		{
			Vector3 d = point - transform.position;
			Vector3 half = HalfView(d.z);
			return d.z > nearClipPlane && d.z < farClipPlane && Mathf.Abs(d.x) <= half.x && Mathf.Abs(d.y) <= half.y;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Straight lines between the keys, held flat past the ends.</summary>
	public class AnimationCurve
	{
		private readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	/// <summary>
	/// The host's side of the engine: it steps frames, and builds each scene that is loaded
	/// through BuildScene.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			public GameObject owner;
			public MonoBehaviour script;
			public string method;
			public IEnumerator routine;
			public float at;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<Timer> destroying = new List<Timer>();
		private static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		internal static string nextScene;

		public static Action<string> BuildScene;

		public static IEnumerable<GameObject> Live() { return objects.Where(g => g.live).ToArray(); }

		/// <summary>A prefab: an object that does not run, to be copied with Instantiate.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name) { template = true };
		}

		public static void Step(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour script in Running())
				if (!script.started && Runs(script))
				{
					script.started = true;
					Send(script, "Start");
				}
			// Only Start and Update are called; FixedUpdate and LateUpdate, which Unity also
			// calls, are never sent.
			foreach (MonoBehaviour script in Running())
				if (script.started && Runs(script))
					Send(script, "Update");
			foreach (Timer timer in timers.Where(t => t.at <= Time.time).ToArray())
			{
				timers.Remove(timer);
				if (timer.routine != null) Resume(timer);
				else if (!timer.owner.destroyed) Send(timer.script, timer.method);
			}
			// Bodies move by the frame's deltaTime, not in fixed steps, and physics with its
			// trigger and collision messages runs after Update here, whereas Unity runs physics
			// before Update.
			Physics();
			View();
			Input.released.Clear();
			foreach (Timer due in destroying.Where(t => t.at <= Time.time).ToArray())
			{
				destroying.Remove(due);
				Kill(due.owner);
			}
			if (nextScene != null)
			{
				string scene = nextScene;
				nextScene = null;
				foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.kept).ToArray())
					Kill(root);
				BuildScene(scene);
			}
		}

		/// <summary>Destroys every object, the kept ones too, and starts the clock again.</summary>
		public static void Reset()
		{
			foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToArray())
				Kill(root);
			timers.Clear();
			destroying.Clear();
			nextScene = null;
			Time.time = 0;
			Time.timeScale = 1f;
			Application.isQuitting = false;
			Input.acceleration = Vector3.zero;
		}

		/// <summary>Calls the method on every running script, as the engine does with OnApplicationPause.</summary>
		public static void Broadcast(string methodName, object value = null)
		{
			foreach (MonoBehaviour script in Running())
				Send(script, methodName, value);
		}

		private static MonoBehaviour[] Running()
		{
			return Active<MonoBehaviour>().Where(s => s.enabled).ToArray();
		}

		private static bool Runs(MonoBehaviour script)
		{
			return script.enabled && script.gameObject.live && script.gameObject.activeInHierarchy;
		}

		internal static GameObject Owner(Object obj)
		{
			Component component = obj as Component;
			return component != null ? component.gameObject : (GameObject)obj;
		}

		internal static object Send(Component script, string methodName, object value = null)
		{
			Tuple<Type, string> key = Tuple.Create(script.GetType(), methodName);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
				methods[key] = method;
			}
			if (method == null) return null;
			try
			{
				return method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("exception in " + script.GetType().Name + "." + methodName + ": " + e.InnerException);
				return null;
			}
		}

		internal static void Activate(GameObject target, bool on)
		{
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().Where(s => s.enabled).ToArray())
				Send(script, on ? "OnEnable" : "OnDisable");
			if (!on) timers.RemoveAll(t => t.owner == target && t.routine != null);
			foreach (Transform child in target.transform.children.ToArray())
				if (child.gameObject.activeSelf) Activate(child.gameObject, on);
		}

		internal static void Resume(Timer routine)
		{
			if (routine.owner.destroyed || !routine.routine.MoveNext()) return;
			WaitForSeconds wait = routine.routine.Current as WaitForSeconds;
			routine.at = Time.time + (wait != null ? wait.seconds : 0);
			timers.Add(routine);
		}

		internal static GameObject Copy(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// References inside the copied tree point at the copies.
			foreach (Component component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(component) as Object;
						if (value != null && map.ContainsKey(value)) field.SetValue(component, map[value]);
					}
			if (copy.activeInHierarchy) Activate(copy, true);
			return copy;
		}

		private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components.Where(c => !(c is Transform)))
			{
				Component clone = component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
				Renderer renderer = clone as Renderer;
				if (renderer != null) renderer.material = new Material { mainTexture = renderer.material.mainTexture };
			}
			foreach (Transform child in source.transform.children)
			{
				Transform childCopy = Copy(child.gameObject, map).transform;
				Vector3 local = childCopy.localPosition;
				Quaternion localRotation = childCopy.localRotation;
				childCopy.parent = copy.transform;
				childCopy.localPosition = local;
				childCopy.localRotation = localRotation;
			}
			return copy;
		}

		private static void Kill(GameObject target)
		{
			if (target.destroyed) return;
			foreach (Transform child in target.transform.children.ToArray())
				Kill(child.gameObject);
			if (target.live)
			{
				foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToArray())
				{
					if (target.activeInHierarchy && script.enabled) Send(script, "OnDisable");
					Send(script, "OnDestroy");
				}
			}
			target.destroyed = true;
			objects.Remove(target);
			timers.RemoveAll(t => t.owner == target);
			if (target.transform.parent != null) target.transform.parent.children.Remove(target.transform);
		}

		internal static T[] Active<T>() where T : Component
		{
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		private static void Physics()
		{
			foreach (Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic))
			{
				if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
				body.transform.position += body.velocity * Time.deltaTime;
			}
			Collider[] colliders = Active<Collider>().Where(c => c.enabled).ToArray();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Every overlapping pair gets a message, even with no Rigidbody on either
					// side, unlike Unity, which needs a Rigidbody for contact events; nothing is
					// pushed apart, and no Exit or Stay messages are sent.
					if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					if (a.isTrigger || b.isTrigger)
					{
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					}
					else
					{
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			touching = now;
		}

		private static bool Overlap(Collider a, Collider b)
		{
			// Boxes are compared on the world axes, ignoring rotation and the parents' scale, and
			// a Collider that is not a BoxCollider counts as a unit cube, unlike Unity, which uses
			// each collider's own shape and rotation.
			Vector3 d = a.transform.position - b.transform.position;
			Vector3 size = Extent(a) + Extent(b);
			return Mathf.Abs(d.x) < size.x && Mathf.Abs(d.y) < size.y && Mathf.Abs(d.z) < size.z;
		}

		private static Vector3 Extent(Collider collider)
		{
			BoxCollider box = collider as BoxCollider;
			Vector3 size = box != null ? box.size : Vector3.one;
			Vector3 scale = collider.transform.localScale;
			return new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) / 2;
		}

		private static void View()
		{
			// Only the first active camera and only the object's position are checked, and
			// OnBecameVisible is never sent, unlike Unity, where a renderer counts as visible
			// while its bounds are in any camera's view.
			Camera camera = Camera.allCameras.FirstOrDefault();
			if (camera == null) return;
			foreach (GameObject target in Live())
			{
				Renderer renderer = target.GetComponent<Renderer>();
				if (renderer == null) continue;
				bool visible = target.activeInHierarchy && renderer.enabled && camera.Sees(target.transform.position);
				if (renderer.visible && !visible && target.activeInHierarchy)
					target.SendMessage("OnBecameInvisible");
				renderer.visible = visible;
			}
		}
	}
}
