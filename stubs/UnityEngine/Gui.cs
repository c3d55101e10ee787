// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, Event): each call
// records what it draws for the host to read, and buttons and text fields answer the host's clicks and
// typing. Nothing is rendered. Not the engine's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object { }

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle button = new GUIStyle (), label = new GUIStyle (), box = new GUIStyle (), textField = new GUIStyle ();
		public GUIStyle[] customStyles = Enumerable.Range (0, 12).Select (i => new GUIStyle ()).ToArray ();
	}

	public class GUILayoutOption { }

	public class Event
	{
		public Vector2 mousePosition;
		public static Event current { get; internal set; }
	}

	// One control that OnGUI drew in the last frame.
	public class Drawn
	{
		public string kind, text;
		public Rect rect;
		public Texture image;
		public GUIStyle style;
		public bool enabled;
		public override string ToString () { return kind + " \"" + text + "\"" + (image != null ? " [" + image.name + "]" : "") + " " + rect + (enabled ? "" : " disabled"); }
	}

	public static class GUI
	{
		static GUISkin current, standard = new GUISkin ();
		public static GUISkin skin { get { return current ?? standard; } set { current = value; } }
		public static bool enabled = true;
		public static Color color = Color.white;
		public static int depth;
		internal static List<Drawn> drawn = new List<Drawn> ();
		internal static Vector2? click;
		internal static string clickText, typed;
		internal static int focus = -1, fields;

		internal static void BeginFrame ()
		{
			drawn = new List<Drawn> ();
			current = null;
			enabled = true;
			fields = 0;
			GUILayout.groups.Clear ();
			// Event.current carries only the pending click's position, or (-1, -1) when there is
			// none, not the live mouse position that Unity reports.
			Event.current = new Event { mousePosition = click ?? new Vector2 (-1, -1) };
		}

		internal static void EndFrame ()
		{
			click = null;
			clickText = null;
		}

		internal static Drawn Record (string kind, Rect rect, string text, Texture image, GUIStyle style)
		{
			// inside an area the rect is relative to it
			Vector2 o = GUILayout.Origin ();
			rect = new Rect (rect.x + o.x, rect.y + o.y, rect.width, rect.height);
			Drawn d = new Drawn { kind = kind, rect = rect, text = text ?? string.Empty, image = image, style = style, enabled = enabled };
			drawn.Add (d);
			return d;
		}

		// the first button under the click takes it
		static bool Clicked (Drawn d)
		{
			if (!d.enabled || !((click.HasValue && d.rect.Contains (click.Value)) || (clickText != null && clickText == d.text)))
				return false;
			click = null;
			clickText = null;
			return true;
		}

		public static bool Button (Rect r, string text) { return Clicked (Record ("Button", r, text, null, skin.button)); }
		public static bool Button (Rect r, string text, GUIStyle style) { return Clicked (Record ("Button", r, text, null, style)); }
		public static bool Button (Rect r, Texture image) { return Clicked (Record ("Button", r, null, image, skin.button)); }
		public static void Label (Rect r, string text) { Record ("Label", r, text, null, skin.label); }
		public static void Label (Rect r, string text, GUIStyle style) { Record ("Label", r, text, null, style); }
		public static void Label (Rect r, Texture image) { Record ("Label", r, null, image, skin.label); }
		public static void Box (Rect r, string text) { Record ("Box", r, text, null, skin.box); }
		public static void Box (Rect r, string text, GUIStyle style) { Record ("Box", r, text, null, style); }
		public static void DrawTexture (Rect r, Texture image) { Record ("Texture", r, null, image, null); }
		public static string TextField (Rect r, string text) { return Field (r, text); }

		internal static string Field (Rect r, string text)
		{
			int index = fields++;
			Drawn d = Record ("TextField", r, text, null, skin.textField);
			if (click.HasValue && d.rect.Contains (click.Value))
				focus = index;
			if (typed != null && (focus == index || (focus < 0 && index == 0))) {
				// Typed text replaces the field's whole content instead of being inserted at a
				// cursor as in Unity.
				d.text = typed;
				typed = null;
			}
			return d.text;
		}
	}

	public static class GUILayout
	{
		internal class Group
		{
			public Rect area;
			public bool horizontal, isArea;
			public float x, y, w, h;
		}
		internal static Stack<Group> groups = new Stack<Group> ();
		/// <summary>
		/// Every layout control gets this fixed size and layout options are ignored, unlike Unity,
		/// which sizes controls to their content and options.
		/// </summary>
		const float width = 120, height = 24;

		static Group Top { get { return groups.Count > 0 ? groups.Peek () : new Group { area = new Rect (0, 0, Screen.width, Screen.height) }; } }
		internal static Vector2 Origin ()
		{
			Group a = groups.FirstOrDefault (g => g.isArea);
			return a == null ? Vector2.zero : new Vector2 (a.area.x, a.area.y);
		}

		// places each control after the one before it: side by side in a horizontal group, else below
		static Rect Next ()
		{
			Group g = Top;
			Vector2 o = Origin ();
			Rect r = new Rect (g.area.x + g.x - o.x, g.area.y + g.y - o.y, width, height);
			Advance (g, width, height);
			return r;
		}
		static void Advance (Group g, float w, float h)
		{
			if (g.horizontal) {
				g.x += w;
				g.h = System.Math.Max (g.h, h);
			} else {
				g.y += h;
				g.w = System.Math.Max (g.w, w);
			}
		}

		public static void BeginArea (Rect r)
		{
			Vector2 o = Origin ();
			groups.Push (new Group { area = new Rect (r.x + o.x, r.y + o.y, r.width, r.height), isArea = true });
		}
		public static void EndArea () { if (groups.Count > 0) groups.Pop (); }
		public static void BeginHorizontal (params GUILayoutOption[] options)
		{
			Group g = Top;
			groups.Push (new Group { area = new Rect (g.area.x + g.x, g.area.y + g.y, 0, 0), horizontal = true });
		}
		public static void EndHorizontal ()
		{
			if (groups.Count == 0)
				return;
			Group done = groups.Pop ();
			if (groups.Count > 0)
				Advance (groups.Peek (), done.x, done.h);
		}
		/// <summary>
		/// Adds no space here, whereas in Unity it pushes neighbouring controls apart to fill the
		/// group.
		/// </summary>
		public static void FlexibleSpace () { }
		public static void Label (string text, params GUILayoutOption[] options) { GUI.Label (Next (), text); }
		public static bool Button (string text, params GUILayoutOption[] options) { return GUI.Button (Next (), text); }
		public static string TextField (string text, params GUILayoutOption[] options) { return GUI.Field (Next (), text); }
	}
}
