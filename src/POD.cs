/*
 * Runs a turret pod that drops in on start and, once Fire has been called, shoots bullets at
 * intervals while the player is within range. When dead it explodes its pieces once, plays sound
 * and effect for two seconds, frees its PODSpawn slot, reports 10 through
 * BikeControl.ObjectDestroyed and destroys its parent object.
 */
using UnityEngine;

public class POD : MonoBehaviour {
	public PODSpawn podSpawn;
	bool fire;
	public Rigidbody bullet;
	public Transform bulletSpawn;
	Rigidbody clone;
	public GameObject par;
	float speed;
	float curTime;
	public float timer;
	public Transform spawnPos;
	public float health=100;
	public bool dead;
	bool exploded;
	float curTimer;
	public GameObject[] explosionParticles;
	public GameObject destructionParticle;
	GameObject target;
	public float range;
	// Use this for initialization
	void Start () {
		Drop();
		target=GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(!dead)
			{
			if(Vector3.Distance(transform.position,target.transform.position)<range)
				{
				if(fire)
					{
					// curTime counts to timer between shots and restarts at zero after each; it
					// only advances while the player is in range and firing is on.
					if(curTime<timer)
						{
						curTime+=Time.deltaTime;
						}
					else
						{
						clone=(Rigidbody)Instantiate(bullet,bulletSpawn.position,bulletSpawn.rotation);
						((Bullet)clone.gameObject.GetComponent(typeof(Bullet))).parent=par;
						speed=((Bullet)clone.gameObject.GetComponent(typeof(Bullet))).speed;
						clone.AddForce(bulletSpawn.forward*speed);
						curTime=0;
						}
					}
				} 
			}
		else
			{
			if(!exploded)
				{
				Explode();
				exploded=true;
				}
			
			if(curTimer<2)
				{
					if(!audio.isPlaying)
						audio.Play();
					destructionParticle.active=true;
					curTimer+=Time.deltaTime;
				}
			else 
				{
					// Clearing booked lets PODSpawn place a new pod on this spot the next time it
					// is armed; spawnPos is set by PODSpawn when it creates the pod.
					spawnPos.gameObject.GetComponent<POSBook>().booked=false;
					target.GetComponent<BikeControl>().ObjectDestroyed(10);
					Destroy(transform.parent.gameObject);
				}
			}

	}
	
	public void Drop()
	{
		animation.Play("PODDrop");
	}
	
	public void Load()
	{
		animation.Play("PODLoad");
	}
	
	public void Fire()
	{
		animation.Play("PODFire");
		fire=true;
	}
	
	public void TakeDamage(float amount)
	{
		if(health>0)
			health-=amount;
		if(health<=0&&!dead)
			dead=true;
		
	}
	
	public void Explode()
	{
		foreach (GameObject g in explosionParticles)
		{
			if(!g.GetComponent<Rigidbody>())
				g.AddComponent<Rigidbody>();
			g.rigidbody.mass=2;
			g.rigidbody.useGravity=true;
			g.rigidbody.isKinematic=false;
			g.rigidbody.AddExplosionForce(100,new Vector3(transform.position.x,transform.position.y,transform.position.z),0,300);
		}
	}
}
