using UnityEngine;

[System.Serializable]
public class EnemyHealth : MonoBehaviour {

    public	float 				health;
    ParticleEmitter             particle;
    public  float               deadTimer;
    public  bool                dead;
	
	// Use this for initialization
	public void Start ()
    {
		health = 100;
        // A ParticleEmitter must exist on this object or a child, or Start throws on the next
        // line.
        particle = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;  //Getting the particle reference
        dead = false;
        particle.emit = false;                                  //Particle is off
        // deadTimer counts Update calls: the wreck lasts 60 frames after death.
        deadTimer = 60;
	}
	
	// Update is called once per frame
	public void Update ()
    {
	    if(dead == true)
		{
            if (deadTimer <= 0)                                 //Time is out
            {
                Destroy(this.gameObject);                       //Allow wreackage to blow up and resolve itself
            }
            else
            { deadTimer -= 1; }                                 //Tick time
		}
	}

    public void Damage(float damage)
    {
        // There is no floor or dead check. Hits after death lower health further and emit
        // particles again.
        health -= damage;                                       //Take the amount of damage the enemy received and subtract
        Debug.Log(health);
		if(health <= 0)
		{
            particle.Emit();                                    //Turn on the particle
            dead = true;                                        //It's dead jim
		}
    }
}
