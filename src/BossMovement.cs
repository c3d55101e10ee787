/*
 * Drives a four-wheeled boss vehicle along a list of waypoints and handles its damage and death.
 * Update steers by setting inputSteer and inputTorque through NavigateTowardsWaypoint, and
 * FixedUpdate turns those values into wheel torque, braking and steering. Health falls through
 * TakeDamage. Once dead is set, Update runs Explode a single time, then waits deadTimer seconds
 * before reporting a win to NetworkAdmin and destroying itself. The stop flag gates movement and
 * is also raised when the last waypoint is reached.
 */
using UnityEngine;
using System;

[Serializable]
public class BossMovement: MonoBehaviour {
	
	//wheel assignments
	public WheelCollider frontWheel1;
	public WheelCollider frontWheel2;
	public WheelCollider rearWheel1;
	public WheelCollider rearWheel2;
	public float comY;
	public Transform[] waypoints;
	int  currentWaypoint;
	//Math Calculations
	public float engineTorque;

	float inputTorque;
	public float inputSteer;
	public float maxSpeed = 20;

	//Stopping
	public bool stop = true;

	//Damge
	public float health = 100;
	
	public GameObject healthBar;
	
	//Enemy Death
	public bool dead = false;
	float curDeadTimer;
	public float deadTimer = 1.5f;
	
	public GameObject destructionParticle;
	public bool exploded = false;
	
	GameObject target;
	public float time;

	public GameObject[] explosionParticles;
	public GameObject[] disableColliders;
	float bonusTimer;

	
	public virtual void Start () {
		curDeadTimer = 0;
		// Only the height of the centre of mass is replaced by comY. The zero sleep thresholds
		// keep the body from falling asleep while it waits for the player.
		Vector3 com = rigidbody.centerOfMass; com.y = comY; rigidbody.centerOfMass = com;
		rigidbody.sleepAngularVelocity = 0;
		rigidbody.sleepVelocity = 0;
		currentWaypoint = 0;
		dead = false;
		exploded = false;
		time = 0;
		target = GameObject.FindGameObjectWithTag("Player");
	}
	
	public virtual void FixedUpdate () {
		if (!dead)
		{

		if(!stop)
		{
		// Drag grows with speed: at 30 units per second it is 0.01.
		rigidbody.drag = rigidbody.velocity.magnitude/3000;	
		frontWheel1.brakeTorque = 0;
		rearWheel1.brakeTorque = 0;
		frontWheel2.brakeTorque = 0;
		rearWheel2.brakeTorque = 0;
		// Motor torque is cut at maxSpeed and comes back once the body slows below it.
		if(rigidbody.velocity.magnitude < maxSpeed)
		{
		frontWheel1.motorTorque = inputTorque*engineTorque;
		rearWheel1.motorTorque = inputTorque*engineTorque;
		
		frontWheel2.motorTorque = inputTorque*engineTorque;
		rearWheel2.motorTorque = inputTorque*engineTorque;
		}
		else
		{
		frontWheel1.motorTorque = 0;
		rearWheel1.motorTorque = 0;

		frontWheel2.motorTorque = 0;
		rearWheel2.motorTorque = 0;
		}
		
		// inputSteer lies in the range -1 to 1, so the front wheels turn at most 10 degrees either
		// way.
		frontWheel1.steerAngle = 10*inputSteer;
		frontWheel2.steerAngle = 10*inputSteer;
		}
		else
		{
		frontWheel1.motorTorque = 0;
		rearWheel1.motorTorque = 0;
		frontWheel1.brakeTorque = 100;
		rearWheel1.brakeTorque = 100;
		
		frontWheel2.motorTorque = 0;
		rearWheel2.motorTorque = 0;
		frontWheel2.brakeTorque = 100;
		rearWheel2.brakeTorque = 100;
		}
		
		foreach(AnimationState anim in animation)
		{
		// Animations play at a rate of speed times 0.05, so at the default maxSpeed of 20 they run
		// at normal rate.
		anim.speed = rigidbody.velocity.magnitude*0.05f;
		}
		}
	}
	
