using UnityEngine;

/// <summary>
/// Wheel-collider bike that drives toward waypoint transforms and stops to attack the player. When
/// killed it explodes, burns for deadTimer seconds, then destroys itself.
/// </summary>
[System.Serializable]
public class EnemyBikeAIPhyx : MonoBehaviour {

    public GameObject[] explosionParticles;
    UnityScript.Lang.Array expRB;
    public GameObject turret;
    public WheelCollider    frontWheel1, rearWheel1;           //The wheel collider, needs two

    public float comY;                                      //Center Of Mass
    public Transform[] waypoints;                           //Transforms array for the waypoints in the level
    private int currentWaypoint;                            //The current waypoint the enemy within the array


    public  float       engineTorque;                       //Engine power
    private float       inputTorque;                        //Value between 1 to -1 representing how much we want to move
    public  float       inputSteer;                         //Value between 1 to -1 representing how much we want to steer
    public  float        maxSpeed = 20;                     //The speed limit of the vehicle
    public  bool         stop = true;                       //If stop boolean true, car stops
    public  float         health= 100;                      //Health of the enemy
    public  GameObject  healthBar;                          //Reference to the GameObject of the healthbar

    public  bool        dead;                               //True if enemy is dead
    private float       curDeadTimer;                       //When the initial death bool is true. Used to time out
    public	float       deadTimer;                          //Time for the car to 'burn' before it finally dsappears

    public  GameObject	destructionParticle;                //Destruction Particle to show when the enemy dies
    public  bool        exploded;                           //If the enemy exploded, gameobject fades out

    public  GameObject  admin;                              //Reference to the network admin file
    public  GameObject  target;                             //Reference to the Player
    public  EnemyTurret enemyTurret;                        //Reference to the Enemy's Turret

    public GameObject[] disableColliders;                 //Colliders to disable upon death


    private float bonusTimer;

    public bool loopTrack;
    public float wayDist;

    public void Start()
    {
        // The turret is hidden at start. FixedUpdate shows it within 300 units of the player, and
        // nothing here hides it again.
        turret.SetActive(false);                            //Turret to be hidden until near the player
        curDeadTimer = 0;                                   //Timer before wreckage disappears
        Vector3 centerOfMass = this.rigidbody.centerOfMass;
        // comY replaces only the Y of the physics-computed local center of mass. Setting it again
        // in NavigateTowardsWaypoint restores it after death resets it to 0.
        centerOfMass.y = comY;                              //Set the center of mass
        this.rigidbody.centerOfMass = centerOfMass;
        // Zero sleep thresholds keep the rigidbody from sleeping at low speed, so wheel torque
        // keeps taking effect.
        this.rigidbody.sleepAngularVelocity = 0;
        this.rigidbody.sleepVelocity = 0;

        currentWaypoint = 0;                                //Current waypoint is 0
        dead = false;
        exploded = false;                                    //just because its dead doesn't mean it immediately becomes false

        admin = GameObject.Find("NetworkAdmin");    
        target = GameObject.FindGameObjectWithTag("Player");
    }



 

    public void FixedUpdate()                       //Physics system handling
    {
        // NetworkAdmin is found by name in Start. Without it, every physics step throws.
        if ((admin.GetComponent(typeof(NetworkAdmin)) as NetworkAdmin).pause == false)      //If the game isn't paused
        {
            if (Vector3.Distance(this.transform.position, target.transform.position) < 300)       //If the enemy bike is close enough to the player
            {
                turret.SetActive(true);                                                     //Activate turret to shoot at the player
            }

            if (dead == false)                                                              //If enemy not dead
            {
                if (stop == false)                                                          //If not stopped
                {
                    // Drag grows with speed: 30 units per second gives 0.1, 60 gives 0.2.
                    this.rigidbody.drag = (this.rigidbody.velocity.magnitude / 300);        //Simulate drag at higher speed
                    frontWheel1.brakeTorque = 0;                                            //Release the brakes
                    rearWheel1.brakeTorque = 0;                                             //Release the brakes

                    // Torque is cut once speed reaches maxSpeed (20 by default). inputTorque is
                    // set each frame by NavigateTowardsWaypoint.
                    if (this.rigidbody.velocity.magnitude < maxSpeed)                       //Check speed limit
                    {
                        frontWheel1.motorTorque = (inputTorque * engineTorque);              //Move at this toque speed
                        rearWheel1.motorTorque = (inputTorque * engineTorque);               //Move at this torque speed
                    }
                    else
                    {
                        frontWheel1.motorTorque = 0;                                        //Cap the speed
                        rearWheel1.motorTorque = 0;                                         //Cap the speed
                    }


                    // inputSteer lies in [-1, 1], so the wheel turns at most 10 degrees either
                    // way.
                    frontWheel1.steerAngle = 10 * inputSteer;                               //Steer
                }
                else                                                                        //Enemy stops
                {
                    frontWheel1.motorTorque = 0;                                            //Stop 
                    rearWheel1.motorTorque = 0;                                             //Stop
                    frontWheel1.brakeTorque = 100;                                          //Brake
                    rearWheel1.brakeTorque = 100;                                           //Brake
                }

            }

            
        }
    }

