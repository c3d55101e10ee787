/*
 * Stores a Rigidbody and GUI skin and sizes buttons at Start, but OnGUI draws nothing.
 */
using UnityEngine;

public class Boost : MonoBehaviour {
	public Rigidbody body;
	public GUISkin skin;
	private float buttonWidth, buttonHeight;
	void OnGUI()
	{
		
	}
	void Start () {
		// Integer division: with a width of 1280 this gives 213, not 213.33.
		buttonWidth = Screen.width/6;
		buttonHeight = Screen.height/10;
	}
	
	void Update () {
	
	}
}
