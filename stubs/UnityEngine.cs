// A plain stand-in for the Unity engine, not Unity itself: only the types and members that the
// project's scripts call, run the way the engine runs them (Awake, OnEnable, Start, OnDisable,
// OnDestroy, coroutines, frames). Nothing is rendered, simulated or heard.
// EngineLoop is the stand-in's own: the example and the tests call it to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None, DontSave }
	public enum PrimitiveType { Sphere }

	public class SerializeField : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class ExecuteInEditMode : Attribute { }
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public override string ToString() => $"({x + 0f:F2}, {y + 0f:F2})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public override string ToString() => $"({x + 0f:F2}, {y + 0f:F2}, {z + 0f:F2})";
	}

	public struct Vector4 { public float x, y, z, w; }

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		static byte To(float v) => (byte)Math.Round(Math.Clamp(v, 0, 1) * 255);
		public static implicit operator Color32(Color c) => new Color32 { r = To(c.r), g = To(c.g), b = To(c.b), a = To(c.a) };
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		/// <summary>
		/// A fixed absolute tolerance, unlike Unity, whose tolerance grows with the size of the
		/// values compared.
		/// </summary>
		public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f;
	}

	public static class Time
	{
		/// <summary>
		/// Always 0.02 in this stub. In Unity, deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }
		public HideFlags hideFlags { get; set; }

		public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;

		/// <summary>
		/// Destroys at once and leaves any objects parented to this one in place. Unity delays
		/// destruction until after the current frame's updates and also destroys children.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (var c in go.components.ToArray()) Destroy(c);
				GameObject.all.Remove(go);
			}
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				if (component is MonoBehaviour mb && mb.awoken) mb.Call("OnDestroy");
			}
			obj.destroyed = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
			=> GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).kept = true;
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>();
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			return go;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// Adds the [RequireComponent] types first; on an active object the new script wakes at once.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
			var component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour mb && activeSelf) mb.Enable();
			return component;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
				if (value) mb.Enable(); else mb.Call("OnDisable");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// This stub has no rotation, so points are only moved and scaled. Unity's transforms
			// also rotate them.
			get => parent ? parent.TransformPoint(localPosition) : localPosition;
			set
			{
				Vector3 d = parent ? value - parent.position : value, s = parent ? parent.localScale : Vector3.one;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(localScale, point);
	}

	public class Material : Object { }
	public class AudioClip : Object { }
	public class Texture : Object { public int width, height; }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Color32[] colors32 = new Color32[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount => vertices.Length;

		public void MarkDynamic() { }

		public void Clear() { vertices = normals = new Vector3[0]; tangents = new Vector4[0]; colors32 = new Color32[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component { public Mesh mesh; }

	public class Renderer : Component
	{
		public Material sharedMaterial;
		/// <summary>
		/// Gives back the shared material itself, unlike Unity, where reading material gives the
		/// renderer its own copy.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}

	public class MeshRenderer : Renderer { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop. In Unity it turns false once a non-looping clip has
		/// played through.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// Each clip plays for 0.3 s.
	public class Animation : Component
	{
		private string playing;
		private float end;
		public bool Play(string animation) { playing = animation; end = Time.time + 0.3f; return true; }
		public bool IsPlaying(string name) => playing == name && Time.time < end - 1e-4f;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, startQueued;

		// The engine's call of a magic method: the most derived declaration, public or not.
		internal void Call(string method)
		{
			for (Type t = GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
			}
		}

		internal void Enable()
		{
			if (!awoken) { awoken = true; Call("Awake"); }
			Call("OnEnable");
			if (!startQueued) { startQueued = true; EngineLoop.starting.Add(this); }
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			EngineLoop.Step(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine) => EngineLoop.coroutines.Remove(routine);
	}

	// Kept in memory; Save() writes them to a file beside the program, read back at the next start.
	public static class PlayerPrefs
	{
		private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		private static Dictionary<string, int> prefs;

		private static Dictionary<string, int> Prefs => prefs ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		internal static void Reload() => prefs = null;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void DeleteAll() => Prefs.Clear();
		public static void Save() => File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
	}

	public static class EngineLoop
	{
		internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		// Runs a coroutine to its next yield; it then waits a frame, or WaitForSeconds' time.
		internal static void Step(Coroutine c)
		{
			coroutines.Remove(c);
			// Here only a destroyed owner ends a coroutine. Unity also stops an object's
			// coroutines when the object is deactivated.
			if (!c.owner || !c.routine.MoveNext()) return;
			c.resumeAt = Time.time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
			coroutines.Add(c);
		}

		// Each frame: the pending Starts of active objects, then the coroutines that are due.
		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Time.time += Time.deltaTime;
				foreach (var mb in starting.ToArray())
					if (!mb || mb.gameObject.activeSelf) { starting.Remove(mb); if (mb) mb.Call("Start"); }
				foreach (var c in coroutines.ToArray())
					if (coroutines.Contains(c) && Time.time >= c.resumeAt - 1e-4f) Step(c);
			}
		}

		// Quits the game and starts it again: every object is gone, the saved prefs are read anew.
		public static void Restart()
		{
			foreach (var go in GameObject.all.ToArray()) Object.Destroy(go);
			starting.Clear();
			coroutines.Clear();
			PlayerPrefs.Reload();
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name { get; internal set; } }

	public static class SceneManager
	{
		private static Scene active;
		public static Scene GetActiveScene() => active;

		// The scene's objects go, but those kept by DontDestroyOnLoad.
		public static void LoadScene(string sceneName)
		{
			// The old objects go and the scene changes at once, with no objects of the new scene.
			// In Unity, LoadScene completes in the next frame.
			foreach (var go in GameObject.all.ToArray())
				if (!go.kept) Object.Destroy(go);
			active = new Scene { name = sceneName };
		}
	}
}