    //When Player in range of Enemy, the Enemy stops to attack the Player
    public void Update()
    {
        if ((admin.GetComponent(typeof(NetworkAdmin)) as NetworkAdmin).pause == false) //If the game isn't paused
        {

            if (dead == false)
            {
                if (stop == false)                                                       //If not stopped
                {
                    NavigateTowardsWaypoint();                                          //Navigate
                }
                else                                                                    //Enemy stops
                {
                    StopMove();                                                         //Stop the enemy
                }

                // bonusTimer only accumulates while the bike is damaged but alive. It is handed to
                // the player in Explode.
                if (health < 100 && health > 0)
                {
                    bonusTimer += Time.deltaTime;
                }
            }

            else                                                                        //Enemey Dead
            {
                this.rigidbody.isKinematic = false;                                     //Set physics to true

                // exploded makes this block run once. Turret shutdown, collider removal, the
                // explosion and the EnemyDestroyed call happen a single time.
                if (exploded == false)                                                  //Run once, boolean false is wreckage particle not visible
                {

                    enemyTurret.destroyed = true;                                       //Disable the Turret
                    DisableColliders();

                    Explode();

                    Vector3 centerOfMass = this.rigidbody.centerOfMass;
                    // The center of mass is reset to y 0 for the wreck. NavigateTowardsWaypoint is
                    // no longer called once dead, so comY is not restored.
                    centerOfMass.y = 0;                                                 //Center of Mass
                    this.rigidbody.centerOfMass = centerOfMass;
                    dead = true;                                                        //Don't update if dead
                    stop = true;                                                        //We want the enemy to stop
                    StopMove();                                                         //Stop the enemy
                    exploded = true;                                                    //And just like that, it explodes
                }
                else                                                                    //M'lady has exploded
                {
                    // Burn time is measured in seconds via deltaTime. Once it exceeds deadTimer
                    // the object is destroyed.
                    if (curDeadTimer < deadTimer)                                       //Burn until the timer runs out
                    {
                        // Emission is re-enabled every frame while burning.
                        destructionParticle.particleSystem.enableEmission = true;       //Force the emitter to turn on due to scripting
                        curDeadTimer += Time.deltaTime;                                 //Add time
                    }
                    else
                    {
                        Destroy(this.gameObject);                                       //And then It becomes nothing            
                    }

                    
                }
            }
        }

    }

    public void StopMove()                          //Enemy stops to shoot
    {
        // LookAt overwrites the whole rotation every frame while stopped, so the bike faces the
        // player regardless of physics.
        this.transform.LookAt(target.transform);    //The enemy will always look at the player

        frontWheel1.brakeTorque = 1000;             //Set brake torque
        rearWheel1.brakeTorque = 1000;              //Set brake torque
        frontWheel1.motorTorque = 0;                //No more torque
        rearWheel1.motorTorque = 0;                 //No more torque
    }

