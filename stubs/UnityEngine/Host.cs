// A stand-in for the Unity engine: the frame loop that the host drives, time, input, screen,
// application, debug output and asset loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// What Unity itself does around the game's scripts: the host builds scenes, registers assets
	// and scenes, sets the input and steps one frame at a time.
	public static class Host
	{
		public const float FrameTime = 1.0f / 60.0f;

		static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static int Frame { get; private set; }

		// Where Debug.Log, Application.OpenURL and Application.Quit write.
		public static Action<string> Output = Console.WriteLine;

		// Forgets every object, asset, scene and input: a new start.
		public static void Reset()
		{
			foreach (GameObject go in Scene.objects.ToArray()) go.DestroyNow();
			Scene.objects.Clear();
			Scene.pendingDestroy.Clear();
			resources.Clear();
			scenes.Clear();
			Frame = 0;
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
		}

		// Builds a scene: Awake and OnEnable run once every object of it is there.
		public static void Load(Action build)
		{
			List<Component> outer = Scene.deferred;
			Scene.deferred = new List<Component>();
			List<Component> woken;
			try
			{
				build();
			}
			finally
			{
				woken = Scene.deferred;
				Scene.deferred = outer;
			}
			foreach (Component c in woken) if (!c.destroyed && c.gameObject.activeInHierarchy) Scene.Wake(c);
		}

		// A prefab: a GameObject that is an asset, not in the scene. Its children become assets too.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			Scene.MarkAsset(go);
			return go;
		}

		public static void Register(string name, Object asset)
		{
			if (asset.name == string.Empty) asset.name = name;
			resources[name] = asset;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		internal static Object Find(string name)
		{
			Object o;
			return resources.TryGetValue(name, out o) ? o : null;
		}

		internal static bool LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) return false;
			Load(build);
			return true;
		}

		// One frame: Start, Update, the engine's animation and sound, LateUpdate, then destruction.
		public static void Step()
		{
			Frame++;
			Time.Advance();
			foreach (MonoBehaviour m in Live())
			{
				if (!m.started && Runs(m))
				{
					m.started = true;
					Scene.Call(m, "Start", null);
				}
			}
			foreach (MonoBehaviour m in Live()) if (Runs(m)) Scene.Call(m, "Update", null);
			foreach (GameObject go in Scene.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed) c.EngineUpdate(Time.deltaTime);
			}
			foreach (MonoBehaviour m in Live()) if (Runs(m)) Scene.Call(m, "LateUpdate", null);
			Scene.DestroyPending();
			AsyncOperation.Advance();
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour m)
		{
			return !m.destroyed && m.awoken && m.enabledValue && m.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Scene.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		// Input for the coming frames: the mouse in Unity's screen pixels (y up) and its buttons.
		public static void SetMouse(float x, float y, bool left, bool right)
		{
			Input.mousePositionValue = new Vector3(x, y, 0);
			Input.buttons[0] = left;
			Input.buttons[1] = right;
		}

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
	}

	public static class Time
	{
		static float timeScaleValue = 1.0f;

		public static float deltaTime { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		internal static double dspClock;

		public static float timeScale
		{
			get { return timeScaleValue; }
			set { timeScaleValue = value; }
		}

		internal static void Advance()
		{
			// Each frame lasts exactly 1/60 s times timeScale rather than measured time, and the
			// audio clock takes the same scaled step, whereas Unity's dspTime follows the audio
			// hardware whatever timeScale is.
			deltaTime = Host.FrameTime * timeScaleValue;
			timeSinceLevelLoad += deltaTime;
			dspClock += deltaTime;
		}

		internal static void Reset()
		{
			timeScaleValue = 1.0f;
			deltaTime = 0;
			timeSinceLevelLoad = 0;
			dspClock = 0;
		}
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Time.dspClock; } }
	}

	public static class Input
	{
		internal static Vector3 mousePositionValue;
		internal static bool[] buttons = new bool[3];
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mousePositionValue; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		/// <summary>
		/// Every axis reads 0, even one no input setting defines, where Unity throws an
		/// ArgumentException.
		/// </summary>
		public static float GetAxis(string name) { return 0; }

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down && !held.Contains(key)) pressed.Add(key);
			if (down) held.Add(key);
			else held.Remove(key);
		}

		internal static void EndFrame() { pressed.Clear(); }

		internal static void Reset()
		{
			mousePositionValue = Vector3.zero;
			buttons = new bool[3];
			held.Clear();
			pressed.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0,
		A = 97,
		Escape = 27,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
		Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
		Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout;
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static bool isEditor { get { return false; } }
		public static string streamingAssetsPath { get { return "StreamingAssets"; } }

		public static void OpenURL(string url) { Host.Output("Application.OpenURL: " + url); }
		public static void Quit() { Host.Output("Application.Quit"); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.onDone = delegate { if (!Host.LoadScene(name)) Debug.LogError("Scene '" + name + "' is not registered"); };
			return op;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Output(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Log(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	// Done by the next frame.
	public class AsyncOperation
	{
		static List<AsyncOperation> running = new List<AsyncOperation>();

		bool done;
		internal Action onDone;

		public AsyncOperation() { running.Add(this); }

		public bool isDone { get { return done; } }

		/// <summary>
		/// An operation created before this call finishes here, at the end of the Step that started
		/// it, not over several frames as in Unity. One created by an onDone callback waits for the
		/// next Step, because the list was already cleared.
		/// </summary>
		internal static void Advance()
		{
			AsyncOperation[] list = running.ToArray();
			running.Clear();
			foreach (AsyncOperation op in list)
			{
				op.done = true;
				if (op.onDone != null) op.onDone();
			}
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object loaded;

		public Object asset { get { return isDone ? loaded : null; } }
	}

	public static class Resources
	{
		public static Object Load(string name) { return Host.Find(name); }

		// What nobody registered is a blank placeholder of the asked type.
		public static Object Load(string name, Type type)
		{
			Object o = Host.Find(name);
			// A missing asset becomes a blank instance of the requested type, and a registered one
			// is returned whatever its type; Unity returns null in both cases.
			if (o == null && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
			}
			return o;
		}

		public static ResourceRequest LoadAsync(string name)
		{
			ResourceRequest r = new ResourceRequest();
			r.loaded = Load(name);
			return r;
		}

		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
