// The host side of the engine stand-in: what tests and the example use to play the engine's part
// (run frames, build levels and prefabs, give input, click, type, read what was drawn and logged,
// play the other network peers, reset everything). Not part of the engine's API.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EngineHost
{
	public static class Host
	{
		public static void Reset (int width = 800, int height = 600)
		{
			Scene.Reset ();
			Scene.loads = 0;
			Time.Reset ();
			Input.Reset ();
			Network.Reset ();
			Screen.SetResolution (width, height, true);
			Application.platform = RuntimePlatform.WindowsPlayer;
			Application.loadedLevel = 0;
			Application.quit = false;
			PlayerPrefs.values.Clear ();
			Debug.log.Clear ();
			GUI.drawn = new List<Drawn> ();
			GUI.click = null;
			GUI.clickText = GUI.typed = null;
			GUI.focus = -1;
			UnityEngine.Random.seed = 0;
		}

		public static void Frame () { Scene.Frame (); }
		public static void Frames (int count)
		{
			for (int i = 0; i < count; i++)
				Scene.Frame ();
		}
		public static void Seconds (float seconds) { Frames ((int)Math.Ceiling (seconds / Time.step - 1e-4)); }
		public static float Step { get { return Time.step; } set { Time.step = value; } }

		// what a level index builds when it loads
		public static void Level (int index, Action build) { Scene.builders [index] = build; }
		public static void Load (int index) { Application.LoadLevel (index); }

		public static GameObject Make (string name, GameObject parent = null)
		{
			GameObject go = new GameObject (name);
			if (parent != null)
				go.transform.Attach (parent.transform);
			return go;
		}
		// an object kept out of the scene (never updated, never found) until copied
		public static GameObject Prefab (string name)
		{
			GameObject go = new GameObject (name);
			go.prefab = true;
			return go;
		}

		public static AnimationState Clip (Animation animation, string name, float length, params object[] events)
		{
			AnimationState s = new AnimationState { name = name, length = length };
			for (int i = 0; i + 1 < events.Length; i += 2)
				s.events.Add (new KeyValuePair<float, string> (Convert.ToSingle (events [i]), (string)events [i + 1]));
			animation.states.Add (s);
			return s;
		}

		public static void Axis (string name, float value) { Input.axes [name] = value; }
		public static void Hold (KeyCode key, bool held = true)
		{
			if (held)
				Input.held.Add (key);
			else
				Input.held.Remove (key);
		}
		// held for the next frame only
		public static void Press (KeyCode key)
		{
			Input.held.Add (key);
			Input.once.Add (key);
		}
		public static void Press (string keyName) { Press (Input.KeyFromName (keyName)); }
		public static void Touches (params Touch[] touches) { Input.touchList = touches; }
		public static void Acceleration (Vector3 value) { Input.acceleration = value; }
		public static RuntimePlatform Platform { set { Application.platform = value; } }

		// a click in the next frame at a point in GUI coordinates (origin top left)
		public static void Click (float x, float y)
		{
			GUI.click = new Vector2 (x, y);
			Input.mousePosition = new Vector3 (x, Screen.height - y, 0);
			Input.mouseHeld [0] = true;
			Input.mouseOnce [0] = true;
			Input.mouseBefore [0] = false;
		}
		public static void Click (Drawn control) { Click (control.rect.center.x, control.rect.center.y); }
		// a click in the next frame on the button that shows this text
		public static void Click (string text) { GUI.clickText = text; }
		// typed in the next frame into the text field that has focus, or the first one drawn
		public static void Type (string text) { GUI.typed = text; }

		public static List<Drawn> Drawn { get { return GUI.drawn; } }
		public static Drawn Find (string text) { return GUI.drawn.FirstOrDefault (d => d.text == text); }
		public static List<string> Log { get { return Debug.log; } }
		public static bool Quit { get { return Application.quit; } }
		public static int PendingLevel { get { return Scene.pendingLevel; } }
		// how many levels have loaded since the start
		public static int Loads { get { return Scene.loads; } }

		public static List<SentRPC> Sent { get { return Network.sent; } }
		// runs an RPC here, on the same view, as another peer would run it on its copy
		public static void Deliver (SentRPC rpc) { rpc.view.Run (rpc.name, rpc.args); }
		public static void Deliver (NetworkView view, string name, params object[] args) { view.Run (name, args); }
		public static NetworkPlayer Player (string guid) { return new NetworkPlayer { guid = guid }; }
		public static void Connected (NetworkPlayer other) { Network.connections.Add (other); }
		// makes an object another player's: its views are owned by that player
		public static void Own (GameObject go, NetworkPlayer owner) { Network.Own (go, owner); }
	}
}
