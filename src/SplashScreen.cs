/*
 * Plays the attached animation on start, and loadLevel loads the scene at build index 1 when
 * called.
 */
using UnityEngine;

[System.Serializable]
public class SplashScreen : MonoBehaviour
{
	public int startTimer;
	public int endTimer;
	private GUITexture texture;

	public void OnGUI()
	{
	}

	public void Start()
	{
		animation.Play();
	}

	public void loadLevel()
	{
		Application.LoadLevel(1);
	}

	public void Update()
	{
	}
}
