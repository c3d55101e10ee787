using UnityEngine;

public class ShowNearTexture : MonoBehaviour {
	public Texture tex;
	public MainMenu show;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Full-screen overlay drawn only while the main menu buttons are visible.
	/// </summary>
	void OnGUI()
	{
		if (show.showGUI)
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), tex);
	}
}
