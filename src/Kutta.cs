/*
 * Runs a ground enemy straight at the player on its own height; touching the player or lethal
 * damage kills it. On death its pieces are blasted apart once, the effect shows for half a second,
 * then 10 is reported through BikeControl.ObjectDestroyed and the object is destroyed.
 */
using UnityEngine;

public class Kutta : MonoBehaviour {
	GameObject target;
	public float speed;
	bool exploded;
	bool dead;
	bool damage;
	float curTimer;
	public GameObject[] explosionParticles;
	public GameObject destructionParticle;
	public float health;
	GameObject kutta;
	// Use this for initialization
	void Start () {
		target=GameObject.FindGameObjectWithTag("Player");
		kutta=transform.GetChild(0).gameObject;

	}
	
	// Update is called once per frame
	void Update () {
        if (!dead)
        {
			transform.LookAt (target.transform);
			transform.position = Vector3.MoveTowards (transform.position, new Vector3 (target.transform.position.x, transform.position.y, target.transform.position.z), speed * Time.deltaTime);
			// The run animation restarts only when neither run nor the spawn jump is playing, so
			// the jump started by KuttaSpawn finishes first.
			if(!kutta.animation.IsPlaying("KuttarRun")&&!kutta.animation.IsPlaying("KuttarJump"))
				KuttarRun ();
        }
		else
		{
			if(!exploded)
			{
				Explode();
				exploded=true;
			}
			
			if(curTimer<.5f)
			{
				destructionParticle.active=true;
				curTimer+=Time.deltaTime;
			} 
			else
			{
				target.GetComponent<BikeControl>().ObjectDestroyed(10);
				Destroy(transform.gameObject);
			}	
		}
	
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag ("Player")) 
		{
			dead=true;
			damage=true;
		}
	}
	
	public void TakeDamage(float amount)
	{
		if(health>0)
			health-=amount;
		if(health<=0&&!dead)
		{
			dead=true;
		}
	}
	
	public void Explode()
	{
		kutta.animation.Stop();
		foreach (GameObject g in explosionParticles)
		{
			if(!g.GetComponent<Rigidbody>())
				g.AddComponent<Rigidbody>();
			g.rigidbody.mass=Random.Range(1,10);
			g.rigidbody.useGravity=true;
			g.rigidbody.isKinematic=false;
			g.rigidbody.AddExplosionForce(200,transform.position,0,300);
		}
		// damage is set only by touching the player, so a contact kill also calls ApplyDamage(10)
		// on the player's bike.
		if(damage)
			target.GetComponent<BikeControl>().ApplyDamage(10);
	}

	public void KuttarRun()
	{
		kutta.animation.Play("KuttarRun");
	}
}
