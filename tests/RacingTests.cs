/*
 * Scene-level tests for the racing game: each builds a small scene from named objects and
 * components, steps the host frame by frame or by seconds with simulated input, and checks the
 * resulting speeds, laps, rankings, health, spawns, camera transforms and combined meshes. Race
 * and Tagged supply a finish line and tagged trigger colliders, and Course supplies a waypoint
 * parent that the bike AI reads. Host.Reset inside a test starts a fresh scene, so the objects
 * built before it are not reused.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RacingTests : SceneTest
{
	/// <summary>
	/// Sets the lap count on a scene controller and returns the finish line, which carries the
	/// "Finish" tag and a box collider so that riders can send it trigger events.
	/// </summary>
	static FinishLine Race (int laps)
	{
		Add<SceneController> (Make ("SceneController")).totalLaps = laps;
		GameObject finish = Make ("FinishLine");
		finish.tag = "Finish";
		Add<BoxCollider> (finish);
		return Add<FinishLine> (finish);
	}

	/// <summary>
	/// The object name and the tag are the same string, so these colliders show up by that name in
	/// any rank list or log output.
	/// </summary>
	static Collider Tagged (string tag)
	{
		GameObject go = Make (tag);
		go.tag = tag;
		return Add<BoxCollider> (go);
	}

	[Fact]
	public void R1_LapsAndRankList ()
	{
		FinishLine line = Race (2);
		GameObject bike = Make ("Rider");
		bike.tag = "Player";
		Add<AudioSource> (bike);
		PlayerMove move = Add<PlayerMove> (bike);
		move.controller = Add<CharacterController> (bike);
		// Holding W for 10 frames gives 0.2, which is 0.02 per frame of acceleration, and the
		// engine audio plays only while the throttle is held.
		Host.Hold (KeyCode.W);
		Host.Frames (10);
		Assert.Equal (0.2f, move.curSpeed, 3);
		Assert.True (bike.audio.isPlaying);
		Host.Hold (KeyCode.W, false);
		Host.Frames (5);
		// Coasting for 5 frames takes 0.2 down to 0.15, so speed decays at 0.01 per frame once the
		// key is released.
		Assert.Equal (0.15f, move.curSpeed, 3);
		Assert.False (bike.audio.isPlaying);
		Host.Hold (KeyCode.DownArrow);
		Host.Frames (10);
		// Reverse pulls 0.5 over 10 frames, from 0.15 to -0.35, which is 0.05 per frame. Releasing
		// it snaps the speed straight to zero in one frame instead of coasting back.
		Assert.Equal (-0.35f, move.curSpeed, 3);
		Host.Hold (KeyCode.DownArrow, false);
		Host.Frame ();
		Assert.Equal (0, move.curSpeed);
		// With the speed forced to 5, holding UpArrow keeps it at 5 rather than adding to it, so 5
		// acts as the top speed. The bike moves 9 units along z in 50 frames.
		move.curSpeed = 5;
		Host.Hold (KeyCode.UpArrow);
		float z = bike.transform.position.z;
		Host.Frames (50);
		Assert.Equal (5, move.curSpeed);
		Assert.Equal (9, bike.transform.position.z - z, 2);
		Host.Axis ("Horizontal", 1);
		Host.Frames (10);
		// Steering right yaws the bike into 5–20 degrees and rolls it, with z between 300 and 359,
		// which is a lean of up to 60 degrees the other way.
		Assert.InRange (bike.transform.eulerAngles.y, 5, 20);
		Assert.InRange (bike.transform.eulerAngles.z, 300, 359);
		Host.Hold (KeyCode.UpArrow, false);
		Host.Axis ("Horizontal", 0);
		Host.Hold (KeyCode.DownArrow);
		Host.Frame ();
		// A single braking frame from top speed removes 0.05, the same rate as reverse from low
		// speed.
		Assert.Equal (4.95f, move.curSpeed, 3);
		Host.Hold (KeyCode.DownArrow, false);
		Host.Platform = RuntimePlatform.Android;
		// On Android a touch plays the engine clip. A 0.5-second clip must stop at least once
		// within 40 frames, which shows it is not looped while touched.
		bike.audio.clip = new AudioClip { length = 0.5f };
		Host.Touches (new Touch ());
		Assert.Contains (false, Enumerable.Range (0, 40).Select (i => {
			Host.Frame ();
			return bike.audio.isPlaying;
		}).ToList ());
		Host.Touches ();
		Host.Frames (2);
		Host.Platform = RuntimePlatform.WindowsPlayer;

		// Finish, checkpoint, finish gives lap 2. The checkpoint must come between crossings for a
		// crossing to count, and no rank list is drawn while the race is still running.
		bike.SendMessage ("OnTriggerEnter", line.collider);
		bike.SendMessage ("OnTriggerEnter", Tagged ("checkDir"));
		bike.SendMessage ("OnTriggerEnter", line.collider);
		Assert.Equal (2, move.curLap);
		Host.Frame ();
		Assert.Null (Host.Find ("Rank List "));
		// The second full lap of a two-lap race ends it. The rider is recorded once in
		// finishPosition and loses control.
		bike.SendMessage ("OnTriggerEnter", Tagged ("checkDir"));
		bike.SendMessage ("OnTriggerEnter", line.collider);
		Assert.True (move.raceEnded && move.disableControll);
		Assert.Equal (new[] { bike }, line.finishPosition);
		Host.Hold (KeyCode.W);
		Host.Frames (2);
		// After the race the drawn GUI is exactly the title and one entry per finisher, formatted
		// as position, colon and name. Holding W no longer keeps the speed up.
		Assert.Equal (new[] { "Rank List ", "1: Rider" }, Host.Drawn.Select (d => d.text));
		Assert.True (move.curSpeed < 5);
		// Crossing again after finishing only logs the lap number and does not add a duplicate
		// finisher.
		bike.SendMessage ("OnTriggerEnter", line.collider);
		Assert.Contains ("Race not completed, Lap No: 2", Host.Log);
		Assert.Single (line.finishPosition);
	}

	/// <summary>
	/// Builds a "Waypoints" parent with one child per z value. Each child has a mesh spanning x
	/// from -2 to 2, which the AI uses as the lateral range for picking destinations.
	/// </summary>
	static GameObject Course (params float[] zs)
	{
		GameObject parent = Make ("Waypoints");
		parent.tag = "Waypoints";
		foreach (float z in zs) {
			GameObject w = Make ("Waypoint", parent);
			w.transform.position = new Vector3 (0, 0, z);
			Mesh mesh = new Mesh ();
			mesh.vertices = new[] { new Vector3 (-2, 0, 0), new Vector3 (2, 0, 0) };
			Add<MeshFilter> (w).mesh = mesh;
		}
		return parent;
	}

	[Fact]
	public void R2_RacingAiFollowsTheWaypointsLaps ()
	{
		FinishLine line = Race (2);
		Course (-10, -20);
		GameObject rider = Make ("Racer");
		Host.Clip (Add<Animation> (rider), "ride", 100);
		Add<NavMeshAgent> (rider).speed = 20;
		EnemyBikeAI ai = Add<EnemyBikeAI> (rider);
		// The AI gathers both waypoints when it is added, before any frame runs. minRange and
		// maxRange come out as the mesh's x extents, -2 and 2.
		Assert.Equal (2, ai.waypoints.Count);
		Host.Frame ();
		NavMeshAgent agent = rider.GetComponent<NavMeshAgent> ();
		Assert.Equal (-10, agent.destination.z);
		Assert.InRange (agent.destination.x, -2, 2);
		Assert.Equal (-2, ai.minRange);
		Assert.Equal (2, ai.maxRange);
		rider.animation.Play ();
		Host.Frames (10);
		Assert.True (rider.animation.isPlaying);
		// The ride animation follows the agent: it stops within two frames of the speed dropping
		// to 0 and resumes when the speed returns.
		agent.speed = 0;
		Host.Frames (2);
		Assert.False (rider.animation.isPlaying);
		agent.speed = 20;
		Host.Frames (2);
		Assert.True (rider.animation.isPlaying);
		// At speed 20 the first waypoint, 10 units away, is reached within 0.4 s and the target
		// moves on to z -20. Passing the last waypoint raises the lap count.
		Host.Seconds (0.4f);
		Assert.Equal (-20, agent.destination.z);
		Host.Seconds (0.6f);
		Assert.Equal (2, ai.curLap);
		// Once the lap target is met the destination stays at the last waypoint, and the racer is
		// added to finishPosition within a few frames with its animation stopped.
		Host.Seconds (1);
		Assert.Equal (-20, agent.destination.z);
		Assert.True (ai.raceEnded);
		Host.Frames (5);
		Assert.Equal (new[] { rider }, line.finishPosition);
		Assert.False (rider.animation.isPlaying);
	}

	[Fact]
	public void R3_ShootingAiBulletsHealthAndSpawn ()
	{
		GameObject bullet = Host.Prefab ("EnemyBikeBullet");
		Add<Rigidbody> (bullet);
		Add<EnemyBikeBullet> (bullet);
		GameObject rider = Make ("Rider");
		EnemyBikeFire gun = Add<EnemyBikeFire> (rider);
		gun.bullet = bullet.rigidbody;
		Collider enemy = Tagged ("Enemy");
		enemy.transform.position = new Vector3 (0, 0, 10);
		Add<ParticleEmitter> (Make ("Sparks", enemy.gameObject));
		EnemyHealth health = Add<EnemyHealth> (enemy.gameObject);
		Host.Frame ();
		// One frame fires exactly one shot straight along +z at 100 units per second.
		EnemyBikeBullet[] shots = Object.FindObjectsOfType (typeof(EnemyBikeBullet)).Cast<EnemyBikeBullet> ().ToArray ();
		Assert.Single (shots);
		Assert.Equal (new Vector3 (0, 0, 100), shots [0].rigidbody.velocity);
		// Still one bullet after 40 more frames and two on the next, so the gun refires every 41
		// frames. The gun is then disabled to freeze the count.
		Host.Frames (40);
		Assert.Single (Object.FindObjectsOfType (typeof(EnemyBikeBullet)));
		Host.Frame ();
		Assert.Equal (2, Object.FindObjectsOfType (typeof(EnemyBikeBullet)).Length);
		gun.enabled = false;

		// A direct hit on an Enemy leaves 75 health. Hits on EnemyBike, Bullet or Player objects
		// leave the bullet alive.
		shots [0].SendMessage ("OnCollisionEnter", new Collision (enemy));
		Assert.Equal (75, health.health);
		foreach (string tag in new[] { "EnemyBike", "Bullet", "Player" })
			shots [0].SendMessage ("OnCollisionEnter", new Collision (Tagged (tag)));
		Host.Frame ();
		Assert.True (shots [0]);
		// Entering an enemy's trigger destroys the bullet and takes health from 75 to 40. A
		// collision with a Wall destroys the other bullet without any damage.
		shots [0].SendMessage ("OnTriggerEnter", enemy);
		Host.Frame ();
		Assert.False (shots [0]);
		Assert.Equal (40, health.health);
		EnemyBikeBullet wall = Object.FindObjectsOfType (typeof(EnemyBikeBullet)).Cast<EnemyBikeBullet> ().Single ();
		wall.SendMessage ("OnCollisionEnter", new Collision (Tagged ("Wall")));
		Host.Frame ();
		Assert.False (wall);
		// Lethal damage emits one particle from the child emitter. The enemy object lasts 60 more
		// frames and is gone on the 61st.
		health.Damage (40);
		Assert.Equal (1, enemy.GetComponentInChildren (typeof(ParticleEmitter)).particleEmitter.emitted);
		Host.Frames (60);
		Assert.True (health);
		Host.Frame ();
		Assert.False (health);

		Object.Destroy (gun);
		// A bullet with no gun left in the scene destroys itself by frame 101.
		GameObject old = (GameObject)Object.Instantiate (bullet);
		Host.Frames (101);
		Assert.False (old);

		GameObject zone = Make ("Zone");
		zone.transform.position = new Vector3 (100, 0, 0);
		Add<BoxCollider> (zone).size = new Vector3 (10, 2, 10);
		EnemySpawn spawner = Add<EnemySpawn> (zone);
		spawner.enemy = Host.Prefab ("Grunt");
		spawner.enemy.tag = "Enemy";
		spawner.maxEnemy = 2;
		// The spawner creates nothing for 300 frames and one enemy on the 301st, placed inside the
		// zone collider's bounds. After three more periods the count stops at maxEnemy, 2.
		Host.Frames (300);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Enemy"));
		Host.Frame ();
		GameObject grunt = GameObject.FindGameObjectWithTag ("Enemy");
		Assert.True (zone.collider.bounds.Contains (grunt.transform.position));
		Host.Frames (301 * 3);
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("Enemy").Length);
	}

	[Fact]
	public void R4_TurretAiBulletsAndPlayerHealth ()
	{
		GameObject player = Make ("Player");
		player.tag = "Player";
		Add<ParticleEmitter> (Make ("Sparks", player));
		PlayerHealth health = Add<PlayerHealth> (player);
		GameObject bullet = Host.Prefab ("TurretBullet");
		Add<Rigidbody> (bullet);
		Add<EnemyBullet> (bullet);
		EnemyAttack turret = Add<EnemyAttack> (Make ("Turret"));
		turret.bullet = bullet.rigidbody;
		Host.Frame ();
		// The turret fires one bullet on the first frame at 200 units per second along +z. It
		// outlives 100 frames, is destroyed on the next, and exactly one new bullet replaces it.
		EnemyBullet first = (EnemyBullet)Object.FindObjectsOfType (typeof(EnemyBullet)).Single ();
		Assert.Equal (new Vector3 (0, 0, 200), first.rigidbody.velocity);
		Host.Frames (100);
		Assert.Same (first, Object.FindObjectsOfType (typeof(EnemyBullet)).Single ());
		Host.Frame ();
		Assert.False (first);
		EnemyBullet second = (EnemyBullet)Object.FindObjectsOfType (typeof(EnemyBullet)).Single ();
		turret.enabled = false;

		// Hitting another bullet leaves the shot alive. Colliding with the player destroys it and
		// leaves 75 health.
		second.SendMessage ("OnCollisionEnter", new Collision (Tagged ("Bullet")));
		Host.Frame ();
		Assert.True (second);
		second.SendMessage ("OnCollisionEnter", new Collision (Add<BoxCollider> (player)));
		Host.Frame ();
		Assert.False (second);
		Assert.Equal (75, health.health);
		// A trigger hit on the player and a collision with terrain both destroy the shot, and
		// together they take health from 75 to 50.
		foreach (string way in new[] { "OnTriggerEnter", "OnCollisionEnter" }) {
			GameObject shot = (GameObject)Object.Instantiate (bullet);
			if (way == "OnTriggerEnter")
				shot.SendMessage (way, player.collider);
			else
				shot.SendMessage (way, new Collision (Tagged ("Terrain")));
			Host.Frame ();
			Assert.False (shot);
		}
		Assert.Equal (50, health.health);
		// Damage of 50 at 50 health sets dead, emits one particle, and removes the player within
		// 61 frames.
		health.Damage (50);
		Assert.True (health.dead);
		Assert.Equal (1, player.GetComponentInChildren (typeof(ParticleEmitter)).particleEmitter.emitted);
		Host.Frames (61);
		Assert.False (player);
	}

	[Fact]
	public void R5_EarlyBike ()
	{
		// Full reverse gives -100 motor torque and 60 brake torque. Half right steering gives 5
		// degrees, so this bike steers 10 degrees per unit of axis and shows its health as "100".
		BikeControlSingle bike = EarlyBike ();
		Host.Axis ("Vertical", -1);
		Host.Axis ("Horizontal", 0.5f);
		Host.Frames (2);
		Assert.Equal (-100, bike.rearWheel1.motorTorque);
		Assert.Equal (5, bike.frontWheel1.steerAngle);
		Assert.Equal (60, bike.rearWheel1.brakeTorque, 3);
		Assert.NotNull (Host.Find ("100"));
		// On Android a 0.5 tilt on x steers 15 degrees and drives the front wheel at full torque.
		Host.Platform = RuntimePlatform.Android;
		Host.Acceleration (new Vector3 (0.5f, 0, 0));
		Host.Frames (2);
		Assert.Equal (100, bike.frontWheel1.motorTorque);
		Assert.Equal (15, bike.frontWheel1.steerAngle, 3);

		// 40 damage puts the health bar at 0.3, and 107 damage in total kills the bike. The
		// destruction particle is active by 1.9 s, and between 1.9 and 2.1 s the net admin is
		// logged, multiWinner is set and the bike is destroyed.
		bike.ApplyDamage (40);
		Assert.Equal (0.3f, bike.healthBar.transform.localScale.y, 4);
		bike.ApplyDamage (57);
		bike.ApplyDamage (10);
		Assert.True (bike.dead);
		Host.Seconds (1.9f);
		Assert.True (bike.destructionParticle.activeSelf);
		Assert.DoesNotContain ("netAdmin", Host.Log);
		Host.Seconds (0.2f);
		Assert.Contains ("netAdmin", Host.Log);
		Assert.True (GameObject.Find ("NetworkAdmin").GetComponent<NetworkAdmin> ().multiWinner);
		Assert.False (bike);

		Host.Reset ();
		bike = EarlyBike ();
		// Raising the first level flag opens a paused, typed dialogue. The first line is partly
		// shown after 4 s and the second after 8 more. About 4 s later the dialogue closes and
		// unpauses without starting the drop ship timer.
		bike.UIBoolsLevel1 [0] = true;
		Host.Seconds (4);
		Assert.True (bike.pause);
		Assert.StartsWith (bike.curDialogue, bike.L1dialaogues [0]);
		Assert.True (bike.curDialogue.Length > 20);
		Host.Seconds (8);
		Assert.StartsWith (bike.curDialogue, bike.L1dialaogues [1]);
		Assert.True (bike.curDialogue.Length < bike.L1dialaogues [1].Length);
		Host.Seconds (4.2f);
		Assert.False (bike.UIBoolsLevel1 [0] || bike.pause || bike.dropShip.timerStart);

		// Hitting a FinishLine trigger ends the game, and a second later the fade texture is the
		// last item drawn with alpha around 0.3.
		bike.SendMessage ("OnTriggerEnter", Tagged ("FinishLine"));
		Assert.True (bike.gameOver);
		Host.Seconds (1);
		Assert.Equal (bike.fadeOutTexture, Host.Drawn.Last ().image);
		Assert.Equal (0.3f, GUI.color.a, 1);
	}

	[Fact]
	public void R6_PhysicsMove ()
	{
		GameObject go = Make ("Mover");
		physicsMove move = Add<physicsMove> (go);
		move.rigidB = Add<Rigidbody> (go);
		// Without input the rigidbody stays still. Up arrow with full right gives 5 forward and
		// -0.2 vertical on the first frame.
		Host.Frame ();
		Assert.Equal (Vector3.zero, move.rigidB.velocity);
		Host.Hold (KeyCode.UpArrow);
		Host.Axis ("Horizontal", 1);
		Host.Frame ();
		Assert.Equal (new Vector3 (0, -0.2f, 5), move.rigidB.velocity);
		// After 40 turning frames the horizontal speed is still 5 while the heading has swung
		// toward +x.
		Host.Frames (40);
		Vector3 v = move.rigidB.velocity;
		Assert.Equal (5, new Vector2 (v.x, v.z).magnitude, 3);
		Assert.True (v.x > 0);
	}

	[Fact]
	public void R7_CameraAndHelpers ()
	{
		Make ("Target");
		// A level load keeps the object holding Spawn and drops the others.
		Add<Spawn> (Make ("Keeper"));
		Host.Level (1, () => { });
		Host.Load (1);
		Host.Frame ();
		Assert.NotNull (GameObject.Find ("Keeper"));
		Assert.Null (GameObject.Find ("Target"));

		Host.Reset ();
		GameObject target = Make ("Target");
		// This Camera is the game's look-at component, not the engine camera. From the origin, a
		// target at (10,0,0) turns it to face +x.
		Camera look = Add<Camera> (Make ("LookAt"));
		look.target = target.transform;
		FollowTransform follow = Add<FollowTransform> (Make ("Follower"));
		follow.targetTransform = target.transform;
		follow.faceForward = true;
		// FollowTransform copies the target's position, and with faceForward set it also copies
		// its facing, which for a 90-degree yaw is +x.
		target.transform.position = new Vector3 (10, 0, 0);
		target.transform.eulerAngles = new Vector3 (0, 90, 0);
		Host.Frame ();
		Assert.Equal (new Vector3 (1, 0, 0), look.transform.forward);
		Assert.Equal (new Vector3 (10, 0, 0), follow.transform.position);
		Assert.Equal (new Vector3 (1, 0, 0), follow.transform.forward);

		UnityEngine.Camera cam = Add<UnityEngine.Camera> (Make ("Reflection"));
		// Starts from a standard perspective matrix with unit x and y scale, so the oblique change
		// can be checked against known rows.
		Matrix4x4 p = new Matrix4x4 ();
		p [0, 0] = p [1, 1] = 1;
		p [2, 2] = -100.1f / 99.9f;
		p [2, 3] = -20f / 99.9f;
		p [3, 2] = -1;
		cam.projectionMatrix = p;
		ObliqueNear oblique = Add<ObliqueNear> (cam.gameObject);
		oblique.plane = Make ("Water").transform;
		oblique.plane.position = new Vector3 (0, -2, 0);
		Host.Frame ();
		Matrix4x4 m = cam.projectionMatrix;
		// A point on the plane y = -2 must map to clip depth -1, the near plane. The w row and the
		// x scale must stay unchanged.
		Vector4 onPlane = m * new Vector4 (3, -2, -5, 1);
		Assert.Equal (-1, onPlane.z / onPlane.w, 4);
		Assert.Equal (-1, m [3, 2]);
		Assert.Equal (1, m [0, 0]);

		// Two quads of 4 vertices and 2 triangles each, placed 5 units apart under Bob. Setting
		// _add hides the parts; setting combine builds one skinned mesh from them.
		GameObject bob = Make ("Bob");
		Bob combiner = Add<Bob> (bob);
		combiner.goMat = Shown ("Material");
		for (int i = 0; i < 2; i++) {
			GameObject part = Make ("Part" + i, bob);
			part.transform.localPosition = new Vector3 (i * 5, 0, 0);
			Mesh mesh = new Mesh ();
			mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one };
			mesh.uv = new Vector2[4];
			mesh.triangles = new[] { 0, 1, 2, 1, 3, 2 };
			Add<MeshFilter> (part).sharedMesh = mesh;
		}
		Host.Frame ();
		combiner._add = true;
		Host.Frame ();
		Assert.False (bob.transform.GetChild (0).gameObject.activeSelf || bob.transform.GetChild (1).gameObject.activeSelf);
		combiner.combine = true;
		Host.Frame ();
		SkinnedMeshRenderer skin = bob.GetComponent<SkinnedMeshRenderer> ();
		// The combined mesh has 8 vertices, and the second quad's indices are shifted by 4. There
		// is one bone per part, parented to Bob at the part's local offset, and each vertex is
		// weighted fully to its own part's bone.
		Assert.Equal (8, skin.sharedMesh.vertexCount);
		Assert.Equal (new[] { 4, 5, 6, 5, 7, 6 }, skin.sharedMesh.triangles.Skip (6));
		Assert.Equal (2, skin.bones.Length);
		Assert.All (skin.bones, b => Assert.Equal (bob.transform, b.parent));
		Assert.Equal (new Vector3 (5, 0, 0), skin.bones [1].localPosition);
		Assert.Equal (new[] { 0, 0, 0, 0, 1, 1, 1, 1 }, skin.sharedMesh.boneWeights.Select (w => w.boneIndex0));
		Assert.All (skin.sharedMesh.boneWeights, w => Assert.Equal (1, w.weight0));
	}
}
