/*
 * Flies an enemy toward the Player-tagged object and, once dead, blows its pieces apart with
 * physics, shows a destruction effect for two seconds and destroys itself. Death comes from
 * TakeDamage or from touching Terrain, and only the first path reports 20 through
 * BikeControl.ObjectDestroyed.
 */
using UnityEngine;

public class AirWolf : MonoBehaviour {
	GameObject target;
	public float speed;
	public float minDistance;
	bool dead;
	float curTimer;
	bool exploded;
	public GameObject[] explosionParticles;
	public GameObject destructionParticle;
	public float health=150;
	Vector3 localPos;
	Vector3 globalPos;
	public bool playerDamage=true;
	// Use this for initialization
	void Start () {
	target=GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(!dead){
			transform.LookAt(target.transform);
			// The player's position is taken into local space, pushed minDistance further along
			// local z, which faces the player after LookAt, and turned back into world space: an
			// aim point beyond the player, approached at the current height.
			localPos=transform.InverseTransformPoint(target.transform.position);
			localPos.z+=minDistance;
			globalPos=transform.TransformPoint(localPos);
			if(Vector3.Distance(transform.position,target.transform.position)>minDistance)
			transform.position=Vector3.MoveTowards(transform.position,new Vector3(globalPos.x,transform.position.y,globalPos.z),speed*Time.deltaTime);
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
				destructionParticle.active=true;
				curTimer+=Time.deltaTime;
			} 
			else
			{
				Destroy(transform.gameObject);
			}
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
		foreach (GameObject g in explosionParticles)
		{
			if(!g.GetComponent<Rigidbody>())
				g.AddComponent<Rigidbody>();
			g.rigidbody.mass=Random.Range(2,10);
			g.rigidbody.useGravity=true;
			g.rigidbody.isKinematic=false;
			g.rigidbody.AddExplosionForce(100,new Vector3(transform.position.x,transform.position.y,transform.position.z),0,300);
		}
		if(playerDamage)
			target.GetComponent<BikeControl>().ObjectDestroyed(20);
	}


	void OnTriggerEnter(Collider c)
	{
		if(c.CompareTag("Terrain"))
		{
			Debug.Log (c.name);
			playerDamage=false;
			TakeDamage (health);
		}
	}
}