	public virtual void Update () {


	
	if(!dead)
	{
		if(!stop) 
		{
		// Navigation runs only while the player is more than 20 units ahead. Otherwise inputSteer
		// and inputTorque keep their last values.
		if(PlayerInFront())
			NavigateTowardsWaypoint();
		}
		else
			StopMove();
		
		// bonusTimer counts time spent damaged but still alive, and Explode later passes it to the
		// player's BikeControl.
		if(health < 100 && health >= 0) 
		bonusTimer+=Time.deltaTime;
	}
		//destroy
		
		if(dead)
		{
			// The exploded flag makes the explosion, collider disabling and centre-of-mass reset
			// happen only on the first dead frame.
			if(!exploded)
			{				
			DisableColliders();
			Explode();
			Vector3 com = rigidbody.centerOfMass; com.y = 0; rigidbody.centerOfMass = com;
			dead = true;
			stop = true;
			StopMove();
			exploded = true;
			}
			
			// Until deadTimer has passed, the destruction particles stay on. After that, the win
			// is reported and the object is removed.
			if(curDeadTimer >= deadTimer)
			{	
			((NetworkAdmin)(GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin)))).singleWin = true;
	   				((NetworkAdmin)(GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin)))).SingleGameOver();
			
			
			Destroy(gameObject);	
		
			}
			else
			{
			destructionParticle.active = true;
			curDeadTimer+=Time.deltaTime;
			}
		}
		
	
	}
	public virtual bool PlayerInFront()
	{
		target = GameObject.FindGameObjectWithTag("Player");
		// The dot product with forward is the player's signed distance along the boss's facing
		// axis. A player 25 units ahead returns true, and one behind gives a negative value.
		if(Vector3.Dot(target.transform.position - transform.position,transform.forward) > 20)
			return true;
		else return false;
	}
	public virtual void StopMove()
	{

		
		frontWheel1.brakeTorque = 1000;
		rearWheel1.brakeTorque = 1000;
		frontWheel1.motorTorque = 0;
		rearWheel1.motorTorque = 0;
		
		frontWheel2.brakeTorque = 1000;
		rearWheel2.brakeTorque = 1000;
		frontWheel2.motorTorque = 0;
		rearWheel2.motorTorque = 0;
		

	
	}
	public virtual void NavigateTowardsWaypoint()
	{
	
		
	
		Transform  waypoint = waypoints[currentWaypoint];
		// The waypoint is flattened to the boss's own height before being taken into local space,
		// so relative.x is the sideways offset and relative.z the forward offset.
		Vector3 relative  = transform.InverseTransformPoint( new Vector3(waypoint.position.x, transform.position.y, waypoint.position.z) );
		// The angle compares the boss's forward with the waypoint's reversed forward, so it is
		// zero when the two face opposite ways.
		float angle = Mathf.Acos(Vector3.Dot(transform.forward, -waypoint.transform.forward)) * Mathf.Rad2Deg;
		
		// Above 15 degrees with all wheels on the ground, the body turns kinematic and is spun in
		// place at 300 degrees per second. The sign of the cross product picks the turn direction.
		if(Mathf.Abs(angle) > 15 && frontWheel1.isGrounded && rearWheel1.isGrounded && frontWheel2.isGrounded && rearWheel2.isGrounded)
		{
		rigidbody.isKinematic = true;
		if( !(Vector3.Cross(transform.forward, -waypoint.transform.forward).y >= 0))
		{
		transform.Rotate(-transform.up*300*Time.deltaTime, Space.Self);
		}
		else 
		{
		transform.Rotate(transform.up*300*Time.deltaTime, Space.Self);
		}
		}
		else
		{
		// Leaving the spin restores physics and the comY centre of mass.
		if(rigidbody.isKinematic == true)
		{
		rigidbody.isKinematic = false;
		Vector3 com = rigidbody.centerOfMass; com.y = comY; rigidbody.centerOfMass = com;
		}
		// For a waypoint at local (10, 0, 40), the magnitude is about 41.2, so steer is 0.24 and
		// torque is 40/41.2 minus 0.24, about 0.73. At (30, 0, 40), steer is 0.6, which is 0.5 or
		// more, so torque is a full 1.
		inputSteer = relative.x/relative.magnitude;
		
		if(Mathf.Abs(inputSteer) < 0.5f)
		inputTorque = (relative.z / relative.magnitude) - Mathf.Abs(inputSteer);
		else inputTorque = 1.0f;
		
		// Coming within 50 units advances to the next waypoint. Running past the last one stops
		// the boss and ends the single game with singleWin false.
		if(relative.magnitude < 50)
		{
		currentWaypoint++;

		if(currentWaypoint >= waypoints.Length)
		{
		stop = true;
		
		((NetworkAdmin)(GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin)))).SingleGameOver();
		((NetworkAdmin)(GameObject.Find("NetworkAdmin").GetComponent(typeof(NetworkAdmin)))).singleWin = false;
		}
		}
		}
	}
	
	public virtual void TakeDamage(float amount)

	{
		// Damage is subtracted only while health is positive, so one hit can take it below zero.
		if(health > 0) 
			health -= amount;
			
		// The bar's height is health/200, so full health of 100 gives a scale of 0.5.
		Vector3 scale = healthBar.transform.localScale; scale.y = (health/200); healthBar.transform.localScale = scale;
		
		if(health <= 0 && !dead)
		{ dead = true;
		 
		}
	}
    public virtual void OnCollisionEnter(Collision c)
    {
	    if(c.collider.CompareTag("Player"))
	    {
	  
	    }
	}
	public virtual void DisableColliders()
	{

	}
	public virtual void Explode()
	{		


	
		
	
		
	// Each piece gets a rigidbody and a mesh collider if it lacks them, then an impulse of 25 from
	// the boss's position, with no radius limit and an upwards modifier of 300.
	foreach(GameObject particle in explosionParticles)
	{

	if(!particle.GetComponent(typeof(Rigidbody)))
  			particle.AddComponent(typeof(Rigidbody));
		
	if(!particle.GetComponent(typeof(Collider)))
		particle.AddComponent(typeof(MeshCollider));
	
		// Each piece is given mass 2 and made non-kinematic so the impulse below can move it.
		particle.rigidbody.mass = 2;
   		particle.rigidbody.isKinematic = false;
 		particle.rigidbody.AddExplosionForce(25, new Vector3(transform.position.x, transform.position.y,
    	                                                  transform.position.z), 0, 300.0f, ForceMode.Impulse);

	}
	
	//if the player destroys it, give him some of his battery back.
	((BikeControl)(target.GetComponent(typeof(BikeControl)))).EnemyDestroyed(bonusTimer);

	}
	
	
}