    public void NavigateTowardsWaypoint()           //Navigate towards point
    {
        // waypoints must be non-empty. currentWaypoint is kept within 0 to Length - 1 below.
        Transform nextWaypoint = waypoints[currentWaypoint];                                    //Get the current waypoint

        float rand_x_min = waypoints[currentWaypoint].collider.bounds.center.x - 
                        waypoints[currentWaypoint].collider.bounds.extents.x;                   //Find X min range

        float rand_x_max = waypoints[currentWaypoint].collider.bounds.center.x +
                        waypoints[currentWaypoint].collider.bounds.extents.x;                   //Find X max range


        // A new random x is picked every frame, so the aim point shifts across the collider's
        // width. For center x 50 and extents 4, x falls in [46, 54].
        float randomPoint = Random.Range(rand_x_min, rand_x_max);                               //Find random range

        // Using the bike's own height keeps vertical offset out of steering and distance. Local x
        // is to the right and local z is ahead.
        Vector3 relativePosition = 
            transform.InverseTransformPoint(new Vector3(   randomPoint,
                                                        this.transform.position.y,
                                                        nextWaypoint.position.z));              //Set a single position

        if( this.rigidbody.isKinematic == true)                                                 //If the enemy is unstopped
        {
            this.rigidbody.isKinematic = false;                                                 //Unstop
            Vector3 centerOfMass = this.rigidbody.centerOfMass;
            centerOfMass.y = comY;                                                              //And reset to starting location
            this.rigidbody.centerOfMass = centerOfMass;
        }


        // The sideways share of the direction, in [-1, 1]. A point 3 to the right and 4 ahead
        // gives 0.6.
        inputSteer = relativePosition.x / relativePosition.magnitude;                           //Set a steer value

        if (Mathf.Abs(inputSteer) < 0.5f)                                                       //If the turn is small
        {
            // For a point 1 right and about 9.95 ahead, torque is about 0.995 - 0.1 = 0.9. A point
            // behind gives negative torque.
            inputTorque = (relativePosition.z / relativePosition.magnitude - Mathf.Abs(inputSteer));            //Less torque the more we steer
        }
        else                                                                                    //Sharp turn
        {
            // Turns of 0.5 or more always get full forward torque.
            inputTorque = 1.0f;                                                                 //Full torque
        }


        // The distance is in local space, so the transform's scale affects when wayDist is
        // reached.
        if (relativePosition.magnitude < wayDist)                                               //If close to waypoint
        { 
            currentWaypoint++;                                                                  //Move on to the next point

            if (currentWaypoint >= waypoints.Length)                                            //At the end of the track
            {
                if (loopTrack)                                                                  //if looping tracks are on
                {
                    currentWaypoint = 0;                                                        //reset the track back to begnning and loop
                }
                else                                                                            //If not loopingtrack
                {
                    // On a non-looping track the index is clamped to the last waypoint and stop is
                    // set, so Update switches to StopMove.
                    currentWaypoint = waypoints.Length - 1;                                     //Stay at the finish position
                    stop = true;                                                                //Stop
                }


            }
        }

    }

    public void TakeDamage(float amount)                                                     //If hit by another bullet
    {
        if (health > 0)                                                                     //If health is greater than zero
        {
            // Damage only applies while health is positive. A single hit can take it below zero.
            health = health - amount;                                                       //Subtract damage
        }

        // The bar's Y scale is health / 200. Full health (100) gives 0.5 and 40 health gives 0.2.
        float p = health / 200;                                                             //health divided by HEALTH_MAX
        Vector3 healthScale = healthBar.transform.localScale;                               //Find the current scale
        healthScale.y = p;                                                                  //Change the current scale to p
        healthBar.transform.localScale = healthScale;                                       //Update with new health

        if (health <= 0)                                                                    //If the enemy's health is below zero
        {
            // This only flags death. The explosion happens in the next Update.
            if(dead == false)
            dead = true;                    //The enemy is dead
        }
    }

    //Target the obstacle the bike is touching
    public void OnCollisionStay(Collision c)
    {
        // While the bike touches an Obstacle-tagged collider, the turret aims at that collider's
        // position. OnCollisionExit releases it.
        if (c.collider.CompareTag("Obstacle"))
        {
            enemyTurret.destObs = true;
            enemyTurret.obs = c.transform.position;
        }
    }

    public void OnCollisionExit(Collision c)
    {
        if (c.collider.CompareTag("Obstacle"))
        {
            enemyTurret.destObs = false;
        }
    }

    public void DisableColliders()
    {
        foreach( GameObject part in disableColliders )          //Go through the list of colliders
        {
            // Every entry must have a collider, or this throws.
            part.collider.active = false;                       //And disable them
        }
    }

    public void Explode()
    {
        foreach (GameObject particle in explosionParticles)
        {
            // A rigidbody is added on demand so AddExplosionForce has something to push.
            if (!particle.GetComponent(typeof(Rigidbody)))                                  //Give the particle a rigidbody if it has none
            { particle.AddComponent(typeof(Rigidbody)); }

            particle.rigidbody.isKinematic = false;
            // An impulse of 25 from the bike's position. With radius 0 the full force applies
            // regardless of distance, and the upwards modifier 300 lifts the parts.
            particle.rigidbody.AddExplosionForce(25, new Vector3(this.transform.position.x,this.transform.position.y,
                 this.transform.position.z), 0, 300, ForceMode.Impulse);
        }

        (target.GetComponent(typeof(BikeControl)) as BikeControl).EnemyDestroyed(bonusTimer);
    }

}
