using UnityEngine;

public class BossFire : MonoBehaviour {
	
	GameObject target;
	public Rigidbody bullet; // The bullet that the player shoots
	public float fireTime; //variable to get the fire delay
	private float curTime; // The timer variable
	private float speed; // To get the speed of the energy blast to use when fired
	public Transform[] weapons; // an array of wepons to store the transform values of the polySurface gameObject
	public GameObject par;
	private BossMovement bossMove;
	
	// Use this for initialization
	void Start () {
	
		target = GameObject.FindGameObjectWithTag("Player");
		bossMove = (BossMovement)par.GetComponent(typeof(BossMovement));
		curTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Aiming and the fire timer both pause once the boss is dead.
		if(!bossMove.dead){
		transform.LookAt(target.transform);
		if(curTime >= fireTime){
			//Fire
			Fire();
			curTime = 0;
			// Integer Random.Range excludes the upper bound, so the next delay is 3, 4 or 5
			// seconds.
			fireTime = Random.Range(3,6);	//Randomising the interval
		}else{
			curTime += Time.deltaTime;
		}
	}
	}
	
	public void Fire(){
		
	
		// Declaring a bullet
		Rigidbody bulletClone = null;
		// One bullet per weapon, pushed along that weapon's forward axis with the speed from the
		// bullet's own Bullet component.
		foreach(Transform weap in weapons)
		{
			// Instantiate 
			bulletClone = (Rigidbody)Instantiate(bullet,weap.position,weap.rotation);
			((Bullet)bulletClone.gameObject.GetComponent(typeof(Bullet))).parent = par;
			// Get the speed of the energy blast
			speed = ((Bullet)bulletClone.gameObject.GetComponent(typeof(Bullet))).speed;
			// Shooting
			bulletClone.AddForce(weap.forward*speed);
		}
		
	}
}
