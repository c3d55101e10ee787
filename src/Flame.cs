/*
 * Runs a flame emitter in a loop and applies 1 damage to the player's BikeControl for each
 * particle collision with the player.
 */
using UnityEngine;

public class Flame : MonoBehaviour {
	GameObject target;
	ParticleEmitter flame;
	float curTimer;
	public float timer;
	public float maxTimer;

	// Use this for initialization
	void Start () {
		target=GameObject.FindGameObjectWithTag("Player");
		flame=(ParticleEmitter)GetComponent(typeof(ParticleEmitter));

	}
	
	// Update is called once per frame
	void Update () {
	
		// With timer 2 and maxTimer 5, flame and sound run for 2 seconds, stop for 3, then the
		// count restarts.
		if(curTimer<timer)
		{
			if(!audio.isPlaying)
				audio.Play();
			flame.emit=true;
		}
		else if(curTimer<maxTimer)
		{
			if(audio.isPlaying)
				audio.Stop();
			flame.emit=false;
		}
		else
			curTimer=0;
		curTimer+=Time.deltaTime;
	}
	
	void OnParticleCollision(GameObject other) {
		if(other.CompareTag("Player"))
			target.GetComponent<BikeControl>().ApplyDamage(1);

	}
	
}
