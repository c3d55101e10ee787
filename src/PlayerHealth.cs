/*
 * Tracks damage. At zero or below it emits particles, then destroys the object after a countdown.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerHealth : MonoBehaviour{
public float health;
private ParticleEmitter particle;
public float deadTimer;
public bool dead;

	public virtual void  Start (){
		health = 100;
		particle = (ParticleEmitter) GetComponentInChildren(typeof(ParticleEmitter));
		dead = false;
		particle.emit = false;
		deadTimer = 60;
	}

	public virtual void  Update (){
		// Counts down once per frame after death, so the object lasts about 60 frames.
		if (dead) if (deadTimer <= 0) Destroy (gameObject); else deadTimer --;
	}
	public virtual void  Damage ( float damage  ){
		health -= damage;
		Debug.Log (health);
		if (health <= 0) {
			// Each hit at zero or below emits again, even when already dead.
			particle.Emit();
			dead = true;
		}
	}
	public virtual void Main ()
	{
	}
}
