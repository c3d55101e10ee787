using UnityEngine;

[System.Serializable]
public class EnemyBikeFire : MonoBehaviour {

    public float rayLength; //How long to determine if a player in front of you
    public int layerMask; //Will it hit the player or enemy or any other layer?
    public bool raycastEnabled; //Shooting is operational

    public Rigidbody bullet; //Bullet GameObject that is moving
    public float speed; //Bullet Speed

    public float coolTimer;
    public float curCoolTimer;

    public void Start()
    {
        rayLength = 20;
        layerMask = 0;          //Raycast takes a layermask by default.
        raycastEnabled = true;
        speed = 100;
        curCoolTimer = 0;
        coolTimer = 40;
    }

    // Update is called once per frame
    public void Update()
    {
        if (raycastEnabled)     //If firing is true
        {
            RaycastHit hit;     //Create a raycast visible area
            hit = new RaycastHit();

            #region Quadrant 1
            // The cooldown counts frames: 40 Update calls between shots, ticking only while
            // positive.
            if (curCoolTimer <= 0)
            {
                // This overload uses the default layer mask, not the layerMask field. Only an
                // Enemy-tagged hit within 20 units fires.
                if (Physics.Raycast(this.transform.position, this.transform.forward,out hit, rayLength))        //If the raycast hits anything within it's length
                {
                    if (hit.collider.CompareTag("Enemy"))                                          //Check to see if it was an enemy that triggered fire
                    {
                        Rigidbody clone = null; //New rigidbody component

                        clone = Instantiate(bullet, transform.position, Quaternion.identity) as Rigidbody; //Clone the game object including it's pref

                        // Speed is not scaled by deltaTime here, so the bullet leaves at 100 units
                        // per second along the firer's forward.
                        clone.velocity = transform.TransformDirection(Vector3.forward * speed);             //Set the speed
                        curCoolTimer = coolTimer;                                                               //Reset the Cool down Timer
                        // The debug ray appears only in the Scene view, and only on frames that
                        // fire.
                        Debug.DrawRay(this.transform.position, this.transform.forward * rayLength, Color.red);   //Draw a ray and display it in the editor
                    }
                }
            }
            else
            {
                curCoolTimer -= 1;
            }
                
            #endregion

        }
    }
}
