// Stand-in for the engine's built-in components (bodies, colliders, wheels, renderers, meshes,
// animation, audio, particles, GUI textures, cameras, navigation): they hold their state and do the
// little work the game's scripts rely on; no physics simulation and no rendering. Not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float drag, angularDrag, mass = 1, sleepVelocity, sleepAngularVelocity;
		public bool isKinematic, useGravity = true;

		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }
		public void AddForce (Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode) {
			// Velocity changes at once in this stub, while Unity applies added force during its
			// next physics step.
			case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
			case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}
		public void AddExplosionForce (float force, Vector3 position, float radius) { AddExplosionForce (force, position, radius, 0, ForceMode.Force); }
		public void AddExplosionForce (float force, Vector3 position, float radius, float upwardsModifier) { AddExplosionForce (force, position, radius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce (float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
		{
			Vector3 away = transform.position - (position - Vector3.up * upwardsModifier);
			if (radius > 0 && Vector3.Distance (transform.position, position) > radius)
				return;
			// The full force is applied anywhere within the radius with no falloff by distance,
			// unlike Unity, whose explosion force weakens toward the edge of the radius.
			AddForce ((away.sqrMagnitude > 0 ? away.normalized : Vector3.up) * force, mode);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center, size = Vector3.one;
		// the world box around the collider's local box
		public Bounds bounds {
			get {
				Bounds b = new Bounds (transform.TransformPoint (center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate (transform.TransformPoint (center + Vector3.Scale (size / 2, new Vector3 ((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
				return b;
			}
		}
	}
	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }

	public class Collision
	{
		public Collider collider { get; private set; }
		public Collision (Collider other) { collider = other; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class ControllerColliderHit
	{
		public Vector3 moveDirection;
	}

	public struct WheelHit { }

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle;
		public bool isGrounded;
	}

	public class CharacterController : Collider
	{
		public CollisionFlags Move (Vector3 motion)
		{
			transform.position += motion;
			// The controller moves the full distance through anything and always reports no
			// collision, unlike Unity's, which stops at colliders and returns the sides it hit.
			return CollisionFlags.None;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3? target;
		public Vector3 velocity { get; private set; }
		public Vector3 destination {
			get { return target ?? transform.position; }
			set { target = value; }
		}
		// paths are found at once
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return target.HasValue ? Vector3.Distance (transform.position, target.Value) : 0; } }
		// moves straight toward its destination at its speed
		internal override void Step (float dt)
		{
			Vector3 from = transform.position;
			if (target.HasValue && dt > 0)
				transform.position = Vector3.MoveTowards (from, target.Value, speed * dt);
			velocity = dt > 0 ? (transform.position - from) / dt : Vector3.zero;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2 (1, 1), mainTextureOffset;
		public Shader shader;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material ()); } set { mat = value; } }
		/// <summary>
		/// sharedMaterial is the same object as material here, whereas in Unity reading material
		/// gives the renderer its own copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { mat = value; } }
		public virtual Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones;
		public Mesh sharedMesh;
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		Vector3[] points = new Vector3[2];
		public void SetPosition (int index, Vector3 position) { points [index] = position; }
		public override Bounds bounds {
			get {
				Func<Vector3, Vector3> world = p => useWorldSpace ? p : transform.TransformPoint (p);
				Bounds b = new Bounds (world (points [0]), Vector3.zero);
				foreach (Vector3 p in points)
					b.Encapsulate (world (p));
				return b;
			}
		}
		internal override void Copied () { points = (Vector3[])points.Clone (); }
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public Bounds bounds;
		public Vector3[] vertices { get { return (Vector3[])verts.Clone (); } set { verts = (Vector3[])value.Clone (); RecalculateBounds (); } }
		public int vertexCount { get { return verts.Length; } }
		public void RecalculateBounds ()
		{
			bounds = new Bounds (verts.Length > 0 ? verts [0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in verts)
				bounds.Encapsulate (v);
		}
		/// <summary>
		/// Every normal is set to straight up rather than computed from the triangles as Unity
		/// does.
		/// </summary>
		public void RecalculateNormals () { normals = verts.Select (v => Vector3.up).ToArray (); }
		public void Optimize () { }
		public void Clear ()
		{
			verts = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class AnimationState
	{
		public string name;
		public float time, length, speed = 1;
		internal bool playing;
		internal List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>> ();
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState> ();

		public AnimationState this [string name] { get { return states.FirstOrDefault (s => s.name == name); } }
		public bool isPlaying { get { return states.Any (s => s.playing); } }
		public bool IsPlaying (string name) { return states.Any (s => s.name == name && s.playing); }
		public IEnumerator GetEnumerator () { return states.ToList ().GetEnumerator (); }

		public bool Play () { return Play (states.Count > 0 ? states [0].name : null); }
		public bool Play (string name)
		{
			AnimationState state = this [name];
			if (state == null) {
				Debug.LogWarning ("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			// playing a clip stops the others; one that plays already goes on without rewinding
			foreach (AnimationState s in states)
				if (s != state)
					Stop (s);
			state.playing = true;
			return true;
		}
		public void Stop ()
		{
			foreach (AnimationState s in states)
				Stop (s);
		}
		static void Stop (AnimationState s)
		{
			s.playing = false;
			s.time = 0;
		}

		internal override void Step (float dt)
		{
			foreach (AnimationState s in states.Where (s => s.playing).ToList ()) {
				float before = s.time;
				s.time += dt * s.speed;
				foreach (KeyValuePair<float, string> e in s.events)
					if (e.Key > before && e.Key <= s.time)
						gameObject.SendMessage (e.Value);
				if (s.time >= s.length)
					Stop (s);
			}
		}

		internal override void Copied ()
		{
			states = states.Select (s => new AnimationState { name = s.name, length = s.length, speed = s.speed, time = s.time, playing = s.playing, events = s.events.ToList () }).ToList ();
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1, pitch = 1;
		bool playing;
		float played, shotLeft;
		public bool isPlaying { get { return playing || shotLeft > 0; } }
		public void Play ()
		{
			playing = true;
			played = 0;
		}
		/// <summary>
		/// The delay is ignored and playback starts at once, unlike Unity, which waits that many
		/// samples.
		/// </summary>
		public void Play (ulong delay) { Play (); }
		public void Stop () { playing = false; }
		public void PlayOneShot (AudioClip clip) { shotLeft = Math.Max (shotLeft, clip == null ? 0 : clip.length); }
		internal override void Step (float dt)
		{
			played += dt;
			shotLeft -= dt;
			if (playing && !loop && clip != null && clip.length > 0 && played >= clip.length)
				playing = false;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int emitted;
		public void Emit () { emitted++; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		// placed as the engine places GUI elements: its position in viewport units, its scale a share of the screen
		public Rect GetScreenRect ()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width + pixelInset.width, h = s.y * Screen.height + pixelInset.height;
			return new Rect (p.x * Screen.width - s.x * Screen.width / 2 + pixelInset.x, p.y * Screen.height - s.y * Screen.height / 2 + pixelInset.y, w, h);
		}
		public bool HitTest (Vector3 screenPosition) { return GetScreenRect ().Contains (screenPosition); }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
		public Matrix4x4 worldToCameraMatrix {
			get {
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1;
				return flip * transform.worldToLocalMatrix;
			}
		}
	}
}
