/*
 * Scene tests for the single-player level flow: a drop ship intro that releases the bike,
 * objective dialogue and race start, riding on desktop and touch, time-trial endings, damage and
 * rewards, end screens with level unlocking and pause, and the radar overlay. Ship wires a drop
 * ship to an inactive bike parented inside it, and AssertSpawned checks the state right after the
 * bike is released. Admin, Bike and IdleShip come from the shared scene base and are combined here
 * per test.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

public class SinglePlayerTests : SceneTest
{
	/// <summary>
	/// The bike starts inactive and parented to the ship with a comY of -0.5. Both are linked to
	/// each other, and one inactive enemy is given to the ship to activate later.
	/// </summary>
	DropShip Ship (out BikeControl bike, out NetworkAdmin admin)
	{
		admin = Admin ("Single");
		GameObject go = Make ("DropShip");
		Host.Clip (Add<Animation> (go), "dropShipStart", 15, 15, "EndCin");
		Host.Clip (go.animation, "dropShipDoorNew", 2);
		GameObject cam = Make ("CutsceneCamera");
		Host.Clip (Add<Animation> (cam), "dropShipCam", 15);
		bike = Bike ();
		bike.comY = -0.5f;
		bike.transform.parent = go.transform;
		bike.gameObject.SetActive (false);
		DropShip ship = Add<DropShip> (go);
		ship.cam = cam;
		ship.pl = bike.gameObject;
		ship.objectiveSkin = new GUISkin ();
		ship.engineSound = Add<AudioSource> (Make ("Engine", go));
		ship.writingSound = Add<AudioSource> (Make ("Writing", go));
		ship.enemies = new[] { Make ("Enemy") };
		ship.enemies [0].SetActive (false);
		bike.dropShip = ship;
		return ship;
	}

	/// <summary>
	/// Right after spawning the cutscene camera is off, and the bike is unparented and active but
	/// kinematic. The first objective flag is raised, and the typing sound and skip button are
	/// gone.
	/// </summary>
	static void AssertSpawned (DropShip ship, BikeControl bike)
	{
		Assert.False (ship.cam.activeSelf);
		Assert.Null (bike.transform.parent);
		Assert.True (bike.gameObject.activeSelf);
		Assert.True (bike.rigidbody.isKinematic);
		Assert.True (bike.UIBoolsLevel1 [0]);
		Assert.False (ship.writingSound.isPlaying);
		Assert.DoesNotContain (Host.Drawn, d => d.style == ship.objectiveSkin.customStyles [0]);
	}

	[Fact]
	public void L1_DropShipIntroSpawnsAndReleasesTheBike ()
	{
		BikeControl bike;
		NetworkAdmin admin;
		DropShip ship = Ship (out bike, out admin);
		// The first frame sets the screen to 640 by 400 and starts the engine sound, the ship
		// animation and the camera animation.
		Host.Frame ();
		Assert.Equal (640, Screen.width);
		Assert.Equal (400, Screen.height);
		Assert.True (ship.engineSound.isPlaying);
		Assert.True (ship.animation.IsPlaying ("dropShipStart"));
		Assert.True (ship.cam.animation.IsPlaying ("dropShipCam"));
		// The objective text types out over time: partly shown with typing sound at 4 s, complete
		// by 8 s.
		Host.Seconds (4);
		Assert.True (ship.writingSound.isPlaying);
		Assert.InRange (ship.curDialogue.Length, 50, ship.L1dialaogues.Length - 50);
		Assert.StartsWith (ship.curDialogue, ship.L1dialaogues);
		Host.Seconds (4);
		Assert.Equal (ship.L1dialaogues, ship.curDialogue);

		// Clicking the skip style jumps both intro animations to 15 s and turns the cutscene
		// camera on. The spawn follows within 0.1 s.
		Host.Click (Host.Drawn.Single (d => d.style == ship.objectiveSkin.customStyles [1]));
		Host.Frame ();
		Assert.Equal (15, ship.animation ["dropShipStart"].time);
		Assert.Equal (15, ship.cam.animation ["dropShipCam"].time);
		Assert.True (ship.cam.activeSelf);
		Host.Seconds (0.1f);
		AssertSpawned (ship, bike);

		// About 8 s after spawning the bike becomes physical with comY as its center of mass. The
		// game unpauses, the door animation starts and the enemies are activated.
		Host.Seconds (8.1f);
		Assert.False (bike.UIBoolsLevel1 [0]);
		Assert.False (bike.rigidbody.isKinematic);
		Assert.Equal (-0.5f, bike.rigidbody.centerOfMass.y);
		Assert.False (admin.pause);
		Assert.True (ship.animation.IsPlaying ("dropShipDoorNew"));
		Assert.True (ship.enemies [0].activeSelf);

		Host.Reset ();
		// Without a skip, the spawn happens between 14.9 and 15.1 s.
		ship = Ship (out bike, out admin);
		Host.Seconds (14.9f);
		Assert.True (ship.cam.activeSelf);
		Host.Seconds (0.2f);
		AssertSpawned (ship, bike);
	}

	[Fact]
	public void L2_ObjectiveThenRaceStart ()
	{
		NetworkAdmin admin = Admin ("Single");
		BikeControl bike = Bike ();
		bike.dropShip = IdleShip ();
		bike.UIBoolsLevel1 [0] = true;
		bike.singleGameMode = "TimeTrial";
		bike.levelTime = 100;
		// While the objective dialogue runs, both the bike and the admin are paused and levelTime
		// stays at 100. When it finishes the flag clears, the pause lifts and the timer starts
		// counting down.
		Host.Seconds (4);
		Assert.True (bike.pause);
		Assert.True (admin.pause);
		Assert.StartsWith (bike.curDialogue, bike.L1dialaogues [0]);
		Assert.InRange (bike.curDialogue.Length, 20, bike.L1dialaogues [0].Length - 20);
		Assert.Equal (100, bike.levelTime);
		Host.Seconds (4.1f);
		Assert.Equal (bike.L1dialaogues [0], bike.curDialogue);
		Assert.False (bike.UIBoolsLevel1 [0]);
		Assert.False (bike.pause);
		Assert.False (bike.dropShip.timerStart);
		Assert.True (bike.levelTime < 100);
		// The engine clip is played on a looping child audio source once the race starts.
		AudioSource engine = bike.GetComponentsInChildren<AudioSource> ().Single (a => a.clip == bike.engineClip);
		Assert.True (engine.loop && engine.isPlaying);
	}

	[Fact]
	public void L3_RidingOnDesktopAndPhone ()
	{
		Admin ("Single");
		BikeControl bike = Bike ();
		Host.Frame ();
		Assert.Equal (bike.hudTex [0], bike.hud.renderer.material.mainTexture);
		Assert.NotNull (Host.Find ("$ 0"));
		Assert.NotNull (Host.Find (" X 0"));
		Host.Axis ("Vertical", 1);
		Host.Axis ("Horizontal", 0.5f);
		Host.Frames (2);
		// Full throttle drives both wheels at 100. Half steering gives 37.5 degrees, so this bike
		// steers 75 degrees per unit of axis.
		Assert.Equal (100, bike.frontWheel1.motorTorque);
		Assert.Equal (100, bike.rearWheel1.motorTorque);
		Assert.Equal (37.5f, bike.frontWheel1.steerAngle, 3);
		Host.Axis ("Vertical", -1);
		Host.Frames (2);
		// Reverse gives -100 on the rear wheel and 60 brake torque on both wheels, and the brake
		// is cleared as soon as the axis is back at 0.
		Assert.Equal (-100, bike.rearWheel1.motorTorque);
		Assert.Equal (60, bike.frontWheel1.brakeTorque, 3);
		Assert.Equal (60, bike.rearWheel1.brakeTorque, 3);
		Host.Axis ("Vertical", 0);
		Host.Frame ();
		Assert.Equal (0, bike.rearWheel1.brakeTorque);
		Host.Axis ("Vertical", 1);
		// At 50 units per second the motor torque drops to 0 even at full throttle, which caps the
		// speed.
		bike.rigidbody.velocity = new Vector3 (0, 0, 50);
		Host.Frames (2);
		Assert.Equal (0, bike.rearWheel1.motorTorque);
		bike.rigidbody.velocity = Vector3.zero;

		// Records each change of hud3's texture over 150 frames. The first six must cycle through
		// textures 0 to 4 and back to 0.
		var seen = new System.Collections.Generic.List<Texture> ();
		for (int i = 0; i < 150; i++) {
			Host.Frame ();
			if (seen.Count == 0 || seen.Last () != bike.hud3.renderer.material.mainTexture)
				seen.Add (bike.hud3.renderer.material.mainTexture);
		}
		Assert.Equal (new[] { 0, 1, 2, 3, 4, 0 }.Select (i => bike.hudTex [i]), seen.Take (6));

		// The view button toggles the camera between third-person and first-person animations.
		Drawn view = Host.Drawn.Single (d => d.style == bike.guiSkin.customStyles [11]);
		Host.Click (view);
		Host.Frame ();
		Assert.True (bike.cam.animation.IsPlaying ("singlePlayerTPS"));
		Host.Click (view);
		Host.Frame ();
		Assert.True (bike.cam.animation.IsPlaying ("singlePlayerFPS"));

		Host.Platform = RuntimePlatform.Android;
		GameObject stick = Make ("Joystick");
		stick.transform.position = new Vector3 (0.5f, 0.5f, 0);
		stick.transform.localScale = new Vector3 (0.2f, 0.2f, 1);
		Add<GUITexture> (stick);
		bike.joystickCntrl = Add<Joystick> (stick);
		// On Android a stationary touch on the joystick gives half motor torque and the same
		// steering as a 0.5 axis.
		Host.Touches (new Touch { position = new Vector2 (440, 330), phase = TouchPhase.Stationary });
		Host.Frames (3);
		Assert.Equal (50, bike.rearWheel1.motorTorque, 3);
		Assert.Equal (37.5f, bike.frontWheel1.steerAngle, 3);
	}

	[Fact]
	public void L4_TimeTrialEndsOnceWonOrLost ()
	{
		// With 0 points needed the one-second time trial is won; with 10 needed it is lost. In
		// both cases the game ends between 0.5 and 1.1 s.
		foreach (int needed in new[] { 0, 10 }) {
			Host.Reset ();
			NetworkAdmin admin = Admin ("Single");
			BikeControl bike = Bike ();
			bike.dropShip = IdleShip ();
			bike.singleGameMode = "TimeTrial";
			bike.levelTime = 1;
			bike.pointsNeeded = needed;
			Host.Frame ();
			bike.StartRace ();
			Host.Seconds (0.5f);
			Assert.NotNull (Host.Find ("Time: 1sec"));
			Assert.NotNull (Host.Find ("Points: 0(" + needed + ")"));
			Assert.False (admin.gameEnd);
			Host.Seconds (0.6f);
			Assert.True (admin.gameEnd);
			Assert.Equal (needed == 0, admin.singleWin);
			// The admin's music source stays the same object on the following frames, and it is
			// the only audio source left in the scene.
			AudioSource music = admin.GetComponent<AudioSource> ();
			Host.Frames (5);
			Assert.Same (music, admin.GetComponent<AudioSource> ());
			Assert.Single (Object.FindObjectsOfType (typeof(AudioSource)));
		}
	}

	[Fact]
	public void L5_DamageHealthDeathAndRewards ()
	{
		NetworkAdmin admin = Admin ("Single");
		BikeControl bike = Bike ();
		bike.singleGameMode = "TimeTrial";
		Host.Frame ();
		// 30 damage gives 70 health. The two health bars scale at 0.5 and 1 per unit of health
		// fraction, and healing caps at 100.
		bike.ApplyDamage (30);
		Assert.Equal (70, bike.health);
		Assert.Equal (0.35f, bike.healthBar.transform.localScale.y, 4);
		Assert.Equal (0.7f, bike.healthBargui.transform.localScale.y, 4);
		bike.IncreaseHealth (50);
		Assert.Equal (100, bike.health);

		// These calls together give a bounty of 50, one kill shown as " X 1" and 15 points, and
		// they play the destroyed-object animation.
		bike.EnemyDestroyed (2);
		bike.ObjectDestroyed (5);
		Host.Frame ();
		Assert.Equal (50, bike.bounty);
		Assert.NotNull (Host.Find (" X 1"));
		Assert.NotNull (Host.Find ("Points: 15(0)"));
		Assert.True (bike.destroyedAnimObj.animation.isPlaying);

		// Overkill damage keeps health at 0. The game-over state is set only after the death
		// delay, between 1.9 and 2.1 s, and it counts as a loss.
		bike.ApplyDamage (100);
		Assert.True (bike.dead);
		bike.ApplyDamage (10);
		Assert.Equal (0, bike.health);
		Host.Seconds (1.9f);
		Assert.True (bike.destructionParticle.activeSelf);
		Assert.False (admin.gameEnd);
		Host.Seconds (0.2f);
		Assert.True (admin.gameEnd);
		Assert.False (admin.singleWin);
		AudioSource music = admin.GetComponent<AudioSource> ();
		Host.Frames (3);
		Assert.Same (music, admin.GetComponent<AudioSource> ());

		Host.Reset ();
		Admin ("Single");
		bike = Bike ();
		Host.Frame ();
		GameObject boss = Make ("Boss");
		boss.tag = "Boss";
		// Any collision with a Boss kills the bike outright.
		bike.SendMessage ("OnCollisionEnter", new Collision (Add<BoxCollider> (boss)));
		Assert.True (bike.dead);
		Assert.Equal (0, bike.health);
	}

	[Fact]
	public void L6_EndScreensUnlockAndPause ()
	{
		NetworkAdmin admin = Admin ("Single");
		admin.loadedLevel = 3;
		GameObject enemy = Make ("EnemyBike");
		enemy.tag = "EnemyBike";
		AudioSource other = Add<AudioSource> (Make ("Sound"));
		Host.Frame ();
		// Escape toggles pause: time scale 0 with Main Menu and Exit shown, then time scale 1 with
		// the menu hidden.
		Host.Press (KeyCode.Escape);
		Host.Frames (2);
		Assert.Equal (0, Time.timeScale);
		Assert.NotNull (Host.Find ("Main Menu"));
		Assert.NotNull (Host.Find ("Exit"));
		Host.Press (KeyCode.Escape);
		Host.Frames (2);
		Assert.Equal (1, Time.timeScale);
		Assert.Null (Host.Find ("Main Menu"));

		// A win on level 3 unlocks level 4, and a later game over on level 1 does not lower it.
		// Game over destroys enemy bikes and other audio, and it loops the main menu music.
		admin.singleWin = true;
		admin.SingleGameOver ();
		Host.Frame ();
		Assert.Equal (4, PlayerPrefs.GetInt ("levelsUnlocked"));
		admin.loadedLevel = 1;
		admin.SingleGameOver ();
		Assert.Equal (4, PlayerPrefs.GetInt ("levelsUnlocked"));
		Assert.False (enemy);
		Assert.False (other);
		AudioSource music = admin.GetComponent<AudioSource> ();
		Assert.True (music.loop && music.isPlaying && music.clip == admin.mainMenuSound);
		// The end text types out over about 15 s. Escape does not pause during the end screen, and
		// the buttons appear once the text is complete.
		Host.Seconds (7.5f);
		Assert.StartsWith (admin.endDialogue, admin.L1dialaogues [0]);
		Assert.InRange (admin.endDialogue.Length, 5, 17);
		Assert.Null (Host.Find ("Main Menu"));
		Host.Press (KeyCode.Escape);
		Host.Frames (2);
		Assert.Equal (1, Time.timeScale);
		Host.Seconds (7.6f);
		Assert.Equal (admin.L1dialaogues [0], admin.endDialogue);
		Host.Frame ();
		Assert.NotNull (Host.Find ("Exit"));
		// Main Menu keeps the single match type and requests level 0.
		Host.Click ("Main Menu");
		Host.Frame ();
		Assert.Equal ("Single", admin.matchType);
		Assert.Equal (0, Host.PendingLevel);

		// Restart reloads the current level 5, Main Menu loads level 0 and restores time scale 1,
		// and Exit quits with no level pending.
		foreach (string button in new[] { "Restart", "Main Menu", "Exit" }) {
			Host.Reset ();
			admin = Admin ("Multi");
			admin.loadedLevel = 5;
			Host.Frame ();
			admin.SingleGameOver ();
			admin.matchType = "Single";
			Time.timeScale = 0;
			Host.Frame ();
			Assert.NotNull (Host.Find ("GAME OVER!!!"));
			Host.Click (button);
			Host.Frame ();
			Assert.Equal (button == "Restart" ? 5 : button == "Main Menu" ? 0 : -1, Host.PendingLevel);
			Assert.Equal (button == "Exit", Host.Quit);
			Assert.Equal (button == "Main Menu" ? 1 : 0, Time.timeScale);
		}
	}

	[Fact]
	public void L7_RadarShowsNearbyEnemies ()
	{
		// On a 1000 by 600 screen the radar is 200 by 200 in the top-right corner, so its center
		// is (900,100).
		Host.Reset (1000, 600);
		Admin ("Single");
		GameObject me = Make ("PlayerBike");
		me.tag = "Player";
		Radar radar = Add<Radar> (me);
		radar.blip = Tex ("blip");
		radar.blipMine = Tex ("mine");
		foreach (float z in new[] { 100f, 300f }) {
			GameObject enemy = Make ("Enemy" + z);
			enemy.tag = "EnemyBike";
			enemy.transform.position = new Vector3 (50, 0, z);
		}
		// Only the enemy at z 100 is in range, the one at z 300 is not. Its blip sits 0.3 pixels
		// per unit from the center, (50,100) giving (915,70) with y flipped, and the player's own
		// blip is drawn at the center.
		Host.Frame ();
		Assert.Equal (new Rect (800, 0, 200, 200), Host.Drawn [0].rect);
		Drawn[] blips = Host.Drawn.Where (d => d.kind == "Texture").ToArray ();
		Assert.Equal (2, blips.Length);
		Assert.Equal (radar.blip, blips [0].image);
		Assert.Equal (915, blips [0].rect.x, 3);
		Assert.Equal (70, blips [0].rect.y, 3);
		Assert.Equal (radar.blipMine, blips [1].image);
		Assert.Equal (new Vector2 (900, 100), new Vector2 (blips [1].rect.x, blips [1].rect.y));
		// After turning the player 90 degrees the same enemy is behind and to the left in its
		// frame, 100 units left and 50 units back, giving (870,85).
		me.transform.eulerAngles = new Vector3 (0, 90, 0);
		Host.Frame ();
		Rect left = Host.Drawn.First (d => d.kind == "Texture").rect;
		Assert.Equal (870, left.x, 3);
		Assert.Equal (85, left.y, 3);

		// In a multi match, another player's networked bike is drawn as an enemy blip, while the
		// local bike keeps the own-player blip.
		GameObject.Find ("NetworkAdmin").GetComponent<NetworkAdmin> ().matchType = "Multi";
		Add<NetworkView> (me);
		GameObject rival = Make ("Rival");
		rival.tag = "Player";
		Add<NetworkView> (rival);
		Host.Own (rival, Host.Player ("other"));
		Add<Radar> (rival);
		Host.Frame ();
		Assert.Equal (new[] { radar.blipMine, radar.blip }, Host.Drawn.Where (d => d.kind == "Texture").Select (d => d.image));
	}
}
