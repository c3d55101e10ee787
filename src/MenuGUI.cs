/*
 * Draws a textured main menu and a three-entry level list, and shows a loading backdrop once a
 * level starts loading. The menu buttons are plain textures, so clicks are detected by testing the
 * mouse position against their rectangles. New Game switches from the menu to the level list.
 * Picking a level starts an asynchronous scene load, after which only the loading box is added.
 * Start leaves showGUI false, so nothing is drawn until that field is set.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MenuGUI : MonoBehaviour
{
	public string[] levelNames;
	public GUISkin menuskin;
	public GUISkin selectLevelSkin;
	public GUISkin loadingLevelSkin;
	public Texture2D playButton;
	public Texture2D optionsButton;
	public Texture2D newgameButton;
	public Texture2D exitButton;
	public bool showGUI;
	public float buttonWidth;
	public float buttonHeight;
	public bool selectLevelBool;
	public float levelNamesGap;
	public AsyncOperation async;
	public bool button1click;
	
	public void OnGUI ()
	{
		if (showGUI) {
			Rect background = new Rect (0, 0, Screen.width, Screen.height);
			GUI.skin = menuskin;
			GUI.Box (background, " ");
				
			// Smaller divisors push buttons lower. At height 900 with buttonHeight 100, play sits
			// at y≈457, new game ≈552, options 640 and exit ≈727.
			Rect playButtonRect = new Rect (Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.75f, buttonWidth * 0.9f, buttonHeight);
			Rect newgameButtonRect = new Rect (Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.45f, buttonWidth, buttonHeight);
			Rect optionsButtonRect = new Rect (Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.25f, buttonWidth, buttonHeight);
			Rect exitButtonRect = new Rect (Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.1f, buttonWidth * 0.8f, buttonHeight);
				
			GUI.DrawTexture (playButtonRect, playButton);
			GUI.DrawTexture (optionsButtonRect, optionsButton);
			GUI.DrawTexture (newgameButtonRect, newgameButton);
			GUI.DrawTexture (exitButtonRect, exitButton);
				
			// Event.current.mousePosition uses GUI coordinates with a top-left origin, matching
			// the rectangles above.
			if (Input.GetMouseButtonDown (0)) {
				if (playButtonRect.Contains (Event.current.mousePosition)) {
					showGUI = false;                   
				} else if (newgameButtonRect.Contains (Event.current.mousePosition)) {
					showGUI = false;
					selectLevelBool = true;
				} else if (optionsButtonRect.Contains (Event.current.mousePosition)) {
				} else if (exitButtonRect.Contains (Event.current.mousePosition)) {
					Application.Quit ();
				}
			}					
		} else if (selectLevelBool) {
			Rect background = new Rect (0, 0, Screen.width, Screen.height);
			GUI.skin = selectLevelSkin;
			GUI.Box (background, " ");
			// Button i loads scene i + 1, so levelNames must follow the scene build order.
			if (GUI.Button (new Rect (buttonWidth / 2, (Screen.height - buttonHeight) / 2.1f, buttonWidth * 0.9f, buttonHeight), levelNames [0])) {
				async = Application.LoadLevelAsync (1);
				selectLevelBool = false;
			} else if (GUI.Button (new Rect (buttonWidth / 2, (Screen.height - buttonHeight) / 1.6f, buttonWidth * 0.9f, buttonHeight), levelNames [1])) {
				async = Application.LoadLevelAsync (2);
				selectLevelBool = false;
			} else if (GUI.Button (new Rect (buttonWidth / 2, (Screen.height - buttonHeight) / 1.3f, buttonWidth * 0.9f, buttonHeight), levelNames [2])) {
				async = Application.LoadLevelAsync (3);
				selectLevelBool = false;
			}
		}
		// Drawn last, so the loading box covers anything drawn before it in this frame.
		if (async != null) {
			Rect background = new Rect (0, 0, Screen.width, Screen.height);
			GUI.skin = loadingLevelSkin;
			GUI.Box (background, " ");
		}
	}
	
	public void Start ()
	{
		button1click = false;
		levelNamesGap = 0;
		showGUI = false;
		selectLevelBool = false;
		// Integer division: 1280 / 4 gives 320 before becoming a float.
		buttonWidth = Screen.width / 4;
		buttonHeight = Screen.height / 9;
		// Converts a UnityScript Array into a plain string[] for indexing in OnGUI.
		levelNames = (new UnityScript.Lang.Array (new object[] {
			"Practice",
			"Citystreets",
			"Mountain Drift"
		})).ToBuiltin (typeof(string)) as string[];
	}
	
	public void Update ()
	{
		
	}
}
