using System;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Builds what the game's scenes would hold, with blank placeholders for art.
public abstract class SceneTest
{
	protected SceneTest () { Host.Reset (); }

	protected static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T> (); }
	protected static GameObject Make (string name, GameObject parent = null) { return Host.Make (name, parent); }
	protected static Texture2D Tex (string name) { return new Texture2D (1, 1) { name = name }; }

	protected static Texture[] Textures (string name, int count)
	{
		Texture[] list = new Texture[count];
		for (int i = 0; i < count; i++)
			list [i] = Tex (name + i);
		return list;
	}

	protected static GameObject Shown (string name, GameObject parent = null)
	{
		GameObject go = Make (name, parent);
		Add<MeshRenderer> (go);
		return go;
	}

	protected static GameObject BulletPrefab (string name)
	{
		GameObject prefab = Host.Prefab (name);
		Add<Rigidbody> (prefab);
		Add<AudioSource> (prefab);
		Add<MeshRenderer> (prefab);
		Bullet bullet = Add<Bullet> (prefab);
		bullet.speed = 100;
		bullet.lifeTime = 10;
		bullet.explosion = Add<ParticleEmitter> (Make ("Explosion", prefab));
		return prefab;
	}

	protected static GameObject[] Pieces (GameObject parent)
	{
		return new[] { Make ("Piece0", parent), Make ("Piece1", parent) };
	}

	protected static void AssertFlying (GameObject[] pieces)
	{
		Assert.All (pieces, p => Assert.True (!p.rigidbody.isKinematic && p.rigidbody.velocity.sqrMagnitude > 0));
	}

	protected static string Points () { return Host.Drawn.First (d => d.text.StartsWith ("Points: ")).text; }

	// the player's bike as a level holds it, tagged Player, at rest
	protected static BikeControl Bike ()
	{
		GameObject go = Make ("PlayerBike");
		go.tag = "Player";
		Add<Rigidbody> (go);
		Add<AudioSource> (go);
		Add<BoxCollider> (go);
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
		bike.multiHealth = 100;
		bike.torqueValDef = 100;
		bike.steerAng = 10;
		bike.maxVelocity = 50;
		return bike;
	}

	// a drop ship that only holds its flag, as BikeControl.StartRace needs
	protected static DropShip IdleShip ()
	{
		DropShip ship = Add<DropShip> (Make ("IdleShip"));
		ship.enabled = false;
		ship.timerStart = true;
		return ship;
	}

	protected static NetworkAdmin Admin (string matchType)
	{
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
