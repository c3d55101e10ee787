/*
 * Shows the main menu: a splash hidden on the first frame, a random background, and single player
 * and exit buttons. Choosing single player wakes the NetworkAdmin object found and disabled in
 * Awake, marks the match Single and starts loading level 1 asynchronously; OnGUI then hides the
 * buttons and shows the level select screen.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public GUISkin buttonSkin;
	public float buttonWidth;
	public float buttonHeight;
	public string soundLabel;
	public bool play;
	public bool soundOn;
	GameObject admin;
	AsyncOperation async;
	public bool showGUI;
	public GameObject levelSelectScreen;
	public GUITexture background;
	public Texture tex1;
	public Texture tex2;
	public GameObject dust;
	public GameObject splash;
	public bool splashActive=true;
	public float splashTimer;
	public bool once;
	NetworkAdmin adminScript;
	
	void Awake()
	{
		admin = GameObject.Find("NetworkAdmin");
		adminScript=(NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin));
		admin.active = false;
	}
	
	void Start()
	{
		buttonWidth = Screen.width / 2.6f;
		// Integer division: a 1080-pixel screen gives buttons 67 pixels high, and on 1920 pixels
		// they are about 738 wide.
		buttonHeight = Screen.height / 16;
		play = false;
		soundOn = !audio.mute;
		// A range symmetric around zero gives each background about an even chance.
		if(Random.Range(-1.0f,1.0f)<0)
			background.texture=tex1;
		else
			background.texture=tex2;
	}
	
	void Update()
	{
		if(!once)
		{
			splashActive=false;
			splash.SetActive(false);
			showGUI = true;
			once=true;
			dust.SetActive(true);
		}
	}
	
	void OnGUI()
	{
		if (!splashActive) {
				if (showGUI) {
				if (soundOn)
						soundLabel = "On";
				else
						soundLabel = "Off";
						GUI.skin = buttonSkin;
						GUI.skin.button.fontSize = Screen.height / 35; // for drawing custom buttons
				// The buttons are drawn only before play is set and when the match type is not
				// Multi.
				if (!play && adminScript.matchType!="Multi") {
							
						if (GUI.Button (new Rect ((Screen.width - buttonWidth) / 1.05f, Screen.height / 3.15f, buttonWidth, buttonHeight), "single player")) {
								SinglePlayer ();
						} 
						//exit
				if (GUI.Button (new Rect ((Screen.width - buttonWidth) / 1.15f, Screen.height / 2.3f, buttonWidth, buttonHeight), "exit")) {
								Application.Quit ();
						} 
				} 
			}
				if (async != null) {
						showGUI = false;
						if (!levelSelectScreen.active)
								levelSelectScreen.active = true;
						
				}
					
		}

	}

	
	
	public void SinglePlayer()
	{
		admin.GetComponent<NetworkAdmin>().matchType="Single";
		admin.active = true;
		admin.GetComponent<NetworkAdmin>().loadedLevel=1;
		async = Application.LoadLevelAsync(1);
	}
}
