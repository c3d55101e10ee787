/*
 * Handles a projectile's end of life, either on impact or when its lifeTime runs out. Each ending
 * hides the mesh, shows the optional explosion, destroys the object after 0.5 seconds and freezes
 * it as kinematic. Solid collisions hit anything except the shooter, other bullets and objects
 * with player tags. Trigger contacts apply damage: BikeControl.Attack for the player, or
 * TakeDamage on the matching component for each enemy tag.
 */
using UnityEngine;


using System;
[Serializable]
public class Bullet: MonoBehaviour {
	
	public float damage;
	public GameObject parent;
	public float lifeTime;

	float curTime;
	
	GameObject opponent;
	BikeControl damageScript;
	public ParticleEmitter explosion;
	
	public float speed;
	
		public EnemyBikeAIPhyx enemyDamage;
		public BossMovement bossDamage;
		public POD podDamage;
		public AgedRobot robotDamgae;
		public Kutta kuttaDamage;
		public AirWolf airwolfDamage;
		public AudioClip sound;
		
		public virtual void Start () {
		curTime = 0;
		// The explosion stays hidden until the bullet ends.
		if(explosion != null)
		explosion.active = false;
		if(this.audio.clip)
		audio.Play();
		}
		
		public virtual void Update () {
		// Once lifetime runs out, this branch repeats every frame until the delayed Destroy
		// removes the object.
		if(curTime < lifeTime) 
		{
		curTime+=Time.deltaTime;
		}
		else
		{
		if(explosion != null)
		explosion.active = true;
		
		
		// When the bullet has no renderer of its own, its first child's renderer is hidden
		// instead.
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		// The half-second delay leaves time for the explosion and hit sound, and making the body
		// kinematic stops the bullet where it is.
		Destroy(gameObject, 0.5f);
		rigidbody.isKinematic = true;
		}
	}

	
	public virtual void OnCollisionEnter(Collision c)
	{
	
	opponent = c.gameObject;

		// The player is excluded here because player hits are handled by the trigger path.
		if(opponent != parent && opponent.tag != "Bullet" && opponent.tag != "Player" && opponent.tag != "playerColliderLvl1" && opponent.tag != "playerColliderLvl2")
		{

		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		}
		
		
		
	}
	public virtual void OnTriggerEnter(Collider c)
	{
	opponent = c.gameObject;
	// The else-if chain below belongs to the inner if, so every branch requires that the contact
	// is not the shooter.
	if(opponent != parent)
	if(opponent.CompareTag("Player"))
		{
		damageScript = (BikeControl)(opponent.GetComponent(typeof(BikeControl)));
		damageScript.Attack(opponent, damage);
		
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		}
	else if(opponent.CompareTag("EnemyBike"))
		{
			// Bullets fired by an enemy bike do not damage other enemy bikes, but they still end
			// on contact.
			if(!parent.CompareTag("EnemyBike"))
			{
			enemyDamage = (EnemyBikeAIPhyx)(opponent.GetComponent(typeof(EnemyBikeAIPhyx)));
			enemyDamage.TakeDamage(damage);
			}
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		}
		else if(opponent.CompareTag("Boss"))
		{

		bossDamage = (BossMovement)(opponent.GetComponent(typeof(BossMovement)));
		bossDamage.TakeDamage(damage);
		
		
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		
		}
		
		else if(opponent.CompareTag("POD"))
		{

		podDamage = (POD)(opponent.GetComponent(typeof(POD)));
		podDamage.TakeDamage(damage);
		
		
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		
		}
		
		else if(opponent.CompareTag("Robot"))
		{

		robotDamgae = (AgedRobot)(opponent.GetComponent(typeof(AgedRobot)));
		robotDamgae.TakeDamage(damage);
				
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		
		}
		
		else if(opponent.CompareTag("Kutta"))
		{

		kuttaDamage = (Kutta)(opponent.GetComponent(typeof(Kutta)));
		kuttaDamage.TakeDamage(damage);
			
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;

		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		
		}
		
		else if(opponent.CompareTag("Airwolf"))
		{

		airwolfDamage = (AirWolf)(opponent.GetComponent(typeof(AirWolf)));
		airwolfDamage.TakeDamage(damage);
				
		if(renderer)
		renderer.enabled = false;
		else 
		transform.GetChild(0).renderer.enabled = false;
		
		this.audio.PlayOneShot(sound);
		
		if(explosion != null)
		explosion.active = true;
		
		

		Destroy(gameObject, 0.5f);
		
		rigidbody.isKinematic = true;
		
		}
		
		
		
	}
	
	
}
