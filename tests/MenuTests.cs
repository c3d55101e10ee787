/*
 * Menu-flow tests that build each front-end scene from SceneTest helpers and drive it with Host
 * frames, clicks, key presses and elapsed seconds. They then check what was drawn, which level
 * Host reports as pending and what the NetworkAdmin holds. Image and Styled pick the newest draw
 * with a given texture or style so a click can target an image button. Tests with several scenes
 * call Host.Reset and rebuild between them. Where a click should load nothing, the tests expect
 * Host.PendingLevel to be -1.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	/// <summary>
	/// Last picks the newest matching draw, so clicks hit what the latest frame showed. It throws
	/// when nothing matches, which fails the test at once.
	/// </summary>
	static Drawn Image (Texture t) { return Host.Drawn.Last (d => d.image == t); }
	static Drawn Styled (GUIStyle s) { return Host.Drawn.Last (d => d.style == s); }

	/// <summary>
	/// The admin starts with an empty match type, so M1 can see the menu set it to Single or Multi.
	/// </summary>
	IntroMenuGUINew FrontMenu (out NetworkAdmin admin)
	{
		admin = Admin ("");
		GameObject bike = Make ("MenuBike");
		Host.Clip (Add<Animation> (bike), "intro", 10);
		GameObject cam = Make ("Main Camera");
		Add<IntroMenuBike> (bike).cam = cam;
		Add<BlurEffect> (cam);
		IntroMenuGUINew menu = Add<IntroMenuGUINew> (cam);
		menu.bike = bike;
		menu.splashScreen = Add<GUITexture> (Make ("Splash"));
		menu.splashScreen2 = Tex ("splash2");
		menu.menuskin = new GUISkin ();
		menu.loadingScreen = Tex ("loading");
		return menu;
	}

	[Fact]
	public void M1_FrontMenuAfterSplashesAndBike ()
	{
		NetworkAdmin admin;
		IntroMenuGUINew menu = FrontMenu (out admin);
		Assert.False (admin.gameObject.activeSelf);
		// At 3.1 seconds the splash has switched to splash2 but is still shown. By 8.1 seconds it
		// is hidden and the bike animation plays.
		Host.Seconds (3.1f);
		Assert.Equal ("splash2", menu.splashScreen.texture.name);
		Assert.True (menu.splashScreen.gameObject.activeSelf);
		Host.Seconds (5);
		Assert.False (menu.splashScreen.gameObject.activeSelf);
		Assert.True (menu.bike.animation.isPlaying);
		// The first Singleplayer click loads nothing; two seconds later the bike has stopped, blur
		// is on and Multiplayer and Exit are drawn.
		Host.Click ("Singleplayer");
		Host.Frame ();
		Assert.Equal (-1, Host.PendingLevel);
		Host.Seconds (2);
		Assert.False (menu.bike.animation.isPlaying);
		Assert.True (menu.blur.enabled);
		Assert.NotNull (Host.Find ("Multiplayer"));
		Assert.NotNull (Host.Find ("Exit"));

		// Host.Level registers a builder for level 1; here it leaves a LevelSelection object to
		// look for once the level loads.
		Host.Level (1, () => Make ("LevelSelection"));
		// The second Singleplayer click sets the match to Single, activates the admin and draws
		// the loading screen last. The level itself changes only on the following frame.
		Host.Click ("Singleplayer");
		Host.Frame ();
		Assert.Equal ("Single", admin.matchType);
		Assert.True (admin.gameObject.activeSelf);
		Assert.Equal (menu.loadingScreen, Host.Drawn.Last ().image);
		Host.Frame ();
		Assert.Equal (1, Application.loadedLevel);
		Assert.NotNull (GameObject.Find ("LevelSelection"));
		Assert.Null (GameObject.Find ("Main Camera"));
		// Assert.True on a UnityEngine.Object uses its bool conversion, which is false once
		// destroyed. So the admin survives the load, while the menu's Main Camera does not.
		Assert.True (admin);

		Host.Reset ();
		menu = FrontMenu (out admin);
		// 10.1 seconds passes both splashes, so the menu buttons are ready to click.
		Host.Seconds (10.1f);
		Host.Click ("Multiplayer");
		Host.Frame ();
		Assert.True (admin.gameObject.activeSelf);
		Assert.Equal ("Multi", admin.matchType);
		Assert.Equal (-1, Host.PendingLevel);

		Host.Reset ();
		FrontMenu (out admin);
		Host.Seconds (10.1f);
		Host.Click ("Exit");
		Host.Frame ();
		Assert.True (Host.Quit);
	}

	/// <summary>
	/// ShowNearTexture points at the menu. Dust and the level-select screen start inactive so M2
	/// can see the menu switch them on.
	/// </summary>
	MainMenu MainMenuScene (string matchType)
	{
		Admin (matchType);
		ShowNearTexture near = Add<ShowNearTexture> (Make ("Near"));
		GameObject go = Make ("Menu");
		Add<AudioSource> (go);
		near.tex = Tex ("near");
		MainMenu menu = Add<MainMenu> (go);
		near.show = menu;
		menu.buttonSkin = new GUISkin ();
		menu.background = Add<GUITexture> (Make ("Background"));
		menu.splash = Make ("Splash");
		menu.dust = Make ("Dust");
		menu.dust.SetActive (false);
		menu.levelSelectScreen = Make ("LevelSelectScreen");
		menu.levelSelectScreen.SetActive (false);
		return menu;
	}

	[Fact]
	public void M2_MainMenuSinglePlayerAndExit ()
	{
		MainMenu menu = MainMenuScene ("");
		// FindObjectsOfType skips inactive objects, so null here means the admin Admin just made
		// is not active right after the scene starts.
		NetworkAdmin admin = (NetworkAdmin)Object.FindObjectsOfType (typeof(NetworkAdmin)).FirstOrDefault ();
		Assert.Null (admin);
		Host.Frame ();
		Assert.False (menu.splash.activeSelf);
		Assert.True (menu.dust.activeSelf);
		// The near image must be drawn before the single player button, and must be found at all
		// (index 0 or more).
		int near = Host.Drawn.FindIndex (d => d.image != null && d.image.name == "near");
		Assert.True (near >= 0 && near < Host.Drawn.FindIndex (d => d.text == "single player"));
		Assert.NotNull (Host.Find ("exit"));

		Host.Click ("single player");
		Host.Frame ();
		admin = (NetworkAdmin)GameObject.Find ("NetworkAdmin").GetComponent (typeof(NetworkAdmin));
		Assert.Equal ("Single", admin.matchType);
		// Single player sets the admin to Single with loaded level 1, shows the level-select
		// screen and asks for level 1.
		Assert.Equal (1, admin.loadedLevel);
		Assert.True (menu.levelSelectScreen.activeSelf);
		Assert.Equal (1, Host.PendingLevel);

		Host.Reset ();
		MainMenuScene ("");
		Host.Frame ();
		Host.Click ("exit");
		Host.Frame ();
		Assert.True (Host.Quit);

		Host.Reset ();
		// With a Multi admin, after two frames neither single player nor exit is drawn.
		MainMenuScene ("Multi");
		Host.Frames (2);
		Assert.Null (Host.Find ("single player"));
		Assert.Null (Host.Find ("exit"));
	}

	[Fact]
	public void M3_OlderMenus ()
	{
		// Levels 1 to 3 each pick a level from the list. Pass 4 only tests the exit button and
		// ends the loop.
		for (int level = 1; level <= 4; level++) {
			Host.Reset ();
			IntroMenuGUI intro = Add<IntroMenuGUI> (Make ("Intro"));
			intro.menuskin = new GUISkin ();
			intro.selectLevelSkin = new GUISkin ();
			intro.loadingLevelSkin = new GUISkin ();
			intro.playButton = Tex ("play");
			intro.optionsButton = Tex ("options");
			intro.creditButton = Tex ("credits");
			intro.exitButton = Tex ("exit");
			Host.Frame ();
			if (level == 4) {
				Host.Click (Image (intro.exitButton));
				Host.Frame ();
				Assert.True (Host.Quit);
				break;
			}
			Host.Click (Image (intro.playButton));
			// The level list is checked after a second frame.
			Host.Frame ();
			Host.Frame ();
			Assert.Equal (new[] { "Practice", "Citystreets", "Mountain Drift" }, Host.Drawn.Where (d => d.kind == "Button").Select (d => d.text));
			// The list is zero-based, so levelNames[level - 1] loading level "level" means entry i
			// loads level i + 1: Practice is 1 and Mountain Drift is 3.
			Host.Click (intro.levelNames [level - 1]);
			Host.Frame ();
			Assert.Equal (level, Host.PendingLevel);
			Assert.Equal (intro.loadingLevelSkin.box, Host.Drawn.Last ().style);
		}

		Host.Reset ();
		// The FinishLine object is here so the test can check that a mouse-down on the menu button
		// leaves showRankOther false.
		GameObject finish = Make ("FinishLine");
		finish.tag = "Finish";
		FinishLine line = Add<FinishLine> (finish);
		MenuGUI menu = Add<MenuGUI> (Make ("MainGUI"));
		menu.menuskin = new GUISkin ();
		menu.selectLevelSkin = new GUISkin ();
		menu.loadingLevelSkin = new GUISkin ();
		menu.newgameButton = Tex ("new game");
		menu.exitButton = Tex ("exit");
		GameObject button = Make ("MenuButton");
		GUITexture texture = Add<GUITexture> (button);
		GameMenuClick click = Add<GameMenuClick> (button);
		click.mouseClick = Tex ("click");
		click.mouseExit = Tex ("exit");
		Host.Frame ();
		Assert.False (menu.showGUI);
		// SendMessage calls the named method on every component of the button. Mouse down and
		// mouse exit each swap the GUITexture's texture, and mouse up opens the menu on the next
		// frame.
		button.SendMessage ("OnMouseDown");
		Assert.Equal (click.mouseClick, texture.texture);
		Assert.False (line.showRankOther);
		button.SendMessage ("OnMouseExit");
		Assert.Equal (click.mouseExit, texture.texture);
		button.SendMessage ("OnMouseUp");
		Host.Frame ();
		Assert.True (menu.showGUI);
		Host.Click (Image (menu.newgameButton));
		Host.Frame ();
		Host.Frame ();
		Assert.True (menu.selectLevelBool);
		Host.Click ("Practice");
		Host.Frame ();
		Assert.Equal (1, Host.PendingLevel);

		// showGUI is set back to true so the exit button is drawn again after the level load was
		// requested.
		menu.showGUI = true;
		Host.Frame ();
		Host.Click (Image (menu.exitButton));
		Host.Frame ();
		Assert.True (Host.Quit);
	}

	/// <summary>
	/// Three single levels (3, 4, 5) and two multiplayer levels (6, 7), each with a texture and a
	/// caption. Choosing a level goes to weapon selection at level 2, and going back goes to level
	/// 0.
	/// </summary>
	LevelSelection Levels (string matchType, out NetworkAdmin admin)
	{
		admin = Admin (matchType);
		LevelSelection sel = Add<LevelSelection> (Make ("LevelSelection"));
		sel.levels = new[] { 3, 4, 5 };
		sel.levelTex = new Texture[] { Tex ("level3"), Tex ("level4"), Tex ("level5") };
		sel.levelText = new[] { "three", "four", "five" };
		sel.multiLevels = new[] { 6, 7 };
		sel.multiLevelTex = new Texture[] { Tex ("multi6"), Tex ("multi7") };
		sel.multiLevelText = new[] { "six", "seven" };
		sel.leftButton = Tex ("left");
		sel.rightButton = Tex ("right");
		sel.skin = new GUISkin ();
		sel.loadingScreen = Tex ("loading");
		sel.weapSelLevel = 2;
		sel.backLevel = 0;
		Host.Frame ();
		return sel;
	}

	[Fact]
	public void M4_LevelSelectionBrowsesAndPicksUnlockedLevels ()
	{
		NetworkAdmin admin;
		LevelSelection sel = Levels ("Single", out admin);
		Assert.False (admin.gameObject.activeSelf);
		// Left from the first entry stays on "three", so browsing does not wrap below index 0.
		Host.Click (Image (sel.leftButton));
		Host.Frame ();
		Assert.Equal ("three", Host.Drawn.Last ().text);
		// Three right clicks from index 0 stop at "five" (index 2), so browsing also does not wrap
		// past the end.
		for (int i = 0; i < 3; i++) {
			Host.Click (Image (sel.rightButton));
			Host.Frame ();
		}
		Assert.Equal ("five", Host.Drawn.Last ().text);
		Host.Click (Image (sel.leftButton));
		Host.Frame ();
		Host.Frame ();
		// Level 4 is drawn disabled when nothing is unlocked, and clicking it loads nothing.
		Assert.False (Image (sel.levelTex [1]).enabled);
		Host.Click (Image (sel.levelTex [1]));
		Host.Frame ();
		Assert.Equal (-1, Host.PendingLevel);
		Host.Click (Image (sel.leftButton));
		Host.Frame ();
		Host.Frame ();
		// Picking level 3 stores 3 as both loaded and selected level, activates the admin and goes
		// to weapSelLevel 2.
		Host.Click (Image (sel.levelTex [0]));
		Host.Frame ();
		Assert.Equal (3, admin.loadedLevel);
		Assert.Equal (3, admin.selectedLevel);
		Assert.True (admin.gameObject.activeSelf);
		Assert.Equal (2, Host.PendingLevel);

		Host.Reset ();
		// With levelsUnlocked set to 4 in PlayerPrefs, level 4 becomes clickable and is stored as
		// the loaded level.
		PlayerPrefs.SetInt ("levelsUnlocked", 4);
		sel = Levels ("Single", out admin);
		Host.Click (Image (sel.rightButton));
		Host.Frame ();
		Host.Frame ();
		Host.Click (Image (sel.levelTex [1]));
		Host.Frame ();
		Assert.Equal (4, admin.loadedLevel);

		Host.Reset ();
		// In Multi the list switches to multiLevels; only the first is enabled, and picking 6 also
		// goes to level 2.
		sel = Levels ("Multi", out admin);
		Assert.True (Image (sel.multiLevelTex [0]).enabled);
		Host.Click (Image (sel.rightButton));
		Host.Frame ();
		Host.Frame ();
		Assert.False (Image (sel.multiLevelTex [1]).enabled);
		Host.Click (Image (sel.multiLevelTex [1]));
		Host.Frame ();
		Assert.Equal (-1, Host.PendingLevel);
		Host.Click (Image (sel.leftButton));
		Host.Frame ();
		Host.Frame ();
		Host.Click (Image (sel.multiLevelTex [0]));
		Host.Frame ();
		Assert.Equal (6, admin.loadedLevel);
		Assert.Equal (2, Host.PendingLevel);

		Host.Reset ();
		Levels ("Single", out admin);
		// Escape activates the admin, keeps the match type and goes to backLevel 0.
		Host.Press (KeyCode.Escape);
		Host.Frames (2);
		Assert.True (admin.gameObject.activeSelf);
		Assert.Equal ("Single", admin.matchType);
		Assert.Equal (0, Host.PendingLevel);
	}

	/// <summary>
	/// The admin already holds loaded level 3 and two bikes. The selector sits under a Stand with a
	/// turn clip, and Back leads to level 1.
	/// </summary>
	WeaponSelection Weapons (string matchType, out NetworkAdmin admin)
	{
		admin = Admin (matchType);
		admin.loadedLevel = 3;
		admin.bikes = new[] { Make ("BikeA").transform, Make ("BikeB").transform };
		GameObject parent = Make ("Stand");
		Host.Clip (Add<Animation> (parent), "turn", 5);
		WeaponSelection sel = Add<WeaponSelection> (Make ("WeaponSelection", parent));
		sel.weapons = new[] { Make ("Gun0"), Make ("Gun1"), Make ("Gun2") };
		sel.bikes = new[] { Make ("Show0"), Make ("Show1") };
		sel.weaponTex = new Texture[] { Tex ("w0"), Tex ("w1"), Tex ("w2") };
		sel.weaponStat = Textures ("stat", 3);
		sel.skin = new GUISkin ();
		sel.loading = Tex ("loading");
		sel.backLevel = 1;
		Host.Frame ();
		return sel;
	}

	[Fact]
	public void M5_WeaponSelectionStepsAndStarts ()
	{
		NetworkAdmin admin;
		WeaponSelection sel = Weapons ("Single", out admin);
		Assert.True (sel.transform.parent.animation.isPlaying);
		// customStyles[0] steps weapons left and [1] steps right. A left step from the start
		// leaves only weapon 0 shown.
		Host.Click (Styled (sel.skin.customStyles [0]));
		Host.Frame ();
		Assert.Equal (new[] { true, false, false }, sel.weapons.Select (w => w.activeSelf));
		// Three right steps stop at the last weapon (index 2) and draw its stat texture.
		for (int i = 0; i < 3; i++) {
			Host.Click (Styled (sel.skin.customStyles [1]));
			Host.Frame ();
		}
		Assert.Equal (new[] { false, false, true }, sel.weapons.Select (w => w.activeSelf));
		Assert.Contains (Host.Drawn, d => d.image == sel.weaponStat [2]);
		// In Single no draw uses customStyles[2], the bike-step style that the Multi part below
		// clicks.
		Assert.Null (Host.Drawn.FirstOrDefault (d => d.style == sel.skin.customStyles [2]));
		Host.Click ("Start");
		Host.Frame ();
		// Start stores the shown weapon index, makes the first admin bike the avatar and loads
		// admin.loadedLevel, 3.
		Assert.Equal (2, admin.selectedWeapon);
		Assert.Equal (admin.bikes [0], admin.avatar0);
		Assert.True (admin.gameObject.activeSelf);
		Assert.Equal (3, Host.PendingLevel);

		Host.Reset ();
		Weapons ("Single", out admin);
		Host.Click ("Back");
		Host.Frame ();
		Assert.Equal (1, Host.PendingLevel);

		Host.Reset ();
		Weapons ("Single", out admin);
		// Holding Escape works like Back: it asks for level 1 and also activates the admin.
		Host.Hold (KeyCode.Escape);
		Host.Frame ();
		Assert.Equal (1, Host.PendingLevel);
		Assert.True (admin.gameObject.activeSelf);
		Host.Frames (2);
		// Assert.Single with a value requires exactly one matching entry, so the missing level is
		// logged only once over the later frames.
		Assert.Single (Host.Log, "Level 1 is not in this build");

		Host.Reset ();
		sel = Weapons ("Multi", out admin);
		// customStyles[3] steps to bike 1 and [2] steps back to bike 0, showing only the selected
		// bike.
		Host.Click (Styled (sel.skin.customStyles [3]));
		Host.Frame ();
		Assert.Equal (1, sel.selectedBike);
		Assert.Equal (new[] { false, true }, sel.bikes.Select (b => b.activeSelf));
		Host.Click (Styled (sel.skin.customStyles [2]));
		Host.Frame ();
		Assert.Equal (0, sel.selectedBike);
	}

	[Fact]
	public void M6_BikeSelection ()
	{
		NetworkAdmin admin = Admin ("Single");
		admin.loadedLevel = 4;
		admin.bikes = new[] { Make ("BikeA").transform, Make ("BikeB").transform };
		BikeSelection sel = Add<BikeSelection> (Make ("BikeSelection"));
		sel.bikes = new[] { Make ("Show0"), Make ("Show1") };
		// Bike 1 starts active, yet after the first frame only bike 0 is shown.
		sel.bikes [1].SetActive (true);
		Host.Frame ();
		Assert.Equal (new[] { true, false }, sel.bikes.Select (b => b.activeSelf));
		// Two right clicks stop at bike 1, and two left clicks stop at bike 0, so neither end
		// wraps.
		for (int i = 0; i < 2; i++) {
			Host.Click (">>>>");
			Host.Frame ();
		}
		Assert.Equal (new[] { false, true }, sel.bikes.Select (b => b.activeSelf));
		Host.Click ("<<<<");
		Host.Frame ();
		Host.Click ("<<<<");
		Host.Frame ();
		Assert.Equal (0, sel.selectedBike);
		Host.Click (">>>>");
		Host.Frame ();
		// Select with bike 1 shown makes admin.bikes[1] the avatar and loads admin.loadedLevel, 4.
		Host.Click ("Select");
		Host.Frame ();
		Assert.Equal (admin.bikes [1], admin.avatar0);
		Assert.Equal (4, Host.PendingLevel);

		Host.Reset ();
		// With no NetworkAdmin in the scene, Select loads nothing.
		sel = Add<BikeSelection> (Make ("BikeSelection"));
		sel.bikes = new[] { Make ("Show0") };
		Host.Frame ();
		Host.Click ("Select");
		Host.Frame ();
		Assert.Equal (-1, Host.PendingLevel);
	}

	[Fact]
	public void M7_SplashLoadsLevelOneFromItsClip ()
	{
		GameObject splash = Make ("Splash");
		// The splash clip carries an event at 1.5 seconds naming loadLevel. The level is still 0
		// at 1.4 seconds and has become 1 by 1.6.
		Host.Clip (Add<Animation> (splash), "splash", 2, 1.5f, "loadLevel");
		Add<SplashScreen> (splash);
		Host.Frame ();
		Assert.True (splash.animation.isPlaying);
		Host.Level (1, () => Make ("Level1"));
		Host.Seconds (1.4f);
		Assert.Equal (0, Application.loadedLevel);
		Host.Seconds (0.2f);
		Assert.Equal (1, Application.loadedLevel);
	}
}
