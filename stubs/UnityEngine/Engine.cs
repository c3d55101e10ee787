// Stand-in for the engine's global services (Time, Screen, Application, PlayerPrefs, Input, Debug,
// Physics): plain state that the host sets and the frame loop reads. Not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class SerializeField : Attribute { }

	public static class Time
	{
		internal static float step = 0.02f;
		static double now;
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get { return step; } }
		public static float time { get { return (float)now; } }
		internal static void Advance ()
		{
			// Every frame lasts exactly step times timeScale seconds, unlike Unity, where
			// deltaTime is the measured frame time.
			deltaTime = step * timeScale;
			now += deltaTime;
		}
		internal static void Reset ()
		{
			step = 0.02f;
			now = 0;
			timeScale = 1;
			deltaTime = 0;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static void SetResolution (int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int loadedLevel { get; internal set; }
		internal static bool quit;
		public static void Quit () { quit = true; }
		public static void LoadLevel (int index) { Scene.LoadLevel (index); }
		public static AsyncOperation LoadLevelAsync (int index)
		{
			// The level is loaded through the same call as LoadLevel, rather than in the
			// background as in Unity.
			Scene.LoadLevel (index);
			return new AsyncOperation ();
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the run, while Unity's PlayerPrefs keep them on disk
		/// between sessions.
		/// </summary>
		internal static Dictionary<string, object> values = new Dictionary<string, object> ();
		public static int GetInt (string key, int defaultValue)
		{
			object v;
			return values.TryGetValue (key, out v) ? (int)v : defaultValue;
		}
		public static int GetInt (string key) { return GetInt (key, 0); }
		public static void SetInt (string key, int value) { values [key] = value; }
	}

	public static class Debug
	{
		internal static List<string> log = new List<string> ();
		public static void Log (object message) { log.Add (message == null ? "Null" : message.ToString ()); }
		/// <summary>
		/// Warnings and errors go into the same list as plain messages, with no mark of their
		/// level.
		/// </summary>
		public static void LogWarning (object message) { Log (message); }
		public static void LogError (object message) { Log (message); }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();
		internal static HashSet<KeyCode> held = new HashSet<KeyCode> (), once = new HashSet<KeyCode> ();
		static HashSet<KeyCode> before = new HashSet<KeyCode> ();
		static HashSet<KeyCode> up = new HashSet<KeyCode> ();
		internal static bool[] mouseHeld = new bool[3], mouseOnce = new bool[3];
		internal static bool[] mouseBefore = new bool[3];
		static bool[] mouseDown = new bool[3];
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		internal static Touch[] touchList = new Touch[0];

		public static float GetAxis (string name)
		{
			float v;
			return axes.TryGetValue (name, out v) ? v : 0;
		}
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
		public static bool GetKey (string name) { return held.Contains (KeyFromName (name)); }
		public static bool GetKeyUp (KeyCode key) { return up.Contains (key); }
		public static bool GetMouseButton (int button) { return mouseHeld [button]; }
		public static bool GetMouseButtonDown (int button) { return mouseDown [button]; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch (int index) { return touchList [index]; }
		public static Touch[] touches { get { return touchList.ToArray (); } }

		internal static KeyCode KeyFromName (string name)
		{
			string n = name.ToLowerInvariant ();
			if (n.Length == 1 && char.IsDigit (n [0]))
				return KeyCode.Alpha0 + (n [0] - '0');
			if (n == "up" || n == "down" || n == "left" || n == "right")
				n += "arrow";
			KeyCode k;
			return Enum.TryParse (n, true, out k) ? k : KeyCode.None;
		}

		internal static void BeginFrame ()
		{
			up = new HashSet<KeyCode> (before.Except (held));
			for (int i = 0; i < 3; i++)
				mouseDown [i] = mouseHeld [i] && !mouseBefore [i];
		}

		internal static void EndFrame ()
		{
			before = new HashSet<KeyCode> (held);
			held.ExceptWith (once);
			once.Clear ();
			for (int i = 0; i < 3; i++) {
				mouseBefore [i] = mouseHeld [i];
				if (mouseOnce [i])
					mouseHeld [i] = false;
				mouseOnce [i] = false;
			}
		}

		internal static void Reset ()
		{
			axes.Clear ();
			held.Clear ();
			once.Clear ();
			before.Clear ();
			up.Clear ();
			mouseHeld = new bool[3];
			mouseOnce = new bool[3];
			mouseBefore = new bool[3];
			mouseDown = new bool[3];
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			touchList = new Touch[0];
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		// Tests the ray against the bounds of active colliders, not one that it starts inside.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit ();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Scene.Live ().SelectMany (g => g.components).OfType<Collider> ().Where (c => c.enabled).ToList ()) {
				// Each collider counts as its axis-aligned bounding box, so a ray can hit empty
				// corners of a rotated or slim collider that Unity's exact shape test would miss.
				Bounds b = c.bounds;
				if (b.Contains (origin))
					continue;
				float tmin = 0, tmax = float.MaxValue;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Math.Abs (d [i]) < 1e-8f) {
						miss = origin [i] < b.min [i] || origin [i] > b.max [i];
						continue;
					}
					float t1 = (b.min [i] - origin [i]) / d [i], t2 = (b.max [i] - origin [i]) / d [i];
					tmin = Math.Max (tmin, Math.Min (t1, t2));
					tmax = Math.Min (tmax, Math.Max (t1, t2));
					miss = tmin > tmax;
				}
				if (!miss && tmin <= best) {
					best = tmin;
					hit = new RaycastHit { collider = c, point = origin + d * tmin, distance = tmin };
				}
			}
			return hit.collider != null;
		}
	}
}
