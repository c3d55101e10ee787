/*
 * Stretches a quad into a band across an orthographic camera and scrolls its texture sideways by
 * 0.06 per second.
 */
using UnityEngine;
public class DustAnim : MonoBehaviour {
	public float offset;
	public float localSpeed;
	public float speed;
	public float height;
	public float width;
	public UnityEngine.Camera cam;
	// Use this for initialization
	void Start () {
		offset = 0;
		height=cam.orthographicSize*.21f;
		width=height*Screen.width/Screen.height;
		Vector3 scale=transform.localScale;
		scale.x=width;
		transform.localScale=scale;
		scale=transform.localScale;
		scale.z=height;
		transform.localScale=scale;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Sizing repeats every frame so it follows camera and screen changes; with
		// orthographicSize 10 on 1920x1080, height is 2.1 and width 2.1 × 1920 / 1080 ≈ 3.73.
		height=cam.orthographicSize*.21f;
		width=height*Screen.width/Screen.height;
		Vector3 scale=transform.localScale;
		scale.x=width;
		transform.localScale=scale;
		scale=transform.localScale;
		scale.z=height;
		transform.localScale=scale;
		offset+=Time.deltaTime*.06f;
		renderer.material.mainTextureOffset=new Vector2(offset,0);
	}
}
