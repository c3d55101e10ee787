// The start: a console host that plays the engine's part for the game's menus. It builds what the
// menu scenes hold (blank placeholders for art), runs frames and reads commands from standard input:
//   frames N | click TEXT | click X Y | key NAME | type TEXT | quit
using System;
using System.Linq;
using EngineHost;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Every placeholder texture is 1×1 and only its name matters, since a drawn control prints its
	/// image's name in brackets.
	/// </summary>
	static Texture2D Tex (string name) { return new Texture2D (1, 1) { name = name }; }

	static void FrontMenu ()
	{
		// The admin object is built only when no object of that name is found, so loading level 0
		// again keeps the existing one and its settings.
		if (GameObject.Find ("NetworkAdmin") == null) {
			GameObject go = new GameObject ("NetworkAdmin");
			go.AddComponent<NetworkView> ();
			NetworkAdmin admin = go.AddComponent<NetworkAdmin> ();
			admin.initialGUI = new GUISkin ();
			admin.gameOverSkin = new GUISkin ();
			admin.loadingScreen = Tex ("loading");
			admin.bikes = new[] { new GameObject ("Bike1").transform, new GameObject ("Bike2").transform };
			foreach (Transform bike in admin.bikes)
				bike.parent = go.transform;
		}
		GameObject menuBike = new GameObject ("MenuBike");
		Host.Clip (menuBike.AddComponent<Animation> (), "intro", 1);
		GameObject cam = new GameObject ("Main Camera");
		menuBike.AddComponent<IntroMenuBike> ().cam = cam;
		cam.AddComponent<BlurEffect> ();
		IntroMenuGUINew menu = cam.AddComponent<IntroMenuGUINew> ();
		menu.bike = menuBike;
		menu.splashScreen = new GameObject ("Splash").AddComponent<GUITexture> ();
		menu.splashScreen.texture = Tex ("splash1");
		menu.splashScreen2 = Tex ("splash2");
		menu.menuskin = new GUISkin ();
		menu.loadingScreen = Tex ("loading");
	}

	static void LevelSelection ()
	{
		LevelSelection sel = new GameObject ("LevelSelection").AddComponent<LevelSelection> ();
		sel.levels = new[] { 3, 4, 5 };
		// Textures and captions are built from levels in the same order, so index i of each
		// belongs to levels[i]: index 0 is level 3, with texture "level3" and caption "Level 3".
		sel.levelTex = sel.levels.Select (l => (Texture)Tex ("level" + l)).ToArray ();
		sel.levelText = sel.levels.Select (l => "Level " + l).ToArray ();
		sel.multiLevels = new[] { 6, 7 };
		sel.multiLevelTex = sel.multiLevels.Select (l => (Texture)Tex ("level" + l)).ToArray ();
		sel.multiLevelText = sel.multiLevels.Select (l => "Level " + l).ToArray ();
		sel.leftButton = Tex ("left");
		sel.rightButton = Tex ("right");
		sel.skin = new GUISkin ();
		sel.loadingScreen = Tex ("loading");
		// These numbers match the levels Main registers: 2 builds the weapon scene and 0 the front
		// menu.
		sel.weapSelLevel = 2;
		sel.backLevel = 0;
	}

	static void WeaponSelection ()
	{
		GameObject stand = new GameObject ("Stand");
		Host.Clip (stand.AddComponent<Animation> (), "turn", 2);
		GameObject go = new GameObject ("WeaponSelection");
		go.transform.parent = stand.transform;
		WeaponSelection sel = go.AddComponent<WeaponSelection> ();
		// The three weapons, their textures and their stat images share indexes 0 to 2; the two
		// bikes are a separate list.
		sel.weapons = Enumerable.Range (0, 3).Select (i => new GameObject ("Weapon" + i)).ToArray ();
		sel.bikes = Enumerable.Range (0, 2).Select (i => new GameObject ("Bike" + i)).ToArray ();
		sel.weaponTex = Enumerable.Range (0, 3).Select (i => (Texture)Tex ("weapon" + i)).ToArray ();
		sel.weaponStat = Enumerable.Range (0, 3).Select (i => (Texture)Tex ("stats" + i)).ToArray ();
		sel.skin = new GUISkin ();
		sel.loading = Tex ("loading");
		sel.weaponSel = Tex ("weapon selection");
		sel.backLevel = 1;
	}

	static void Main ()
	{
		Host.Reset ();
		Host.Level (0, FrontMenu);
		Host.Level (1, LevelSelection);
		Host.Level (2, WeaponSelection);
		// Level 0 is loaded and one frame is run before any input is read, so the first command
		// acts on a menu that has already run a frame.
		Host.Load (0);
		Host.Frame ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Splitting into at most two parts keeps the spaces in the argument: "type my name"
			// gives the command "type" and the text "my name".
			string[] words = line.Trim ().Split (new[] { ' ' }, 2);
			string arg = words.Length > 1 ? words [1] : string.Empty;
			// Counts taken before the command let the report print only the log lines and level
			// loads that this command caused.
			int loads = Host.Loads, logged = Host.Log.Count;
			float x, y;
			string[] point = arg.Split (' ');
			switch (words [0]) {
			case "frames":
				Host.Frames (int.Parse (arg));
				break;
			case "click":
				// Two numbers are a screen point; anything else, including a single number, is
				// button text. So "click 10 20" clicks a point and "click Play" clicks a button
				// labelled Play.
				if (point.Length == 2 && float.TryParse (point [0], out x) && float.TryParse (point [1], out y))
					Host.Click (x, y);
				else
					Host.Click (arg);
				Host.Frame ();
				break;
			case "key":
				Host.Press (arg);
				Host.Frame ();
				break;
			case "type":
				Host.Type (arg);
				Host.Frame ();
				break;
			case "quit":
				return;
			// An empty line prints nothing, and an unknown command prints a notice and skips the
			// report.
			case "":
				continue;
			default:
				Console.WriteLine ("unknown command: " + words [0]);
				continue;
			}
			Console.WriteLine ("> " + line);
			foreach (Drawn d in Host.Drawn)
				Console.WriteLine ("  " + d);
			foreach (string message in Host.Log.Skip (logged))
				Console.WriteLine ("  log: " + message);
			if (Host.Loads != loads)
				Console.WriteLine ("  loaded level " + Application.loadedLevel);
			if (Host.Quit) {
				Console.WriteLine ("  the game quit");
				return;
			}
		}
	}
}
