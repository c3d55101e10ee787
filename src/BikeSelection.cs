/*
 * Runs a bike-choosing screen with immediate-mode GUI. Start shows only the first entry of bikes
 * and hides the object named "NetworkAdmin". The arrow buttons move selectedBike within the array
 * and show only that bike. Select turns that object back on, puts its matching bike into avatar0
 * and starts loading its loadedLevel asynchronously.
 */
using UnityEngine;

public class BikeSelection : MonoBehaviour {

	private GameObject admin;
 	private NetworkAdmin adminScript;
	public GameObject[] bikes;
	public int selectedBike;	
	public GUISkin skin;

	public Texture loadingScreen;
	
	// The asynchronous handle
	private AsyncOperation async;
	
	void OnGUI()
	{
        GUI.skin = skin;
		// async stays null until Select is pressed; from then on every OnGUI call draws only the
		// loading texture.
		if (async != null) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen);
		} else {
			GUILayout.BeginArea(new Rect(Screen.width * 0.42f, Screen.height * 0.9f, Screen.width, Screen.height * 0.1f));
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("<<<<")) {
				// Stops at 0, so pressing at the first bike just shows it again.
				if (selectedBike > 0)selectedBike--;
				for (int i = 0; i < bikes.Length; i++) bikes[i].active = false;
				bikes[selectedBike].active = true;
			}
			
			// The button is drawn even without admin, but pressing it does nothing when no
			// "NetworkAdmin" object was found in Start.
			if(GUILayout.Button("Select") && admin != null) {
                admin.active = true;
                adminScript = (NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin));
                // The same index is used in NetworkAdmin's own bikes list, so that list must have
                // at least as many entries as this array.
                adminScript.avatar0 = adminScript.bikes[selectedBike];
				// GameObject.Find only returns active objects, so this lookup only works because
				// admin was reactivated two lines above.
				async = Application.LoadLevelAsync(((NetworkAdmin)GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin))).loadedLevel);
			}
			
			if(GUILayout.Button(">>>>")) {
				if (selectedBike < bikes.Length - 1)selectedBike++;
				for (int i = 0; i < bikes.Length; i++) bikes[i].active = false;
				bikes[selectedBike].active = true;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}
	void OnMouseDown()
	{
		
	}
	// Use this for initialization
	void Start () {
		selectedBike = 0;
		for (int i = 0; i < bikes.Length; i++) bikes[i].active = false;
		bikes[selectedBike].active = true;
		admin = GameObject.Find("NetworkAdmin");
		// Hidden here; admin keeps the reference, because Find could not locate it again while it
		// is inactive.
		if (admin != null) admin.active = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
