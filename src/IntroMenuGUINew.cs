/*
 * Runs the intro: Update shows a splash for three seconds, swaps in a second splash texture until
 * eight seconds, then starts the bike animation. When that animation ends, blurEnable turns on the
 * camera blur and lets OnGUI draw the Singleplayer, Multiplayer and Exit menu. The NetworkAdmin
 * object is held inactive until a mode is chosen, then activated with its matchType set.
 * Singleplayer also starts loading scene 1, and a loading texture covers the screen while that
 * load runs.
 */
using System;
using UnityEngine;

[Serializable]
public class IntroMenuGUINew : MonoBehaviour
{
    public GameObject bike;
    public BlurEffect blur;
    public bool blurEnable;
    public GameObject MultiplayerButton;
    public bool MultiplayerButtonBool;
    public GUITexture splashScreen;
    public Texture splashScreen2;
    public bool splashActive;
    public float splash1Time;
    public bool bikeAnim;
    public string[] levelNames;
    public GUISkin menuskin;
    public Texture2D playButton;
    public Texture2D optionsButton;
    public Texture2D creditButton;
    public Texture2D exitButton;
    public GUISkin loadingLevelSkin;
    public bool selectLevelBool;
    public GUISkin selectLevelSkin;
    public bool showGUI;
    public float buttonWidth;
    public float buttonHeight;
    private GameObject admin;
    private AsyncOperation async;
    public Texture loadingScreen;

    public virtual void Awake()
    {
        // GameObject.Find sees only active objects, so the admin is found here and kept in a field
        // before being deactivated, which lets the menu reactivate it later.
        admin = GameObject.Find("NetworkAdmin");
        admin.active = false;
    }

    public virtual void OnGUI()
    {
        // The menu appears only after the splash has finished and blurEnable has been set, by
        // Update or by IntroMenuBike.
        if (showGUI && blurEnable && !splashActive)
        {
            Rect screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
            GUI.skin = menuskin;
            // The layout area is the middle 60% of the width and 40% of the height, with flexible
            // space centring each button.
            GUILayout.BeginArea(new Rect(Screen.width * 0.2f, Screen.height * 0.3f, Screen.width * 0.6f, Screen.height * 0.4f));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Singleplayer"))
                SinglePlayer();
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Multiplayer hides the menu, activates the admin and marks the match as "Multi"
            // without loading a scene.
            if (GUILayout.Button("Multiplayer"))
            {
                showGUI = false;
                admin.active = true;
                ((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).matchType = "Multi";
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Exit"))
                Application.Quit();
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
            // Drawn after the buttons, this box covers the whole screen in the menu skin.
            GUI.Box(screenRect, " ");
        }
        if (async != null)
        {
            GUI.skin = menuskin;
            Rect position = new Rect(0f, 0f, Screen.width, Screen.height);
            GUI.DrawTexture(position, loadingScreen);
        }
    }

    public virtual void SinglePlayer()
    {
        // The match type is written before the admin is activated, and then build scene 1 starts
        // loading.
        showGUI = false;
        ((NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin))).matchType = "Single";
        admin.active = true;
        async = Application.LoadLevelAsync(1);
    }

    public virtual void Start()
    {
        bikeAnim = false;
        splashActive = true;
        MultiplayerButtonBool = true;
        blur = (BlurEffect)GetComponent(typeof(BlurEffect));
        blur.enabled = false;
        showGUI = true;
        buttonWidth = Screen.width / 3;
        buttonHeight = Screen.height / 9;
        selectLevelBool = false;
        levelNames = new string[]
        {
            "Practice",
            "Citystreets",
            "Mountain Drift"
        };
        splash1Time = 0;
        // The display is forced to 800x500 fullscreen regardless of the device's native size.
        Screen.SetResolution(800, 500, true);
    }

    public virtual void Update()
    {
        if (splashActive)
        {
            // Timing from splash1Time: up to 3 s the first splash shows, from 3 to 8 s
            // splashScreen2 replaces it, and past 8 s the splash is hidden and bikeAnim is raised.
            if (splash1Time > 3.0f)
            {
                if (splash1Time > 8.0f)
                {
                    splashScreen.active = false;
                    splashActive = false;
                    bikeAnim = true;
                }
                else
                    splashScreen.texture = splashScreen2;
            }
            splash1Time += Time.deltaTime;
        }
        else
        {
            // The bike animation is started once, and bikeAnim is cleared so it is not replayed.
            if (!blurEnable && !bike.animation.isPlaying && bikeAnim)
            {
                bike.animation.Play();
                bikeAnim = false;
            }
            else if (!bikeAnim && !bike.animation.isPlaying)
                blurEnable = true;
            blur.enabled = blurEnable;
        }
    }

}
