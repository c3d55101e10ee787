/*
 * Drives a walking enemy: it plays a spawn animation, walks at the Player-tagged object while move
 * is set, and once dead shows its destruction effect for two seconds, reports 50 through
 * BikeControl.ObjectDestroyed and destroys its parent object.
 */
using UnityEngine;

public class AgedRobot : MonoBehaviour {
	GameObject target;
	public float speed;
	public bool move;
	public float health=100;
	bool dead;
	float curTimer;
	public GameObject destructionParticle;
	public GameObject disappear;
	public GameObject[] laser;
	public float comY;
	Vector3 lookAt;
	// Use this for initialization
	void Start () {
		Drop ();
		move = false;
		target=GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(!dead)
		{
			// Movement halts only at an exact overlap with the target, since any positive distance
			// keeps it walking.
			if (move && Vector3.Distance(transform.position,target.transform.position)>0) 
			{
				animation.Play("AgedRobotWalk");
				transform.position = Vector3.MoveTowards (transform.position, target.transform.position, speed * Time.deltaTime);
			} 
		 }
		else
		{
			if(curTimer<2)
			{
				destructionParticle.active=true;
				curTimer+=Time.deltaTime;
			} 
			
			else
			{
				target.GetComponent<BikeControl>().ObjectDestroyed(50);
				Destroy(transform.parent.gameObject);
			}
		}
			
	}

	public void Drop()
	{
		animation.Play("AgedRobotSpawn");
	}

	public void TakeDamage(float amount)
	{
		// Damage subtracts only while health is positive; with 100 health, hits of 60 then 60
		// leave 40, then -20, which marks it dead once and hides lasers and body.
		if(health>0)
			health-=amount;
		if(health<=0&&!dead)
		{
			dead=true;
			foreach (GameObject g in laser)
			{
				g.SetActive(false);
			}
			disappear.renderer.enabled = false;
		}
	}

	public void StartMove()
	{

		move = true;
		// Only the y of the rigidbody's centre of mass is replaced by comY.
		Vector3 com=rigidbody.centerOfMass;
		com.y=comY;
		rigidbody.centerOfMass=com;

		Debug.Log ("StartMove");
	}

	public void StopMove()
	{
		move = false;
	}

	public void Jump()
	{
		animation.Play("AgedRobotJump");

	}

	public void Idle()
	{
		animation.Play("AgedRobotIdle");
	}
}
