/*
 * Plays the enemy scripts through whole encounters, running the scene one frame or a span of
 * seconds at a time. Most tests set up the player with Rider, wire an enemy prefab from child
 * objects, and fire a spawner with the player's collider, usually twice to show that it spawns
 * only once. They then check movement, aiming, firing, damage, death effects, points and removal.
 * Instantiate moves references inside a copied tree over to the copy, so fields such as par end up
 * pointing at each spawned enemy's own root.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : SceneTest
{
	static T[] All<T> () where T : Component { return Object.FindObjectsOfType (typeof(T)).Cast<T> ().ToArray (); }

	/// <summary>
	/// One frame is run after placing the bike, so its Start has already happened before the test
	/// sends any trigger.
	/// </summary>
	BikeControl Rider (Vector3 at)
	{
		Admin ("Single");
		BikeControl bike = Bike ();
		bike.singleGameMode = "TimeTrial";
		bike.transform.position = at;
		Host.Frame ();
		return bike;
	}

	static Transform Waypoint (float x, float z)
	{
		GameObject w = Make ("Waypoint");
		w.transform.position = new Vector3 (x, 0, z);
		Add<BoxCollider> (w).size = new Vector3 (0, 1, 1);
		return w.transform;
	}

	/// <summary>
	/// Every child a script reads is made under the prefab, so the clones carry their own wheels,
	/// bar, turret and pieces. The turret's par points at the prefab root, which becomes the
	/// clone's root once it is copied.
	/// </summary>
	static GameObject EnemyPrefab (string name)
	{
		GameObject p = Host.Prefab (name);
		p.tag = "EnemyBike";
		Add<Rigidbody> (p);
		EnemyBikeAIPhyx ai = Add<EnemyBikeAIPhyx> (p);
		ai.frontWheel1 = Add<WheelCollider> (Make ("Front", p));
		ai.rearWheel1 = Add<WheelCollider> (Make ("Rear", p));
		ai.healthBar = Make ("Bar", p);
		ai.destructionParticle = Make ("Burning", p);
		Add<ParticleSystem> (ai.destructionParticle).enableEmission = false;
		ai.turret = Make ("Turret", p);
		ai.enemyTurret = Add<EnemyTurret> (ai.turret);
		ai.enemyTurret.bullet = BulletPrefab ("EnemyBullet").rigidbody;
		ai.enemyTurret.par = p;
		ai.explosionParticles = Pieces (p);
		GameObject shell = Make ("Shell", p);
		Add<BoxCollider> (shell);
		ai.disableColliders = new[] { shell };
		ai.deadTimer = 1;
		ai.wayDist = 55;
		return p;
	}

	[Fact]
	public void E1_EnemyBikesSpawnSteerDieAndShoot ()
	{
		BikeControl player = Rider (new Vector3 (0, 0, 1000));
		EnemySpawnTrigger trigger = Add<EnemySpawnTrigger> (Make ("Trigger"));
		trigger.bike = new[] { EnemyPrefab ("A"), EnemyPrefab ("B") };
		trigger.pos = Enumerable.Range (0, 6).Select (i => Make ("Pos" + i).transform).ToArray ();
		trigger.waypoints = new[] { Waypoint (30, 40), Waypoint (-30, 80) };
		trigger.bikeTorque = 200;
		trigger.bikeMaxSpeed = 30;
		trigger.comY = -1;
		// Two entries give a single batch: six bikes, one per position, drawn from both prefabs.
		trigger.SendMessage ("OnTriggerEnter", player.collider);
		trigger.SendMessage ("OnTriggerEnter", player.collider);
		EnemyBikeAIPhyx[] bikes = All<EnemyBikeAIPhyx> ();
		Assert.Equal (6, bikes.Length);
		Assert.Equal (new[] { "A(Clone)", "B(Clone)" }, bikes.Select (b => b.name).Distinct ().OrderBy (n => n));
		Assert.All (bikes, b => Assert.True (b.waypoints == trigger.waypoints && b.maxSpeed == 30 && b.engineTorque == 200 && b.comY == -1 && !b.loopTrack));
		EnemyBikeAIPhyx ai = bikes [0], looping = bikes [1];
		// Only two bikes are kept; the Destroy calls take effect at the end of the next frame.
		foreach (EnemyBikeAIPhyx other in bikes.Skip (2))
			Object.Destroy (other.gameObject);
		Host.Frame ();
		// The bikes come up stopped, with the rear wheel held by brake torque 1000 until the test
		// clears stop.
		Assert.Equal (1000, ai.rearWheel1.brakeTorque);
		ai.stop = looping.stop = false;
		looping.loopTrack = true;
		looping.transform.position = new Vector3 (0, 0, 60);
		// Two frames after stop is cleared, the brake is released and the rear wheel drives at the
		// full 200. The turret stays off while the player is still at z 1000.
		Host.Frames (2);
		Assert.Equal (0, ai.rearWheel1.brakeTorque);
		Assert.False (ai.turret.activeSelf);
		Assert.Equal (6, ai.frontWheel1.steerAngle, 3);
		Assert.Equal (200, ai.rearWheel1.motorTorque, 3);
		Host.Frame ();
		Assert.Equal (-3.51f, ai.frontWheel1.steerAngle, 2);
		Host.Frames (2);
		Assert.False (looping.stop);

		// While NetworkAdmin.pause is set, the bike neither steers nor raises its turret, even
		// with the player moved in to z 100.
		GameObject.Find ("NetworkAdmin").GetComponent<NetworkAdmin> ().pause = true;
		ai.frontWheel1.steerAngle = 0;
		player.transform.position = new Vector3 (0, 0, 100);
		Host.Frames (2);
		Assert.Equal (0, ai.frontWheel1.steerAngle);
		Assert.False (ai.turret.activeSelf);
		GameObject.Find ("NetworkAdmin").GetComponent<NetworkAdmin> ().pause = false;
		// Placed 10 from the last waypoint at (-30,0,80), the bike stops, brakes, turns to face
		// the player exactly and switches its turret on.
		ai.transform.position = new Vector3 (-30, 0, 70);
		Host.Frames (2);
		Assert.True (ai.stop);
		Assert.Equal (1000, ai.rearWheel1.brakeTorque);
		Assert.Equal (1, Vector3.Dot (ai.transform.forward, (player.transform.position - ai.transform.position).normalized), 3);
		Assert.True (ai.turret.activeSelf);

		Object.Destroy (looping.gameObject);
		Host.Seconds (3.1f);
		// The bike at (-30,0,70) fires at the player at (0,0,100): the offset (30,0,30) normalizes
		// to (1,0,1)/√2, and the bullet moves at speed 2 along it.
		Bullet shot = All<Bullet> ().Single ();
		Assert.Equal (ai.gameObject, shot.parent);
		Vector3 aim = new Vector3 (1, 0, 1).normalized;
		Assert.Equal (aim * 2, shot.rigidbody.velocity);
		// The first OnCollisionStay arrives before the tag is set. After the second, the turret
		// points from the bike at (-30,0,70) to the obstacle at (-30,5,80), along the offset
		// (0,5,10).
		ai.SendMessage ("OnCollisionStay", new Collision (Add<BoxCollider> (Make ("Obstacle"))));
		GameObject.Find ("Obstacle").tag = "Obstacle";
		GameObject.Find ("Obstacle").transform.position = new Vector3 (-30, 5, 80);
		ai.SendMessage ("OnCollisionStay", new Collision (GameObject.Find ("Obstacle").collider));
		Host.Frame ();
		Assert.Equal (new Vector3 (0, 5, 10).normalized, ai.turret.transform.forward);

		ai.TakeDamage (60);
		Assert.Equal (0.2f, ai.healthBar.transform.localScale.y, 4);
		Host.Seconds (0.5f);
		// The remaining 40 damage kills the bike: the turret script is destroyed, the shell object
		// is hidden, the pieces fly and the player's bounty lands between 190 and 200.
		ai.TakeDamage (40);
		Host.Frame ();
		Assert.True (ai.enemyTurret.destroyed);
		Assert.False (ai.disableColliders [0].activeSelf);
		AssertFlying (ai.explosionParticles);
		Assert.InRange (player.bounty, 190, 200);
		Host.Frame ();
		// One frame later a " X 1" object exists and 10 points have been scored.
		Assert.NotNull (Host.Find (" X 1"));
		Assert.Equal ("Points: 10(0)", Points ());
		Assert.True (ai.destructionParticle.particleSystem.enableEmission);
		Host.Seconds (1.1f);
		// 1.1 seconds on, past deadTimer 1, the bike is destroyed, so the reference converts to
		// false.
		Assert.False (ai);
	}

	[Fact]
	public void E2_WaveActivatesTheMissingBikes ()
	{
		// With two EnemyBike objects already present, the wave activates three of its five
		// enemies, sets the player's UI flag and clears the dialogue.
		Admin ("Single");
		BikeControl player = Bike ();
		player.curDialogue = "objective";
		for (int i = 0; i < 2; i++)
			Make ("Enemy" + i).tag = "EnemyBike";
		EnemyWaveGen wave = Add<EnemyWaveGen> (Make ("Wave"));
		wave.enemies = Enumerable.Range (0, 5).Select (i => Make ("Wave" + i)).ToArray ();
		foreach (GameObject e in wave.enemies)
			e.SetActive (false);
		wave.SendMessage ("OnTriggerEnter", player.collider);
		Assert.Equal (new[] { true, true, true, false, false }, wave.enemies.Select (e => e.activeSelf));
		Assert.True (player.UIBoolsLevel1 [1]);
		Assert.Equal ("", player.curDialogue);
		wave.enemies [0].SetActive (false);
		// A second entry activates nothing, not even the enemy the test turned off.
		wave.SendMessage ("OnTriggerEnter", player.collider);
		Assert.False (wave.enemies [0].activeSelf || wave.enemies [3].activeSelf);
	}

	[Fact]
	public void E3_DoorBossAndBossFire ()
	{
		BikeControl player = Rider (new Vector3 (150, 0, 100));
		GameObject enemy = Make ("EnemyBike");
		enemy.tag = "EnemyBike";
		GameObject boss = Make ("Boss");
		boss.transform.position = new Vector3 (0, 0, -50);
		Add<Rigidbody> (boss);
		Host.Clip (Add<Animation> (boss), "drive", 1);
		boss.SetActive (false);
		DoorTrigger door = Add<DoorTrigger> (Make ("Door"));
		Host.Clip (Add<Animation> (door.gameObject), "open", 1);
		door.boss = boss;
		// While an EnemyBike exists, the boss stays inactive. Once that bike is destroyed and a
		// frame has passed, OnTriggerStay plays the door's clip and wakes the boss.
		door.SendMessage ("OnTriggerEnter", player.collider);
		Assert.False (boss.activeSelf);
		Object.Destroy (enemy);
		Host.Frame ();
		door.SendMessage ("OnTriggerStay", player.collider);
		Assert.True (door.animation.isPlaying);
		Assert.True (boss.activeSelf);

		BossMovement move = Add<BossMovement> (boss);
		WheelCollider[] wheels = Enumerable.Range (0, 4).Select (i => Add<WheelCollider> (Make ("Wheel" + i, boss))).ToArray ();
		foreach (WheelCollider w in wheels)
			w.isGrounded = true;
		move.frontWheel1 = wheels [0];
		move.frontWheel2 = wheels [1];
		move.rearWheel1 = wheels [2];
		move.rearWheel2 = wheels [3];
		move.engineTorque = 300;
		Transform waypoint = Waypoint (30, -10);
		waypoint.eulerAngles = new Vector3 (0, 180, 0);
		move.waypoints = new[] { waypoint };
		move.healthBar = Make ("BossBar", boss);
		move.destructionParticle = Make ("BossFire", boss);
		move.explosionParticles = Pieces (boss);
		move.deadTimer = 1;
		BossFire fire = Add<BossFire> (Make ("Cannon", boss));
		fire.par = boss;
		fire.bullet = BulletPrefab ("BossBullet").rigidbody;
		fire.bullet.GetComponent<Bullet> ().lifeTime = 100;
		fire.weapons = new[] { Make ("Barrel0", fire.gameObject).transform, Make ("Barrel1", fire.gameObject).transform };
		fire.fireTime = 0.5f;
		Host.Frame ();
		Assert.Equal (1000, wheels [3].brakeTorque);
		move.stop = false;
		Host.Frames (2);
		Assert.All (wheels, w => Assert.Equal (300, w.motorTorque, 3));
		Assert.All (wheels, w => Assert.Equal (0, w.brakeTorque));
		Assert.Equal (6, wheels [1].steerAngle, 3);
		// The cannon points from the boss at (0,0,-50) towards the player at (150,0,100), along
		// the offset (150,0,150), whose unit x is 0.7071.
		Assert.Equal (0.7071f, fire.transform.forward.x, 3);
		// With the waypoint turned to 90, one frame makes the boss kinematic and turns it 6
		// degrees to one side. Setting the waypoint back to 180 clears isKinematic within half a
		// second.
		waypoint.eulerAngles = new Vector3 (0, 90, 0);
		Host.Frame ();
		Assert.True (boss.rigidbody.isKinematic);
		Assert.Equal (6, System.Math.Min (boss.transform.eulerAngles.y, 360 - boss.transform.eulerAngles.y), 2);
		boss.transform.eulerAngles = Vector3.zero;
		waypoint.eulerAngles = new Vector3 (0, 180, 0);
		Host.Seconds (0.5f);
		Assert.False (boss.rigidbody.isKinematic);
		// Each volley adds two bullets, and lifeTime 100 keeps them all alive, so the count only
		// rises: 2 after 0.5 seconds, still 2 at 3.3 and 4 at 5.6.
		Assert.Equal (2, All<Bullet> ().Length);
		Assert.All (All<Bullet> (), b => Assert.Equal (boss, b.parent));
		Host.Seconds (2.8f);
		Assert.Equal (2, All<Bullet> ().Length);
		Host.Seconds (2.3f);
		Assert.Equal (4, All<Bullet> ().Length);

		NetworkAdmin admin = GameObject.Find ("NetworkAdmin").GetComponent<NetworkAdmin> ();
		// Placed 5 from the waypoint at (30,0,-10), the boss stops and the game ends with
		// singleWin false.
		boss.transform.position = new Vector3 (30, 0, -15);
		Host.Frame ();
		Assert.True (move.stop);
		Assert.True (admin.gameEnd);
		Assert.False (admin.singleWin);

		admin.gameEnd = false;
		// After the kill the win comes late: gameEnd is still false 0.9 seconds on while the fire
		// shows. It is set together with singleWin after 6 more seconds, once the boss is gone,
		// and the boss's bullets remain.
		move.TakeDamage (100);
		Host.Frame ();
		AssertFlying (move.explosionParticles);
		Assert.NotNull (Host.Find (" X 1"));
		Host.Seconds (0.9f);
		Assert.False (admin.gameEnd);
		Assert.True (move.destructionParticle.activeSelf);
		Host.Seconds (6);
		Assert.True (admin.gameEnd && admin.singleWin);
		Assert.False (boss);
		Assert.Equal (4, All<Bullet> ().Length);
	}

	[Fact]
	public void E4_PodsDropFireAndFreeTheirPlace ()
	{
		BikeControl player = Rider (Vector3.zero);
		GameObject pod = Host.Prefab ("Pod");
		GameObject body = Make ("PodBody", pod);
		Add<AudioSource> (body).clip = new AudioClip { length = 5 };
		Host.Clip (Add<Animation> (body), "PODDrop", 1, 1, "Fire");
		Host.Clip (body.animation, "PODFire", 1);
		POD script = Add<POD> (body);
		script.bullet = BulletPrefab ("PodBullet").rigidbody;
		script.bulletSpawn = Make ("Muzzle", body).transform;
		script.par = pod;
		script.timer = 0.5f;
		script.range = 50;
		script.explosionParticles = Pieces (body);
		script.destructionParticle = Make ("Smoke", body);
		PODSpawn spawn = Add<PODSpawn> (Make ("PodSpawn"));
		spawn.pod = pod;
		spawn.pos = Enumerable.Range (0, 3).Select (i => Make ("Place" + i).transform).ToArray ();
		foreach (Transform t in spawn.pos)
			Add<POSBook> (t.gameObject);
		// Place 1 is already booked and place 2 lies 500 away, so the one batch uses places 0 and
		// 2; afterwards all three places are booked.
		spawn.pos [1].GetComponent<POSBook> ().booked = true;
		spawn.pos [2].position = new Vector3 (0, 0, 500);
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		POD[] pods = All<POD> ();
		Assert.Equal (new[] { spawn.pos [0], spawn.pos [2] }, pods.Select (p => p.spawnPos));
		Assert.All (spawn.pos, t => Assert.True (t.GetComponent<POSBook> ().booked));
		Host.Frame ();
		Assert.True (pods [0].animation.IsPlaying ("PODDrop"));
		// No bullet exists 1.4 seconds after the drop starts. One exists by 1.6, parented to the
		// first pod's root, and a second one 0.55 seconds later.
		Host.Seconds (1.4f);
		Assert.Empty (All<Bullet> ());
		Assert.True (pods [0].animation.IsPlaying ("PODFire"));
		Host.Seconds (0.2f);
		Assert.Single (All<Bullet> ());
		Assert.Equal (pods [0].transform.parent.gameObject, All<Bullet> () [0].parent);
		Host.Seconds (0.55f);
		Assert.Equal (2, All<Bullet> ().Length);

		pods [0].TakeDamage (100);
		Host.Frame ();
		AssertFlying (pods [0].explosionParticles);
		Assert.True (pods [0].audio.isPlaying);
		Assert.True (pods [0].destructionParticle.activeSelf);
		// The pod's place stays booked 1.9 seconds after the kill and is freed by 2.1, when the
		// pod itself is destroyed.
		Host.Seconds (1.9f);
		Assert.True (spawn.pos [0].GetComponent<POSBook> ().booked);
		Host.Seconds (0.2f);
		Assert.False (spawn.pos [0].GetComponent<POSBook> ().booked);
		Assert.False (pods [0]);
		Assert.Equal ("Points: 10(0)", Points ());
	}

	GameObject DogPrefab ()
	{
		GameObject dog = Host.Prefab ("Dog");
		Kutta kutta = Add<Kutta> (dog);
		kutta.speed = 10;
		GameObject model = Make ("Model", dog);
		Host.Clip (Add<Animation> (model), "KuttarJump", 0.5f);
		Host.Clip (model.animation, "KuttarRun", 1);
		kutta.explosionParticles = Pieces (model);
		kutta.explosionParticles [0].transform.localPosition = Vector3.right;
		kutta.explosionParticles [1].transform.localPosition = -Vector3.right;
		kutta.destructionParticle = Make ("Blast", dog);
		kutta.health = 20;
		return dog;
	}

	[Fact]
	public void E5_DogsRunAtThePlayerAndExplode ()
	{
		// The same encounter runs twice, once with the dog shot and once with it reaching the
		// player, and the host is reset between the runs.
		foreach (bool shot in new[] { false, true }) {
			BikeControl player = Rider (new Vector3 (0, 0, 100));
			KuttaSpawn spawn = Add<KuttaSpawn> (Make ("DogSpawn"));
			spawn.kutta = DogPrefab ();
			spawn.spawn = Make ("Kennel").transform;
			spawn.spawn.position = new Vector3 (0, 2, 0);
			spawn.SendMessage ("OnTriggerEnter", player.collider);
			spawn.SendMessage ("OnTriggerEnter", player.collider);
			Kutta dog = All<Kutta> ().Single ();
			Animation model = dog.transform.GetChild (0).animation;
			Assert.True (model.IsPlaying ("KuttarJump"));
			Host.Seconds (0.6f);
			Assert.True (model.IsPlaying ("KuttarRun"));
			// The dog has moved 6 along z, which is speed 10 times the 0.6 seconds that have
			// passed.
			Assert.Equal (new Vector3 (0, 2, 6), dog.transform.position);
			if (shot)
				dog.TakeDamage (20);
			else
				dog.SendMessage ("OnTriggerEnter", player.collider);
			Host.Frame ();
			// Each piece flies outward: its x velocity has the same sign as its local x, +1 or -1.
			Assert.All (dog.explosionParticles, p => Assert.True (p.rigidbody.velocity.x * p.transform.localPosition.x > 0));
			Assert.False (model.isPlaying);
			// Only a dog that reaches the player costs it health, 10 points; a dog that is shot
			// costs none.
			Assert.Equal (shot ? 100 : 90, player.health);
			Host.Seconds (0.5f);
			Assert.False (dog);
			Assert.Equal ("Points: 10(0)", Points ());
			Host.Reset ();
		}
		BikeControl rider = Rider (new Vector3 (0, 0, 100));
		KuttaSpawn kennel = Add<KuttaSpawn> (Make ("DogSpawn"));
		kennel.kutta = DogPrefab ();
		kennel.spawn = kennel.transform;
		kennel.SendMessage ("OnTriggerEnter", rider.collider);
		Host.Frame ();
		Kutta leaving = All<Kutta> ().Single ();
		Vector3 at = leaving.transform.position;
		// A dog that leaves the spawn's trigger explodes where it stands. Touching the player
		// afterwards does no damage, and the dog is gone half a second later.
		kennel.SendMessage ("OnTriggerExit", Add<BoxCollider> (leaving.gameObject));
		Host.Frame ();
		AssertFlying (leaving.explosionParticles);
		Assert.Equal (at, leaving.transform.position);
		leaving.SendMessage ("OnTriggerEnter", rider.collider);
		Host.Seconds (0.5f);
		Assert.False (leaving);
		Assert.Equal (100, rider.health);
	}

	[Fact]
	public void E6_RobotWalksAtThePlayerAndShoots ()
	{
		BikeControl player = Rider (new Vector3 (0, 0, 50));
		GameObject prefab = Host.Prefab ("RobotRoot");
		GameObject body = Make ("Robot", prefab);
		Add<Rigidbody> (body);
		Host.Clip (Add<Animation> (body), "AgedRobotSpawn", 1, 1, "StartMove");
		Host.Clip (body.animation, "AgedRobotWalk", 1);
		AgedRobot robot = Add<AgedRobot> (body);
		robot.speed = 5;
		robot.comY = -2;
		robot.disappear = Shown ("Skin", body);
		robot.destructionParticle = Make ("Sparks", body);
		GameObject arm = Make ("Arm", body);
		AgedRobotLaser laser = Add<AgedRobotLaser> (Make ("Laser", arm));
		laser.bullet = BulletPrefab ("Laser").rigidbody;
		laser.bulletSpeed = 100;
		robot.laser = new[] { laser.gameObject };
		SpawnAgedRobot spawn = Add<SpawnAgedRobot> (Make ("RobotSpawn"));
		spawn.robot = prefab;
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		robot = All<AgedRobot> ().Single ();
		laser = All<AgedRobotLaser> ().Single ();
		// The robot stays at the origin for the first second. After two seconds it is walking,
		// within 0.2 of (0,0,5), with its centre of mass at comY -2.
		Host.Seconds (1);
		Assert.Equal (Vector3.zero, robot.transform.position);
		Host.Seconds (1);
		Assert.True (robot.animation.IsPlaying ("AgedRobotWalk"));
		Assert.Equal (-2, robot.rigidbody.centerOfMass.y);
		Assert.Equal (new Vector3 (0, 0, 5), robot.transform.position, new Vec ());
		Assert.Equal (1, laser.transform.forward.z, 3);
		Host.Seconds (0.1f);
		// The laser's bullet is parented to the Arm object and moves along z at bulletSpeed 100.
		Assert.Single (All<Bullet> ());
		Assert.Equal (laser.transform.parent.gameObject, All<Bullet> () [0].parent);
		Assert.Equal (100, All<Bullet> () [0].rigidbody.velocity.z, 3);
		// StopMove keeps the robot in place for the whole next second.
		robot.StopMove ();
		Vector3 stopped = robot.transform.position;
		Host.Seconds (1);
		Assert.Equal (stopped, robot.transform.position);

		// Damage hides the laser and the skin's renderer at once. The robot still exists after 1.9
		// seconds; by 2.1 its root is destroyed, and it scores 50 points.
		robot.TakeDamage (100);
		Assert.False (laser.gameObject.activeSelf);
		Assert.False (robot.disappear.renderer.enabled);
		Host.Seconds (1.9f);
		Assert.True (robot);
		Host.Seconds (0.2f);
		Assert.False (robot.transform.parent);
		Assert.Equal ("Points: 50(0)", Points ());
	}

	/// <summary>
	/// Treats two vectors as equal when they are within 0.2 of each other. GetHashCode returns 0
	/// for every vector, so a hash never separates two vectors that Equals calls equal.
	/// </summary>
	class Vec : System.Collections.Generic.IEqualityComparer<Vector3>
	{
		public bool Equals (Vector3 a, Vector3 b) { return Vector3.Distance (a, b) < 0.2f; }
		public int GetHashCode (Vector3 v) { return 0; }
	}

	[Fact]
	public void E7_GunshipClosesInAndFiresItsBeam ()
	{
		BikeControl player = Rider (new Vector3 (0, 0, 100));
		GameObject ship = Host.Prefab ("Gunship");
		AirWolf wolf = Add<AirWolf> (ship);
		wolf.speed = 10;
		wolf.minDistance = 20;
		wolf.explosionParticles = Pieces (ship);
		wolf.destructionParticle = Make ("Wreck", ship);
		AirSpawn spawn = Add<AirSpawn> (Make ("AirSpawn"));
		spawn.parent = ship;
		spawn.spawn = Make ("Sky").transform;
		spawn.spawn.position = new Vector3 (0, 10, 0);
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		wolf = All<AirWolf> ().Single ();
		// After one second the ship still flies at height 10 and has moved 10 along z at speed 10.
		Host.Seconds (1);
		Assert.Equal (10, wolf.transform.position.y, 3);
		Assert.Equal (10, wolf.transform.position.z, 1);
		Host.Seconds (20);
		// After 20 more seconds it holds between 19 and 20.01 from the player, at minDistance 20.
		Assert.InRange (Vector3.Distance (wolf.transform.position, player.transform.position), 19, 20.01f);
		wolf.TakeDamage (150);
		Host.Frame ();
		AssertFlying (wolf.explosionParticles);
		Assert.Equal ("Points: 20(0)", Points ());
		Host.Seconds (2.1f);
		Assert.False (wolf);

		// Setting spawnBool again lets the same trigger spawn a new ship.
		spawn.spawnBool = true;
		spawn.SendMessage ("OnTriggerEnter", player.collider);
		wolf = All<AirWolf> ().Single ();
		GameObject ground = Make ("Ground");
		ground.tag = "Terrain";
		// Hitting ground tagged Terrain earns no points.
		wolf.SendMessage ("OnTriggerEnter", Add<BoxCollider> (ground));
		Host.Frame ();
		Assert.Equal ("Points: 20(0)", Points ());
		Object.Destroy (wolf.gameObject);
		Host.Frame ();

		GameObject gun = Make ("Beam");
		AirWolfLaser beam = Add<AirWolfLaser> (gun);
		beam.laser = Add<LineRenderer> (gun);
		beam.laser.useWorldSpace = false;
		beam.laserSound = Add<AudioSource> (gun);
		beam.laserSound.clip = new AudioClip { length = 10 };
		beam.maxLine = 100;
		beam.laserConst = 100;
		beam.timer = 0.5f;
		// Half a second in, the beam sounds and reaches 50 along local z without hurting the
		// player. 0.56 seconds later the player has lost 2 health, and nothing more over the next
		// half second, while deltaLine stays under 50.
		Host.Seconds (0.5f);
		Assert.True (beam.laserSound.isPlaying);
		Assert.Equal (50, beam.laser.bounds.max.z, 0);
		Assert.Equal (100, player.health);
		Host.Seconds (0.56f);
		Assert.Equal (98, player.health);
		Host.Seconds (0.5f);
		Assert.Equal (98, player.health);
		Assert.True (beam.deltaLine < 50);
	}

	[Fact]
	public void E8_TrapsPickupsAndLapReArm ()
	{
		BikeControl player = Rider (Vector3.zero);
		GameObject flame = Make ("Flame");
		Add<AudioSource> (flame);
		Add<ParticleEmitter> (flame);
		Flame script = Add<Flame> (flame);
		script.timer = 1;
		script.maxTimer = 2;
		flame.SetActive (false);
		FlameTrigger trigger = Add<FlameTrigger> (Make ("FlameZone"));
		trigger.flame = flame;
		trigger.SendMessage ("OnTriggerEnter", player.collider);
		Assert.True (flame.activeSelf);
		// The flame cycles with timer 1 and maxTimer 2: it emits with sound at 0.5 seconds, is
		// silent at 1.5 and emits again at 2.5.
		Host.Seconds (0.5f);
		Assert.True (flame.particleEmitter.emit && flame.audio.isPlaying);
		Host.Seconds (1);
		Assert.False (flame.particleEmitter.emit || flame.audio.isPlaying);
		Host.Seconds (1);
		Assert.True (flame.particleEmitter.emit);
		flame.SendMessage ("OnParticleCollision", player.gameObject);
		flame.SendMessage ("OnParticleCollision", flame);
		// Only the particle hit on the player's object costs health, 1 point off 100.
		Assert.Equal (99, player.health);
		trigger.SendMessage ("OnTriggerExit", player.collider);
		// Leaving the zone turns the flame off.
		Assert.False (flame.activeSelf);

		player.ApplyDamage (50);
		increaseHealth pickup = Add<increaseHealth> (Make ("Health"));
		pickup.SendMessage ("OnTriggerEnter", player.collider);
		Host.Frame ();
		// ApplyDamage takes 99 down to 49; the pickup adds 20 to reach 69 and is destroyed within
		// the frame.
		Assert.Equal (69, player.health);
		Assert.False (pickup);

		PODSpawn pods = Add<PODSpawn> (Make ("Pods"));
		EnemySpawnTrigger bikes = Add<EnemySpawnTrigger> (Make ("Bikes"));
		KuttaSpawn dogs = Add<KuttaSpawn> (Make ("Dogs"));
		AirSpawn air = Add<AirSpawn> (Make ("Air"));
		pods.spawnBool = bikes.spawnBool = dogs.spawnBool = air.spawnBool = false;
		LapCompleted lap = Add<LapCompleted> (Make ("Lap"));
		lap.posPOD = new[] { pods.gameObject };
		lap.posBike = new[] { bikes.gameObject };
		lap.posKutta = new[] { dogs.gameObject };
		lap.posAirwolf = new[] { air.gameObject };
		// Crossing the lap line sets spawnBool back on for each listed spawner, so all four enemy
		// kinds can spawn again.
		lap.SendMessage ("OnTriggerEnter", player.collider);
		Assert.True (pods.spawnBool && bikes.spawnBool && dogs.spawnBool && air.spawnBool);
	}
}
