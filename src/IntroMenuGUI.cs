/*
 * Two-stage main menu drawn with immediate-mode GUI. The first screen draws four button textures
 * and hit-tests mouse clicks against their rectangles. Play switches to a level list, where each
 * button starts an asynchronous scene load. Once a load is under way, a loading box covers the
 * screen until the scene changes.
 */
using System;
using UnityEngine;

[Serializable]
public class IntroMenuGUI : MonoBehaviour
{
    public string[] levelNames;
    public GUISkin menuskin;
    public Texture2D playButton;
    public Texture2D optionsButton;
    public Texture2D creditButton;
    public Texture2D exitButton;
    public GUISkin loadingLevelSkin;
    public bool selectLevelBool;
    public GUISkin selectLevelSkin;
    public AsyncOperation async;
    [NonSerialized]
    public static Rect menuBackground = new Rect(0f, 0f, Screen.width, Screen.height);
    [NonSerialized]
    public static Rect selectLevelBackground = new Rect(0f, 0f, Screen.width, Screen.height);
    public bool showGUI;
    public float buttonWidth;
    public float buttonHeight;

    public virtual void OnGUI()
    {
        if (showGUI)
        {
            GUI.skin = menuskin;
            GUI.Box(menuBackground, " ");
            // Buttons sit at x = Screen.width - 1.25 * buttonWidth, and the falling divisors place
            // them top to bottom. At 800x450, buttonWidth is 200 and buttonHeight is 50, so x is
            // 550, play's y is 400 / 1.75 ≈ 228.6 and exit's y is 400 / 1.1 ≈ 363.6.
            Rect playButtonRect = new Rect(Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.75f, buttonWidth * 0.9f, buttonHeight);
            Rect optionsButtonRect = new Rect(Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.45f, buttonWidth, buttonHeight);
            Rect creditButtonRect = new Rect(Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.25f, buttonWidth, buttonHeight);
            Rect exitButtonRect = new Rect(Screen.width - buttonWidth * 1.25f, (Screen.height - buttonHeight) / 1.1f, buttonWidth * 0.8f, buttonHeight);
            GUI.DrawTexture(playButtonRect, playButton);
            GUI.DrawTexture(optionsButtonRect, optionsButton);
            GUI.DrawTexture(creditButtonRect, creditButton);
            GUI.DrawTexture(exitButtonRect, exitButton);
            // The textures are not GUI buttons, so clicks are polled here;
            // Event.current.mousePosition is in GUI coordinates, matching the rectangles.
            if (Input.GetMouseButtonDown(0))
            {
                // Play hides the first screen and shows the level list in later OnGUI calls.
                if (playButtonRect.Contains(Event.current.mousePosition))
                {
                    selectLevelBool = true;
                    showGUI = false;
                }
                else if (!optionsButtonRect.Contains(Event.current.mousePosition)
                         && !creditButtonRect.Contains(Event.current.mousePosition)
                         && exitButtonRect.Contains(Event.current.mousePosition))
                {
                    Application.Quit();
                }
            }
        }
        else if (selectLevelBool)
        {
            GUI.skin = selectLevelSkin;
            GUI.Box(selectLevelBackground, " ");
            // Each level button loads build scene 1, 2 or 3 in order of levelNames and clears
            // selectLevelBool, so the list stops drawing.
            if (GUI.Button(new Rect(buttonWidth / 2, (Screen.height - buttonHeight) / 2.1f, buttonWidth * 0.9f, buttonHeight), levelNames[0]))
            {
                async = Application.LoadLevelAsync(1);
                selectLevelBool = false;
            }
            if (GUI.Button(new Rect(buttonWidth / 2, (Screen.height - buttonHeight) / 1.6f, buttonWidth * 0.9f, buttonHeight), levelNames[1]))
            {
                async = Application.LoadLevelAsync(2);
                selectLevelBool = false;
            }
            if (GUI.Button(new Rect(buttonWidth / 2, (Screen.height - buttonHeight) / 1.3f, buttonWidth * 0.9f, buttonHeight), levelNames[2]))
            {
                async = Application.LoadLevelAsync(3);
                selectLevelBool = false;
            }
        }
        // async stays set once a load starts, so this overlay draws on every OnGUI until the scene
        // is replaced.
        if (async != null)
        {
            Rect position = new Rect(0f, 0f, Screen.width, Screen.height);
            GUI.skin = loadingLevelSkin;
            GUI.Box(position, " ");
        }
    }

    public virtual void Start()
    {
        showGUI = true;
        // Integer screen sizes make these divisions truncate; a width of 801 gives 200.
        buttonWidth = Screen.width / 4;
        buttonHeight = Screen.height / 9;
        selectLevelBool = false;
        // Start replaces any inspector list, and the level buttons read indices 0 to 2 only.
        levelNames = new string[]
        {
            "Practice",
            "Citystreets",
            "Mountain Drift"
        };
    }

    public virtual void Update()
    {
    }
}
