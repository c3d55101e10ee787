// Stand-in for the engine's player loop: the objects of the running scene, the life cycle of their
// scripts one frame at a time, coroutines, Destroy, Instantiate and level loading. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// One Frame call runs one frame: Start, FixedUpdate, Update, coroutines, component steps,
	/// OnPreCull, OnGUI, then due destroys; no LateUpdate is sent, unlike Unity, which calls it
	/// after Update each frame.
	/// </summary>
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction { }

	internal static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>> ();
		internal static Dictionary<int, Action> builders = new Dictionary<int, Action> ();
		internal static int pendingLevel = -1, loads;

		internal static IEnumerable<GameObject> Live ()
		{
			return objects.Where (g => g.InScene && g.activeInHierarchy).ToList ();
		}

		internal static void Reset ()
		{
			objects = new List<GameObject> ();
			coroutines = new List<Coroutine> ();
			doomed = new List<KeyValuePair<Object, float>> ();
			builders = new Dictionary<int, Action> ();
			pendingLevel = -1;
		}

		// Fields of serializable types start as the engine's serializer leaves them.
		internal static void InitSerialized (Component c)
		{
			if (!(c is MonoBehaviour))
				return;
			for (Type t = c.GetType (); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.GetValue (c) != null || f.IsNotSerialized || !(f.IsPublic || f.IsDefined (typeof(SerializeField), false)))
						continue;
					Type ft = f.FieldType;
					if (ft == typeof(string))
						f.SetValue (c, string.Empty);
					else if (ft.IsArray)
						f.SetValue (c, Array.CreateInstance (ft.GetElementType (), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition () == typeof(List<>))
						f.SetValue (c, Activator.CreateInstance (ft));
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom (ft) && ft.Assembly != typeof(object).Assembly && ft.GetConstructor (Type.EmptyTypes) != null)
						f.SetValue (c, Activator.CreateInstance (ft));
				}
		}

		internal static void AwakeComponent (Component c)
		{
			if (c.awoken)
				return;
			c.awoken = true;
			if (c is MonoBehaviour)
				Call ((MonoBehaviour)c, "Awake");
		}

		internal static void AwakeTree (GameObject root)
		{
			if (!root.InScene)
				return;
			foreach (GameObject g in root.Tree ().Where (g => g.activeInHierarchy).ToList ())
				foreach (Component c in g.components.ToList ())
					AwakeComponent (c);
		}

		internal static MethodInfo FindMethod (Type t, string name, int args)
		{
			MethodInfo[] all = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where (m => m.Name == name && m.GetParameters ().Length <= 1).ToArray ();
			return all.FirstOrDefault (m => m.GetParameters ().Length == args) ?? all.FirstOrDefault ();
		}

		internal static object Convert (object value, Type type)
		{
			if (value == null || type.IsInstanceOfType (value))
				return value;
			return System.Convert.ChangeType (value, type);
		}

		static void Call (MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod (b.GetType (), name, 0);
			if (m == null || m.GetParameters ().Length != 0)
				return;
			object result = m.Invoke (b, null);
			if (result is IEnumerator)
				b.StartCoroutine ((IEnumerator)result);
		}

		static List<MonoBehaviour> Running ()
		{
			return Live ().SelectMany (g => g.components)
				.OfType<MonoBehaviour> ().Where (b => b.enabled && !b.destroyed).ToList ();
		}

		static IEnumerable<MonoBehaviour> StillRunning (List<MonoBehaviour> list)
		{
			return list.Where (b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);
		}

		internal static void Frame ()
		{
			if (pendingLevel >= 0)
				Load ();
			Time.Advance ();
			Input.BeginFrame ();
			List<MonoBehaviour> running = Running ();
			foreach (MonoBehaviour b in StillRunning (running))
				if (!b.started) {
					b.started = true;
					Call (b, "Start");
				}
			// FixedUpdate runs exactly once per frame whenever timeScale is above zero, unlike
			// Unity, which runs it zero or more times per frame on a fixed time step.
			if (Time.timeScale > 0)
				foreach (MonoBehaviour b in StillRunning (running))
					Call (b, "FixedUpdate");
			foreach (MonoBehaviour b in StillRunning (running))
				Call (b, "Update");
			StepCoroutines ();
			foreach (Component c in Live ().SelectMany (g => g.components).ToList ())
				if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
					c.Step (Time.deltaTime);
			// before rendering, the scripts of an object with an enabled camera get OnPreCull
			foreach (MonoBehaviour b in StillRunning (running))
				if (b.started && b.camera != null && b.camera.enabled)
					Call (b, "OnPreCull");
			GUI.BeginFrame ();
			// OnGUI runs once per frame here, unlike Unity, which calls it once per GUI event.
			foreach (MonoBehaviour b in StillRunning (running))
				if (b.started)
					Call (b, "OnGUI");
			GUI.EndFrame ();
			Input.EndFrame ();
			DestroyDue ();
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			Resume (co);
			if (!co.done)
				coroutines.Add (co);
			return co;
		}

		static void Resume (Coroutine co)
		{
			if (!co.routine.MoveNext ()) {
				co.done = true;
				return;
			}
			WaitForSeconds w = co.routine.Current as WaitForSeconds;
			// A null yield sets resumeAt to the current time, so a routine started during Update
			// moves on again in this same frame's StepCoroutines, unlike Unity, where yield return
			// null waits for the next frame.
			co.resumeAt = w == null ? Time.time : Time.time + w.seconds;
		}

		static void StepCoroutines ()
		{
			foreach (Coroutine co in coroutines.ToList ()) {
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
					co.done = true;
				else if (Time.time + 1e-4f >= co.resumeAt && !(co.routine.Current is Coroutine && !((Coroutine)co.routine.Current).done))
					Resume (co);
			}
			coroutines.RemoveAll (c => c.done);
		}

		internal static void ScheduleDestroy (Object obj, float t)
		{
			if (!ReferenceEquals (obj, null))
				doomed.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		static void DestroyDue ()
		{
			List<KeyValuePair<Object, float>> due = doomed.Where (d => d.Value <= Time.time + 1e-4f).ToList ();
			doomed = doomed.Except (due).ToList ();
			foreach (KeyValuePair<Object, float> d in due)
				DestroyNow (d.Key);
		}

		/// <summary>
		/// Destroying sends no OnDisable or OnDestroy, and a Transform is silently left alone,
		/// unlike Unity, which sends those messages and refuses to destroy a Transform with an
		/// error.
		/// </summary>
		internal static void DestroyNow (Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (GameObject g in go.Tree ().ToList ()) {
					g.destroyed = true;
					foreach (Component c in g.components)
						c.destroyed = true;
					objects.Remove (g);
				}
				Transform p = go.transform.parent;
				if (p != null)
					p.children.Remove (go.transform);
			} else if (obj is Component && !(obj is Transform)) {
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove ((Component)obj);
			} else if (!(obj is Transform))
				obj.destroyed = true;
		}

		internal static void LoadLevel (int index) { pendingLevel = index; }

		static void Load ()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			Action build;
			if (!builders.TryGetValue (index, out build)) {
				Debug.Log ("Level " + index + " is not in this build");
				return;
			}
			foreach (GameObject g in objects.Where (g => g.transform.parent == null && !g.keep && !g.prefab).ToList ())
				DestroyNow (g);
			doomed.RemoveAll (d => d.Key.destroyed);
			Application.loadedLevel = index;
			loads++;
			build ();
		}

		// Instantiate: copies the object's whole tree; references inside it point at the copy's parts.
		internal static Object Copy (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree (src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList ())
				if (pair.Key is Component)
					CopyFields ((Component)pair.Key, (Component)pair.Value, map);
			if (position.HasValue) {
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			foreach (Component c in map.Values.OfType<Component> ())
				c.Copied ();
			if (root.activeInHierarchy)
				AwakeTree (root);
			return (Object)map [original];
		}

		static GameObject CopyTree (GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject (src.name, false);
			map [src] = go;
			go.tag = src.tag;
			foreach (Component c in src.components) {
				Component copy = (Component)Activator.CreateInstance (c.GetType ());
				copy.owner = go;
				go.components.Add (copy);
				map [c] = copy;
			}
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			go.SetActiveQuiet (src.activeSelf);
			if (parent != null)
				t.Attach (parent);
			foreach (Transform child in src.transform.children)
				CopyTree (child.gameObject, t, map);
			return go;
		}

		/// <summary>
		/// Private fields without SerializeField are copied too, unlike Unity's Instantiate, which
		/// copies only serialized fields.
		/// </summary>
		static void CopyFields (Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType (); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!(src is Transform) && f.DeclaringType != typeof(MonoBehaviour))
						f.SetValue (dst, Remap (f.GetValue (src), map));
		}

		static object Remap (object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value == null)
				return null;
			if (map.TryGetValue (value, out mapped))
				return mapped;
			if (value is Array) {
				Array a = (Array)((Array)value).Clone ();
				for (int i = 0; i < a.Length; i++)
					a.SetValue (Remap (a.GetValue (i), map), i);
				return a;
			}
			Type t = value.GetType ();
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance (t);
				foreach (object o in (IList)value)
					list.Add (Remap (o, map));
				return list;
			}
			return value;
		}
	}
}
