/*
 * Once timer passes 5 seconds, swaps the renderer's main texture between array[0] and array[1].
 * Start sets the first texture and a mobile vertex-colored shader.
 */
using UnityEngine;

[System.Serializable]
public class Railgun : MonoBehaviour
{
	public Texture[] array;
	public float timer;
	public int curTex;

	public void Start()
	{
		curTex = 0;
		renderer.material.mainTexture = array[curTex];
		renderer.material.shader = Shader.Find("Mobile/Vertex Colored");
		timer = 0;
	}

	public void Update()
	{
		if (timer > 5)
		{
			if (curTex == 0)
				curTex = 1;
			else
				curTex = 0;

			renderer.material.mainTexture = array[curTex];

			timer = 0;
		}
		else
			timer += Time.deltaTime;
	}
}
