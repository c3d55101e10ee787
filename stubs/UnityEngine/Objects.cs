// Stand-in for the engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): a plain scene of objects that the frame loop in Scene.cs drives. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		string objName = string.Empty;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static implicit operator bool (Object o) { return !IsNull (o); }
		public static bool operator == (Object a, Object b)
		{
			if (IsNull (a) || IsNull (b))
				return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return this == o as Object; }
		public override int GetHashCode () { return base.GetHashCode (); }
		/// <summary>
		/// This gives the bare name, whereas Unity's ToString also adds the type in parentheses
		/// after the name.
		/// </summary>
		public override string ToString () { return name; }

		public static void Destroy (Object obj) { Destroy (obj, 0); }
		public static void Destroy (Object obj, float t) { Scene.ScheduleDestroy (obj, t); }
		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate (Object original) { return Scene.Copy (original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Scene.Copy (original, position, rotation); }

		public static Object[] FindObjectsOfType (Type type)
		{
			IEnumerable<object> found = type == typeof(GameObject)
				? Scene.Live ().Cast<object> ()
				: Scene.Live ().SelectMany (g => g.components).Where (c => type.IsInstanceOfType (c)).Cast<object> ();
			object[] list = found.ToArray ();
			Array result = Array.CreateInstance (type, list.Length);
			Array.Copy (list, result, list.Length);
			return (Object[])result;
		}
		public static Object[] FindSceneObjectsOfType (Type type) { return FindObjectsOfType (type); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool prefab, keep;
		bool selfActive = true;
		string objTag = "Untagged";

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name) : this (name, true) { }
		internal GameObject (string name, bool addTransform)
		{
			this.name = name;
			if (addTransform)
				AddComponent (typeof(Transform));
			Scene.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag, whereas Unity throws when a tag that is not defined in
		/// its tag list is assigned.
		/// </summary>
		public string tag { get { return objTag; } set { objTag = value; } }
		public bool CompareTag (string t) { return objTag == t; }

		internal bool InScene { get { return !destroyed && !transform.root.gameObject.prefab; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive (value); } }
		internal void SetActiveQuiet (bool value) { selfActive = value; }
		public void SetActive (bool value)
		{
			// Deactivating only clears the flag, so no OnDisable reaches the object's scripts,
			// unlike Unity, which calls OnDisable on each enabled script when an object goes
			// inactive.
			selfActive = value;
			if (activeInHierarchy)
				Scene.AwakeTree (this);
		}

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.owner = this;
			Scene.InitSerialized (c);
			components.Add (c);
			if (activeInHierarchy && InScene)
				Scene.AwakeComponent (c);
			return c;
		}
		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		public Component GetComponent (Type type) { return components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c)); }
		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof(T)); }
		public Component GetComponent (string type) { return components.FirstOrDefault (c => !c.destroyed && c.GetType ().Name == type); }
		public Component GetComponentInChildren (Type type)
		{
			return Tree ().Where (g => g.activeInHierarchy).Select (g => g.GetComponent (type)).FirstOrDefault (c => c != null);
		}
		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return Tree ().Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<T> ().ToArray ();
		}
		internal IEnumerable<GameObject> Tree ()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray ())
				foreach (GameObject g in child.gameObject.Tree ())
					yield return g;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public NetworkView networkView { get { return GetComponent<NetworkView> (); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }
		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver (methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards (string methodName, object value) { SendMessageUpwards (methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards (string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			for (Transform t = transform; t != null; t = t.parent)
				found |= t.gameObject.Deliver (methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		internal bool Deliver (string methodName, object value)
		{
			if (!activeInHierarchy)
				return false;
			bool found = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToArray ()) {
				MethodInfo m = Scene.FindMethod (b.GetType (), methodName, value == null ? 0 : 1);
				if (m == null)
					continue;
				found = true;
				ParameterInfo[] ps = m.GetParameters ();
				object[] args = ps.Length == 0 ? new object[0] : new object[] { Scene.Convert (value, ps [0].ParameterType) };
				object result = m.Invoke (b, args);
				if (result is IEnumerator)
					b.StartCoroutine ((IEnumerator)result);
			}
			return found;
		}

		/// <summary>
		/// The whole name is matched as a plain string, so a slash-separated path finds nothing
		/// unless an object is named that way, unlike Unity, which follows such paths through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find (string name) { return Scene.Live ().FirstOrDefault (g => g.name == name); }
		/// <summary>
		/// The tag is not checked against a tag list, so an unknown tag gives null here or an empty
		/// array below, whereas Unity throws a UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) { return Scene.Live ().FirstOrDefault (g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Scene.Live ().Where (g => g.tag == tag).ToArray (); }
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag (string t) { return owner.CompareTag (t); }
		[Obsolete]
		public bool active { get { return owner.active; } set { owner.active = value; } }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public AudioSource audio { get { return owner.audio; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public NetworkView networkView { get { return owner.networkView; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public Camera camera { get { return owner.camera; } }

		public Component GetComponent (Type type) { return owner.GetComponent (type); }
		public T GetComponent<T> () where T : Component { return owner.GetComponent<T> (); }
		public Component GetComponent (string type) { return owner.GetComponent (type); }
		public Component GetComponentInChildren (Type type) { return owner.GetComponentInChildren (type); }
		public T[] GetComponentsInChildren<T> () where T : Component { return owner.GetComponentsInChildren<T> (); }
		public void SendMessage (string methodName) { owner.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }
		public void SendMessageUpwards (string methodName, object value) { owner.SendMessageUpwards (methodName, value); }

		// engine-side work a component does each frame (animation, audio, navigation)
		internal virtual void Step (float dt) { }
		// called on a fresh copy made by Instantiate, to give it its own runtime state
		internal virtual void Copied () { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so turning it on or off calls no OnEnable or OnDisable, unlike
		/// Unity's enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Scene.StartCoroutine (this, routine); }
	}

	public class ExecuteInEditMode : Attribute { }

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentT;
		public Vector3 localPosition;
		Quaternion localRot = Quaternion.identity;
		// as the engine does, a rotation is kept at unit length whatever is assigned to it
		public Quaternion localRotation { get { return localRot; } set { localRot = value.Normalized (); } }
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentT != null)
					parentT.children.Remove (this);
				parentT = value;
				if (value != null)
					value.children.Add (this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3 (s.x / ps.x, s.y / ps.y, s.z / ps.z);
				if (gameObject.activeInHierarchy)
					Scene.AwakeTree (gameObject);
			}
		}
		internal void Attach (Transform p)
		{
			parentT = p;
			p.children.Add (this);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException, whereas Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild (int index) { return children [index]; }
		/// <summary>
		/// Only direct children are searched, by exact name, whereas Unity's Find also follows
		/// slash-separated paths down to deeper descendants.
		/// </summary>
		public Transform Find (string n) { return children.FirstOrDefault (c => c.name == n); }
		public Transform FindChild (string n) { return Find (n); }

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint (localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse (parentT.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale (parentT.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation (value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale (localScale, p);
			return parentT == null ? q : parentT.TransformPoint (q);
		}
		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 q = Quaternion.Inverse (localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint (p)) - localPosition);
			return new Vector3 (q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}
		public Vector3 TransformDirection (Vector3 d) { return rotation * d; }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS (localPosition, localRotation, localScale);
				return parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public void LookAt (Transform target) { LookAt (target.position); }
		public void LookAt (Vector3 point) { rotation = Quaternion.LookRotation (point - position, Vector3.up); }
		public void Rotate (float x, float y, float z) { Rotate (new Vector3 (x, y, z), Space.Self); }
		public void Rotate (Vector3 euler) { Rotate (euler, Space.Self); }
		public void Rotate (Vector3 euler, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.Euler (euler);
			else
				rotation = Quaternion.Euler (euler) * rotation;
		}
		// the old form: turns about an axis through the object's own position, by radians
		public void RotateAround (Vector3 axis, float angle) { rotation = Quaternion.AngleAxis (angle * Mathf.Rad2Deg, axis) * rotation; }
	}
}
