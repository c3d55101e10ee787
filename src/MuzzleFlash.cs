/*
 * Animates a muzzle flash: Fire gives it a random size and restarts a timer. Update then swaps
 * textures every 0.05 seconds until 0.2 seconds pass, and texs[0] is shown whenever no flash is
 * running.
 */
using System;
using UnityEngine;

[Serializable]
public class MuzzleFlash : MonoBehaviour
{
	public Texture[] texs;
	private float timer;
	public bool fire;
	public float scale;

	public void Start ()
	{
		fire = false;
	}
	
	public void Fire ()
	{
		// Uniform scale between 0.02 and 0.05, so each shot looks slightly different.
		scale = UnityEngine.Random.Range (0.02f, 0.05f);
		transform.localScale = new Vector3 (scale, scale, scale);
		this.renderer.material.mainTexture = texs[0];
		timer = 0;
		fire = true;
	}
	
	public void Update ()
	{
		if (fire) {
			// texs must hold at least three textures for these steps.
			if ((timer > 0.05f) && (timer <= 0.1f)) {
				this.renderer.material.mainTexture = texs[1];	
			} else if ((timer > 0.1f) && (timer <= 0.15f)) {
				this.renderer.material.mainTexture = texs[2];	
			} else if ((timer > 0.15f) && (timer <= 0.2f)) {
				this.renderer.material.mainTexture = texs[2];	
			} else if ((timer > 0.2f)) {
				timer = 0;
				fire = false;
			}
			timer += Time.deltaTime;
		} else {
			this.renderer.material.mainTexture = texs[0];
		}
	}
}
