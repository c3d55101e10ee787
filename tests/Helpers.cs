/*
 * Shared fixtures for the xUnit tests. SceneTest builds game objects and components through the
 * static EngineHost Host, using one-pixel textures, empty skins and blank clips in place of art,
 * and every test class derives from it. The constructor resets Host for each test, and the
 * assembly attribute turns off parallel runs so tests never build into the same shared static host
 * at once. Bike and EarlyBike return a ready player bike, Guns arms a BikeControl from Bike, and
 * Admin makes the NetworkAdmin that the menu and network scenes read.
 */
using System;
using System.Linq;
using Object = UnityEngine.Object;
using EngineHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Builds what the game's scenes would hold, with blank placeholders for art.
public abstract class SceneTest
{
	/// <summary>
	/// xUnit builds a new test-class instance for each test, so Host.Reset runs before every test;
	/// tests that build several scenes in turn call Host.Reset again themselves.
	/// </summary>
	protected SceneTest () { Host.Reset (); }

	protected static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T> (); }
	protected static GameObject Make (string name, GameObject parent = null) { return Host.Make (name, parent); }
	/// <summary>
	/// The texture's name is what assertions compare, such as splash2 in M1 or near in M2.
	/// </summary>
	protected static Texture2D Tex (string name) { return new Texture2D (1, 1) { name = name }; }

	/// <summary>
	/// Names run from name0 upward, so Textures("hud", 5) gives hud0 through hud4.
	/// </summary>
	protected static Texture[] Textures (string name, int count)
	{
		Texture[] list = new Texture[count];
		for (int i = 0; i < count; i++)
			list [i] = Tex (name + i);
		return list;
	}

	/// <summary>
	/// Unlike plain Make, this also adds a MeshRenderer; the bikes' HUD and bar objects are built
	/// this way.
	/// </summary>
	protected static GameObject Shown (string name, GameObject parent = null)
	{
		GameObject go = Make (name, parent);
		Add<MeshRenderer> (go);
		return go;
	}

	/// <summary>
	/// Guns keeps only each prefab's Rigidbody for PlayerAttack's bullet list. N3 later finds the
	/// fired Bullet copies and reads their networkView, which needs the NetworkView added here.
	/// </summary>
	protected static GameObject BulletPrefab (string name)
	{
		GameObject prefab = Host.Prefab (name);
		Add<Rigidbody> (prefab);
		Add<AudioSource> (prefab);
		Add<MeshRenderer> (prefab);
		Add<NetworkView> (prefab);
		Bullet bullet = Add<Bullet> (prefab);
		bullet.speed = 100;
		bullet.lifeTime = 10;
		// The explosion emitter sits on a child named Explosion, so it belongs to the prefab.
		bullet.explosion = Add<ParticleEmitter> (Make ("Explosion", prefab));
		return prefab;
	}

	protected static GameObject[] Pieces (GameObject parent)
	{
		return new[] { Make ("Piece0", parent), Make ("Piece1", parent) };
	}

	/// <summary>
	/// A piece counts as flying only when its Rigidbody is not kinematic and moving. Comparing
	/// sqrMagnitude with zero avoids a square root. A piece without a Rigidbody makes the check
	/// throw.
	/// </summary>
	protected static void AssertFlying (GameObject[] pieces)
	{
		Assert.All (pieces, p => Assert.True (!p.rigidbody.isKinematic && p.rigidbody.velocity.sqrMagnitude > 0));
	}

	/// <summary>
	/// First throws if no label beginning with Points: was drawn.
	/// </summary>
	protected static string Points () { return Host.Drawn.First (d => d.text.StartsWith ("Points: ")).text; }

	// the player's bike as a level holds it, tagged Player, at rest
	protected static BikeControl Bike ()
	{
		GameObject go = Make ("PlayerBike");
		go.tag = "Player";
		Add<Rigidbody> (go);
		Add<AudioSource> (go);
		Add<BoxCollider> (go);
		// The bike's Animation holds one clip, ride. The camera below gets both singlePlayerFPS
		// and singlePlayerTPS on the same Animation.
		Host.Clip (Add<Animation> (go), "ride", 1);
		BikeControl bike = Add<BikeControl> (go);
		bike.frontWheel1 = Add<WheelCollider> (Make ("FrontWheel", go));
		bike.rearWheel1 = Add<WheelCollider> (Make ("RearWheel", go));
		bike.healthBar = Make ("HealthBar", go);
		bike.healthBargui = Shown ("HealthBarGui");
		bike.speedBargui = Shown ("SpeedBarGui");
		bike.destructionParticle = Make ("Destruction", go);
		bike.destroyedAnimObj = Make ("DestroyedAnim");
		Host.Clip (Add<Animation> (bike.destroyedAnimObj), "destroyed", 1);
		bike.cam = Make ("Main Camera", go);
		Host.Clip (Add<Animation> (bike.cam), "singlePlayerFPS", 1);
		Host.Clip (bike.cam.animation, "singlePlayerTPS", 1);
		bike.actionCam = Make ("ActionCam", go);
		bike.guiSkin = new GUISkin ();
		bike.objectiveSkin = new GUISkin ();
		bike.hud = Shown ("Hud", go);
		bike.hud2 = Shown ("Hud2", go);
		bike.hud3 = Shown ("Hud3", go);
		bike.hudTex = Textures ("hud", 5);
		bike.chipsTex = Tex ("chips");
		bike.engineClip = new AudioClip { name = "engine", length = 2 };
		// N3 relies on these 100 points: a 10-point hit leaves 90, and ApplyDamage(100) destroys
		// the bike.
		bike.multiHealth = 100;
		bike.torqueValDef = 100;
		bike.steerAng = 10;
		bike.maxVelocity = 50;
		return bike;
	}

	// the bike's guns: GunScript three levels below the bike, spawn points two
	protected static GunScript Guns (BikeControl bike)
	{
		// Nested Make calls run innermost first: Turret is made under the bike, Mount under
		// Turret, then Gun under Mount.
		GameObject gun = Make ("Gun", Make ("Mount", Make ("Turret", bike.gameObject)));
		Add<AudioSource> (gun).clip = new AudioClip { length = 1 };
		GunScript script = Add<GunScript> (gun);
		script.body = bike.rigidbody;
		script.gun = Enumerable.Range (0, 6).Select (i => Make ("Gun" + i, gun)).ToArray ();
		script.muzzle = Enumerable.Range (0, 6).Select (i => Make ("Muzzle" + i, gun)).ToArray ();
		foreach (GameObject m in script.muzzle) {
			Add<ParticleEmitter> (m);
			// Each muzzle has its own ParticleEmitter and starts inactive.
			m.SetActive (false);
		}
		// The three bullet rigidbodies form one array shared by both spawn points.
		Rigidbody[] bullets = Enumerable.Range (0, 3).Select (i => BulletPrefab ("Bullet" + i).rigidbody).ToArray ();
		for (int i = 0; i < 2; i++) {
			GameObject spawn = Make ("Spawn" + i, Make ("Barrel" + i, bike.gameObject));
			// Spawn0 faces 0 degrees and Spawn1 faces 90 about y. N3 holds Space for three frames
			// and expects exactly two Bullets from the bike.
			spawn.transform.localEulerAngles = new Vector3 (0, 90 * i, 0);
			PlayerAttack attack = Add<PlayerAttack> (spawn);
			attack.bullet = bullets;
			attack.par = bike.gameObject;
			script.bulletSpawn.Add (spawn.transform);
		}
		script.fps = Make ("FPS", bike.gameObject);
		script.cam = Make ("Cam", bike.gameObject);
		script.bulletTimers = new[] { 0.05f, 0.05f, 0.05f };
		foreach (string name in new[] { "FireButton", "UpButton", "DownButton" })
			Add<GUITexture> (Make (name));
		// GUITexture positions are in viewport units from 0 to 1. So Fire sits near the bottom
		// right, Up near the top left and Down near the bottom left.
		GameObject.Find ("FireButton").transform.position = new Vector3 (0.9f, 0.1f, 0);
		GameObject.Find ("UpButton").transform.position = new Vector3 (0.1f, 0.9f, 0);
		GameObject.Find ("DownButton").transform.position = new Vector3 (0.1f, 0.1f, 0);
		// This rescales every GUITexture present at the time, not only these three buttons. In N3
		// that includes the &Single Joystick made earlier.
		foreach (GUITexture t in Object.FindObjectsOfType (typeof(GUITexture)))
			t.transform.localScale = new Vector3 (0.1f, 0.1f, 1);
		return script;
	}

	protected static BikeControlSingle EarlyBike ()
	{
		// Admin runs first, so a NetworkAdmin with match type Single exists beside this bike.
		Admin ("Single");
		GameObject go = Make ("EarlyBike");
		go.tag = "Player";
		Add<Rigidbody> (go);
		Add<NetworkView> (go);
		BikeControlSingle bike = Add<BikeControlSingle> (go);
		bike.frontWheel1 = Add<WheelCollider> (Make ("Front", go));
		bike.rearWheel1 = Add<WheelCollider> (Make ("Rear", go));
		bike.hud = Shown ("Hud", go);
		bike.hud2 = Shown ("Hud2", go);
		bike.hud3 = Shown ("Hud3", go);
		bike.hudTex = Textures ("hud", 5);
		bike.healthBar = Make ("Bar", go);
		bike.destructionParticle = Make ("Destruction", go);
		bike.guiSkin = new GUISkin ();
		bike.objectiveSkin = new GUISkin ();
		bike.fadeOutTexture = Tex ("fade");
		bike.dropShip = IdleShip ();
		bike.torqueValDef = 100;
		bike.steerAng = 10;
		bike.maxVelocity = 50;
		return bike;
	}

	// a drop ship that only holds its flag, as BikeControl.StartRace needs
	protected static DropShip IdleShip ()
	{
		// A disabled MonoBehaviour gets no Update calls, so the ship keeps timerStart true and
		// does nothing else.
		DropShip ship = Add<DropShip> (Make ("IdleShip"));
		ship.enabled = false;
		ship.timerStart = true;
		return ship;
	}

	protected static NetworkAdmin Admin (string matchType)
	{
		// Tests such as M2 find this object by the name NetworkAdmin through GameObject.Find,
		// which only sees active objects.
		GameObject go = Make ("NetworkAdmin");
		Add<NetworkView> (go);
		NetworkAdmin admin = Add<NetworkAdmin> (go);
		admin.matchType = matchType;
		admin.initialGUI = new GUISkin ();
		admin.gameOverSkin = new GUISkin ();
		admin.loadingScreen = Tex ("loading");
		admin.mainMenuSound = new AudioClip { name = "menu music", length = 10 };
		admin.L1dialaogues = new[] { "The platform is yours." };
		return admin;
	}
}
