/*
 * Drives bike weapons, bullets and weapon effects through a simulated scene and checks the results
 * frame by frame or second by second. W1 fires the selected guns by key, click and touch, W2 sends
 * trigger and collision messages to bullets, and W4 checks flash, railgun and mount visuals. Shots
 * counts live bullets, Shot builds a bullet with a known shooter, and AssertBurst checks that a
 * hit bullet explodes and is later removed. Each assertion depends on state left by the earlier
 * steps, so Host.Reset starts a fresh scene wherever a phase needs one.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

public class WeaponTests : SceneTest
{
	/// <summary>
	/// Finds every Bullet in the scene, so the count only grows while no earlier bullet has
	/// expired.
	/// </summary>
	static Bullet[] Shots () { return Object.FindObjectsOfType (typeof(Bullet)).Cast<Bullet> ().ToArray (); }

	[Fact]
	public void W1_FiringTheChosenGuns ()
	{
		Admin ("Single").selectedWeapon = 1;
		BikeControl bike = Bike ();
		GunScript guns = Guns (bike);
		Host.Hold (KeyCode.Space);
		Host.Frames (2);
		Assert.Equal (new[] { false, false, true, true, false, false }, guns.gun.Select (g => g.activeSelf));
		Assert.Empty (Shots ());
		Host.Frame ();
		// The first volley shows on the third frame with Space held, and only the two active guns'
		// muzzles light up.
		Assert.Equal (new[] { guns.muzzle [2], guns.muzzle [3] }, guns.muzzle.Where (m => m.activeSelf));
		Assert.All (guns.curMuzzle, m => Assert.Equal (1, m.particleEmitter.emitted));
		Assert.True (guns.audio.isPlaying);
		Assert.Equal (0.75f, guns.audio.pitch);
		Bullet[] shots = Shots ();
		Assert.Equal (2, shots.Length);
		Assert.All (shots, b => Assert.Equal ("Bullet1(Clone)", b.name));
		Assert.All (shots, b => Assert.Equal (bike.gameObject, b.parent));
		// One bullet moves at speed 2 along z and the other along x.
		Assert.Equal (new Vector3 (0, 0, 2), shots [0].rigidbody.velocity);
		Assert.Equal (new Vector3 (2, 0, 0), shots [1].rigidbody.velocity);
		// Volleys come every third frame: frames 4 and 5 add nothing, and frame 6 brings the count
		// to 4.
		Host.Frames (2);
		Assert.Equal (2, Shots ().Length);
		Host.Frame ();
		Assert.Equal (4, Shots ().Length);
		Host.Hold (KeyCode.Space, false);
		Host.Frame ();
		Assert.False (guns.muzzle [2].activeSelf || guns.muzzle [3].activeSelf);

		Host.Hold (KeyCode.Alpha0);
		Host.Frame ();
		Assert.Equal (6, guns.fps.transform.localEulerAngles.x, 3);
		Assert.Equal (6, guns.cam.transform.localEulerAngles.x, 3);
		Host.Hold (KeyCode.Alpha0, false);
		Host.Hold (KeyCode.Alpha1);
		Host.Frame ();
		// 354 is −6 in Unity's 0–360 euler range, so Alpha1 moves the camera down past zero.
		Assert.Equal (354, guns.cam.transform.localEulerAngles.x, 3);
		Host.Hold (KeyCode.Alpha1, false);
		Host.Frame ();
		Assert.Equal (0, guns.fps.transform.localEulerAngles.x, 3);
		// The click at (720, 540) fires one volley, taking the count from 4 to 6.
		Host.Click (720, 540);
		Host.Frame ();
		Assert.Equal (6, Shots ().Length);

		// While paused, five frames with Space held fire nothing. GameObject.Find returns null for
		// each button, so the Or chain is false.
		bike.pause = true;
		Host.Frame ();
		Host.Hold (KeyCode.Space);
		Host.Frames (5);
		Assert.False (GameObject.Find ("FireButton") || GameObject.Find ("UpButton") || GameObject.Find ("DownButton"));
		Assert.Equal (6, Shots ().Length);

		// Android phase: aim and fire come from touches on a joystick object rather than from
		// keys.
		Host.Reset ();
		Host.Platform = RuntimePlatform.Android;
		Admin ("Single").selectedWeapon = 1;
		bike = Bike ();
		guns = Guns (bike);
		GameObject stick = Make ("Joystick");
		Add<GUITexture> (stick);
		bike.joystickCntrl = Add<Joystick> (stick);
		Host.Touches (new Touch { position = new Vector2 (80, 60), phase = TouchPhase.Stationary });
		Host.Frames (60);
		// After 60 frames of a touch at (80, 60), the gun pitch reaches 10.
		Assert.Equal (10, guns.fps.transform.localEulerAngles.x, 3);
		Host.Touches (new Touch { position = new Vector2 (80, 540), phase = TouchPhase.Stationary });
		Host.Frames (2);
		// A touch at (80, 540) moves the camera from 10 to 9.6 in two frames, and it fires
		// nothing.
		Assert.Equal (9.6f, guns.cam.transform.localEulerAngles.x, 3);
		Assert.Empty (Shots ());
		Host.Touches (new Touch { position = new Vector2 (720, 60), phase = TouchPhase.Stationary });
		Host.Frames (3);
		Assert.Equal (2, Shots ().Length);
		// An Ended touch followed by no touches stops fire: the count stays at 2 for six frames.
		Host.Touches (new Touch { position = new Vector2 (400, 300), phase = TouchPhase.Ended });
		Host.Frame ();
		Host.Touches ();
		Host.Frames (6);
		Assert.Equal (2, Shots ().Length);
	}

	/// <summary>
	/// Builds a bullet with a one-second sound, 10 damage, a five-second lifetime and the given
	/// shooter. It advances one frame before returning, and W2 expects its audio to be playing
	/// after that frame.
	/// </summary>
	Bullet Shot (GameObject shooter)
	{
		GameObject go = Make ("Bullet");
		Add<Rigidbody> (go);
		Add<AudioSource> (go).clip = new AudioClip { length = 1 };
		Add<MeshRenderer> (go);
		Bullet bullet = Add<Bullet> (go);
		bullet.explosion = Add<ParticleEmitter> (Make ("Explosion", go));
		bullet.sound = new AudioClip { length = 1 };
		bullet.damage = 10;
		bullet.lifeTime = 5;
		bullet.parent = shooter;
		Host.Frame ();
		return bullet;
	}

	/// <summary>
	/// A burst shows the explosion and freezes the body. The bullet still exists at 0.4 s and is
	/// destroyed by 0.52 s, when Unity's bool conversion makes it false.
	/// </summary>
	static void AssertBurst (Bullet bullet)
	{
		Assert.True (bullet.explosion.gameObject.activeSelf);
		Assert.True (bullet.rigidbody.isKinematic);
		Host.Seconds (0.4f);
		Assert.True (bullet);
		Host.Seconds (0.12f);
		Assert.False (bullet);
	}

	[Fact]
	public void W2_BulletsHitEachKindOfTarget ()
	{
		var targets = new[] {
			Tuple.Create ("Player", typeof(BikeControl)), Tuple.Create ("EnemyBike", typeof(EnemyBikeAIPhyx)),
			Tuple.Create ("Boss", typeof(BossMovement)), Tuple.Create ("POD", typeof(POD)), Tuple.Create ("Robot", typeof(AgedRobot)),
			Tuple.Create ("Kutta", typeof(Kutta)), Tuple.Create ("Airwolf", typeof(AirWolf))
		};
		foreach (var target in targets) {
			Host.Reset ();
			Admin ("Single");
			Component victim;
			// The player is a real bike. Every other target gets its behaviour disabled and its
			// health set to 100 through reflection, plus a bar object when the type has a
			// healthBar field.
			if (target.Item2 == typeof(BikeControl))
				victim = Bike ();
			else {
				GameObject go = Make ("Target");
				go.tag = target.Item1;
				Behaviour b = (Behaviour)go.AddComponent (target.Item2);
				b.enabled = false;
				b.GetType ().GetField ("health").SetValue (b, 100f);
				System.Reflection.FieldInfo bar = b.GetType ().GetField ("healthBar");
				if (bar != null)
					bar.SetValue (b, Make ("Bar", go));
				victim = b;
			}
			// Health is read by reflection, because the target types share no common member.
			Func<float> health = () => Convert.ToSingle (victim.GetType ().GetField ("health").GetValue (victim));
			Bullet bullet = Shot (Make ("Shooter"));
			Assert.True (bullet.audio.isPlaying);
			Assert.False (bullet.explosion.gameObject.activeSelf);
			bullet.SendMessage ("OnTriggerEnter", Add<BoxCollider> (victim.gameObject));
			// A damage of 10 takes each target from 100 to 90.
			Assert.Equal (90, health ());
			Assert.False (bullet.renderer.enabled);
			AssertBurst (bullet);
		}

		BikeControl bike = Bike ();
		Host.Frame ();
		GameObject enemy = Make ("EnemyBike");
		enemy.tag = "EnemyBike";
		EnemyBikeAIPhyx ai = Add<EnemyBikeAIPhyx> (enemy);
		ai.enabled = false;
		ai.healthBar = Make ("Bar");
		// A bullet from an enemy leaves that enemy unharmed and stays visible. Hitting a different
		// object tagged EnemyBike bursts it.
		Bullet fromEnemy = Shot (enemy);
		fromEnemy.SendMessage ("OnTriggerEnter", Add<BoxCollider> (enemy));
		Assert.Equal (100, ai.health);
		Assert.True (fromEnemy.renderer.enabled);
		GameObject other = Make ("OtherEnemy");
		other.tag = "EnemyBike";
		fromEnemy.SendMessage ("OnTriggerEnter", Add<BoxCollider> (other));
		Assert.False (fromEnemy.renderer.enabled);
		AssertBurst (fromEnemy);

		// Collisions with Bullet- or Player-tagged objects, or with the shooter's own collider,
		// leave the bullet moving.
		foreach (string tag in new[] { "Bullet", "Player" }) {
			GameObject go = Make (tag);
			go.tag = tag;
			Bullet passing = Shot (bike.gameObject);
			passing.SendMessage ("OnCollisionEnter", new Collision (Add<BoxCollider> (go)));
			passing.SendMessage ("OnCollisionEnter", new Collision (bike.collider));
			Assert.False (passing.rigidbody.isKinematic);
		}
		Bullet hit = Shot (bike.gameObject);
		hit.SendMessage ("OnCollisionEnter", new Collision (Add<BoxCollider> (Make ("Wall"))));
		Assert.False (hit.renderer.enabled);
		// A wall hit bursts the bullet but does not change the shooter's health.
		Assert.Equal (100, bike.health);
		AssertBurst (hit);

		Bullet old = Shot (bike.gameObject);
		// With a 0.2 s lifetime, the bullet bursts by 0.22 s without hitting anything.
		old.lifeTime = 0.2f;
		Host.Seconds (0.22f);
		Assert.False (old.renderer.enabled);
		AssertBurst (old);
	}

	[Fact]
	public void W4_WeaponEffects ()
	{
		Admin ("Single");
		GameObject flash = Guns (Bike ()).gun [0];
		Add<MeshRenderer> (flash);
		Host.Clip (Add<Animation> (flash), "fire", 0.1f, 0.02f, "Fire");
		MuzzleFlash muzzle = Add<MuzzleFlash> (flash);
		muzzle.texs = Textures ("flash", 3);
		Host.Hold (KeyCode.Space);
		Host.Frames (3);
		Host.Hold (KeyCode.Space, false);
		Assert.InRange (flash.transform.localScale.x, 0.02f, 0.05f);
		Assert.Equal (flash.transform.localScale.x, flash.transform.localScale.z);
		// Fourteen frames are sampled. The texture shows 0, 1, 2, then 0, changing at samples 3, 8
		// and 13, which is every five frames.
		Texture[] seen = Enumerable.Range (0, 14).Select (i => {
			Host.Frame ();
			return flash.renderer.material.mainTexture;
		}).ToArray ();
		Assert.Equal (new[] { 0, 1, 2, 0 }.Select (i => muzzle.texs [i]), seen.Where ((t, i) => i == 0 || t != seen [i - 1]));
		Assert.Equal (muzzle.texs [1], seen [3]);
		Assert.Equal (muzzle.texs [2], seen [8]);
		Assert.Equal (muzzle.texs [0], seen [13]);
		Assert.False (muzzle.fire);

		GameObject rail = Shown ("Railgun");
		Railgun gun = Add<Railgun> (rail);
		gun.array = Textures ("rail", 2);
		Host.Frame ();
		// After one frame, the railgun material uses this shader name.
		Assert.Equal ("Mobile/Vertex Colored", rail.renderer.material.shader.name);
		// The texture is 0 at 5 s, 1 at 5.1 s and 0 again at 10.2 s.
		Host.Seconds (5);
		Assert.Equal (gun.array [0], rail.renderer.material.mainTexture);
		Host.Seconds (0.1f);
		Assert.Equal (gun.array [1], rail.renderer.material.mainTexture);
		Host.Seconds (5.1f);
		Assert.Equal (gun.array [0], rail.renderer.material.mainTexture);

		GameObject mount = Make ("Mount");
		for (int i = 0; i < 3; i++)
			Make ("Point" + i, mount).transform.localPosition = new Vector3 (i, 0, 0);
		GameObject weapon = Host.Prefab ("Cannon");
		Add<WeaponMount> (mount).weapon = weapon.transform;
		Host.Frame ();
		// The cannon clone sits under the third point and takes that point's world position, (2,
		// 0, 0).
		Transform copy = mount.transform.GetChild (2).GetChild (0);
		Assert.Equal ("Cannon(Clone)", copy.name);
		Assert.Equal (new Vector3 (2, 0, 0), copy.position);
	}
}
