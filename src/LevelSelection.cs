/*
 * Runs a level picker that steps through single-player or multiplayer levels depending on the
 * match type stored on the NetworkAdmin component. Start finds the NetworkAdmin object, keeps its
 * component, deactivates the object and reads how many levels are unlocked. In OnGUI, the arrow
 * buttons move an index through the current list. Clicking the centre picture reactivates the
 * admin, writes the chosen level into it and starts loading the weapon-selection scene
 * asynchronously. From then on only a loading screen is drawn. Escape returns to backLevel and
 * resets the admin's flags first.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelSelection : MonoBehaviour
{
	/// <summary>
	/// Held here because the object is deactivated in Start, and GameObject.Find only returns
	/// active objects, so it could not be found again.
	/// </summary>
	private GameObject admin;
	/// <summary>
	/// Entry i of levelTex, levels and levelText describe the same single-player level, chosen by
	/// levelCount; the multi arrays line up the same way under multiLevelCount.
	/// </summary>
	public Texture[] levelTex;
	public Texture[] multiLevelTex;
	public int[] levels;
	public int[] multiLevels;
	public Texture leftButton;
	public Texture rightButton;
	private int levelCount;
	 private int multiLevelCount;
	public Vector2 scrollPosition;
	private float buttonWidth;
	private float buttonHeight;
	public GUISkin skin;
	/// <summary>
	/// Non-null once the weapon-selection load has started; OnGUI then draws only loadingScreen, so
	/// no further level button can be clicked.
	/// </summary>
	private AsyncOperation async;
	public Texture loadingScreen;


	public string[] levelText;
	public string[] multiLevelText;

public int weapSelLevel;
	public int backLevel;
	NetworkAdmin adminScript;
public int unlockedLevel;
	public void Awake ()
	{
	}
	
	public void OnGUI ()
	{
		if (async != null) {
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), loadingScreen);
		} else {
			if (adminScript != null) {
				
				
				if (adminScript.matchType != "Multi") {
					GUI.skin = skin;
					if (GUI.Button (new Rect (0, Screen.height * 0.2f, Screen.width * 0.3f, Screen.height * 0.3f), leftButton)) {
						if (levelCount > 0) {
							levelCount--; 
						}
					}
					// For example, with unlockedLevel 3, a level whose value is 3 stays clickable
					// and one with value 4 is drawn disabled.
					if (levels [levelCount] <= unlockedLevel) {
						GUI.enabled = true;
					} else {
						GUI.enabled = false;
					}
			 		
					if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.15f, Screen.width * 0.4f, Screen.height * 0.4f), levelTex [levelCount])) {
						if (admin) {
							admin.active = true;
							adminScript.loadedLevel = levels [levelCount];
							adminScript.selectedLevel = levels [levelCount];
							async = Application.LoadLevelAsync (weapSelLevel);
						}
					}

					// Re-enabled so the right arrow still works when the shown level is locked.
					GUI.enabled = true;
					if (GUI.Button (new Rect (Screen.width * 0.7f, Screen.height * 0.2f, Screen.width * 0.3f, Screen.height * 0.3f), rightButton)) {
						// Clamps the index, so with five levels it stops at 4.
						if (levelCount < levels.Length - 1) {
							levelCount++; 
						}
					}
					GUI.Box (new Rect (buttonWidth*0.75f, Screen.height * 0.5f, buttonWidth*1.5f, buttonHeight), string.Empty);
					GUI.Label (new Rect (buttonWidth*0.85f, Screen.height * 0.65f, buttonWidth*1.3f, buttonHeight*0.8f), levelText [levelCount]);
				} else {
					GUI.skin = skin;
					GUILayout.BeginArea (new Rect (0, Screen.height * 0.1f, Screen.width, Screen.height * 0.5f));
					GUILayout.BeginHorizontal ();
					if (GUI.Button (new Rect (0, 0, buttonWidth, buttonHeight*1.1f), leftButton)) {
						if (multiLevelCount > 0) {
							multiLevelCount--; 
						}
					}
					// Only the first multiplayer level button is clickable; any other index draws
					// it disabled.
					if (multiLevelCount != 0) {
						GUI.enabled = false;
					}
					if (GUI.Button (new Rect (buttonWidth*0.5f, 0, buttonWidth*2, buttonHeight), multiLevelTex [multiLevelCount])) {
						if (admin) {
							admin.active = true;
							adminScript.loadedLevel = multiLevels [multiLevelCount];
							adminScript.selectedLevel = multiLevels [multiLevelCount];
							async = Application.LoadLevelAsync (weapSelLevel);
						}
					}
					if (multiLevelCount != 0) {
						GUI.enabled = true;
					}
					if (GUI.Button (new Rect (buttonWidth*2, 0, buttonWidth, buttonHeight*1.1f), rightButton)) {
						if (multiLevelCount < multiLevels.Length - 1) {
							multiLevelCount++; 
						}
					}
					GUILayout.EndHorizontal ();
					GUILayout.EndArea ();
					GUI.Box (new Rect (buttonWidth*0.75f, Screen.height * 0.5f, buttonWidth*1.5f, buttonHeight), string.Empty);
					GUI.Label (new Rect (buttonWidth*0.85f, Screen.height * 0.65f, buttonWidth*1.3f, buttonHeight*0.8f), multiLevelText [multiLevelCount]);
				}
			}
		}

	}
	
	public void Start ()
	{ 
		buttonWidth = Screen.width * 0.33f;
		buttonHeight = Screen.height * 0.5f;
		// Font scales with screen height; at 1080 pixels, 21.6 truncates to 21.
		skin.label.fontSize = (int)(Screen.height * 0.02f);
		admin = GameObject.Find ("NetworkAdmin");
		if (admin) {
			// The component is taken before the object is deactivated below.
			adminScript = (NetworkAdmin)admin.GetComponent (typeof(NetworkAdmin));
		}
		if (admin) {
			admin.active = false;
		}
		// Falls back to 3 when the key has never been saved.
		unlockedLevel = PlayerPrefs.GetInt ("levelsUnlocked", 3);

	}
	public void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (adminScript.matchType == "Multi")
				BackToMainMenuMulti ();
			else
				BackToMainMenu ();
		}
	}

	/// <summary>
	/// Unlike BackToMainMenu, this calls Disc on the admin and leaves singleWin untouched.
	/// </summary>
	public void BackToMainMenuMulti ()
	{
		admin.SetActive (true);
		adminScript.gameEnd = false;
		adminScript.gamePause = false;
		adminScript.pauseScreen = true;
		adminScript.matchType = "Single";
		adminScript.Disc ();
		Application.LoadLevel (backLevel);
	}

	public void BackToMainMenu ()
	{
		admin.SetActive (true);
		adminScript.singleWin=false;
		adminScript.gameEnd = false;
		adminScript.gamePause = false;
		adminScript.pauseScreen = true;
		adminScript.matchType = "Single";
		Application.LoadLevel (backLevel);
	}
}
