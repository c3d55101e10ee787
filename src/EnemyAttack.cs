using UnityEngine;

[System.Serializable]
public class EnemyAttack : MonoBehaviour {

    public 	Rigidbody		bullet;         //The prefab of the bullet
    public 	float 			bulletSpeed;    //The Speed of the bullet
    float 					coolTimer;      //Amount of time between each bullet
    public float            curTimer;       //The current cooldown for each bullet
    private PlayerHealth    playerHealth;   //Reference to the Player
    private EnemyHealth     enemyHealth;    //Reference to Enemy's health
    private Vector3         rot;            //Current Rotation Vector
    private Quaternion      curRotation;    //Current Rotation towards player
    
	public void Start ()
    {
        // Both timers start at 100, so the first bullet fires on the first Update. The cooldown
        // counts frames, not seconds: one shot every 100 frames.
        coolTimer = 100;
        curTimer = 100;
        bulletSpeed = 200;
        playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerHealth)) as PlayerHealth;
        rot = this.transform.rotation.eulerAngles; //Get the rotation vector
        // Computed once at Start, so Rotate always turns toward this fixed orientation, not toward
        // the player's current position.
        curRotation = Quaternion.Euler(rot.x, 90, rot.z) * transform.rotation;      //Find the quaternion for the current rotation
	}

	public void Update ()
    {
        if (curTimer >= coolTimer)                          //When the cooldown has filled up
        {
            if (curTimer >= coolTimer)
            {
                Rigidbody clone = Instantiate(bullet, transform.position, Quaternion.identity) as Rigidbody;        //Generate the bullet
                clone.velocity = transform.TransformDirection( Vector3.forward * bulletSpeed);     //Move it off at the given speed
                curTimer = 0;       //Reset Cooldown
            }
       }
       else                         //Otherwise the cooldown ticks up
       {
            curTimer++;
       }
	}

    public void Rotate()
    {
        // Slerp clamps t to 1. Below 100 fps, deltaTime * 100 reaches 1 and the turn snaps in one
        // frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, curRotation,Time.deltaTime * 100);     //Rotate towards the target using the given quaterion
    }

}
