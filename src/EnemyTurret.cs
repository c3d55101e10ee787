using UnityEngine;

[System.Serializable]
public class EnemyTurret : MonoBehaviour {

    public Rigidbody bullet; //Bullet GameObject that is moving
    public GameObject par; //Parent GameObject
    public float speed; //Bullet Speed
    public GameObject bulletSpawn; //Where the bullet will be instatiated

    //private vars
    private Rigidbody clone; //Randomclone
    /// <summary>
    /// The timer is in seconds via deltaTime, so the turret fires every 3 seconds whichever target
    /// it has.
    /// </summary>
    private float timer; //timer to tick cooldown
    private GameObject target; //Player
    private Vector3 revTarget;

    public bool destObs; //is there a targeted obstacle
    public Vector3 obs; //Hit Obstacle

    public bool destroyed;

    public void Start()
    {
        timer = 0; //Reset Timer
        target = GameObject.FindGameObjectWithTag("Player"); //Look for the player
    }

    public void Update()
    {

        if (!destroyed)
        {

            // With no player found, the else branch runs and aims at obs even if no obstacle was
            // set.
            if (destObs == false && target != null)          //If no obstacle is present and the player is close
            {
                revTarget = target.transform.position;      //Rotate the turret only around the y axis
                // Flattening the target to the turret's height limits it to turning about Y.
                revTarget.y = this.transform.position.y;
                this.transform.LookAt(revTarget);           //Look at the player
                if (timer < 3) //If the cooldown timer is under the required time
                {
                    timer += Time.deltaTime; //Tick down the cooldown
                }
                else    //Cooldown has run out
                {
                    Fire();                 //FIre the turret
                    timer = 0;              //Reset the timer
                }
            }
            else     //Obstacle in front of you
            {
                // LookAt toward the obstacle is a full 3D aim, so the turret can tilt here.
                this.transform.LookAt(obs); //Look at the obstabcle
                    if (timer < 3) //If the cooldown timer is under the required time
                    {
                        timer += Time.deltaTime; //Tick down the cooldown
                    }
                    else    //Cooldown has run out
                    {
                        Fire();                 //FIre the turret
                        timer = 0;              //Reset the timer
                    }
            }
        }
        
    }

    public void Fire()
    {
        // The bullet spawns at the turret's own transform and orientation.
        clone = Instantiate(bullet, transform.position, transform.rotation) as Rigidbody; //The Bullet has been fired

        (clone.gameObject.GetComponent(typeof(Bullet)) as Bullet).parent = par; //Give it Parent GameObject
        // The prefab must carry a Bullet component. Its speed overwrites this field on every shot.
        speed = (clone.gameObject.GetComponent(typeof(Bullet)) as Bullet).speed; //Move at this speed

        // The default ForceMode applies force over a single step, so launch velocity depends on
        // the bullet's mass.
        clone.AddForce(this.transform.forward * speed); //Add Force to it
        
    }
}
