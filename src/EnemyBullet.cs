using UnityEngine;


[System.Serializable]
public class EnemyBullet : MonoBehaviour {

    /// <summary>
    /// Lifetime is counted in Update calls: 100 frames, so real duration depends on frame rate.
    /// </summary>
    public int lifeTime;        //high number because the bullet will move to a location over a perioud of time
    public int curTime;         //Current Time

    public void Start()
    {
        lifeTime = 100;
        curTime = 0;
    }

    public void Update()
    {
        if (curTime < lifeTime)     //While current time hasn't run out yet
        {
            curTime += 1;           //Continue to tick time
        }
        else                        //Current time has run out
        {
            Destroy(this.gameObject); //Destroy game object
        }
    }

    public void OnCollisionEnter(Collision c)  //On Collision Events
    {
        Debug.Log(c.gameObject.tag);              //Log what you have hit so far

        // A Player hit deals 25 and always removes the bullet.
        if (c.collider.CompareTag("Player"))        //If you hit a player
        {
            PlayerHealth ph = c.gameObject.GetComponent(typeof(PlayerHealth)) as PlayerHealth;     //Player Health Reference
            ph.Damage(25);                                                                          //Damage
            Destroy(this.gameObject);                                                               //Destroy the Bullet
                
         }
        else if (!c.collider.CompareTag("Bullet") && !c.collider.CompareTag("Player"))        //Anything else hits you (sky, building
        {
            // Only Bullet-tagged colliders leave this bullet alive. Every other tag, terrain and
            // sky included, removes it here.
            Destroy(this.gameObject);                                                           //Destroy the Bullet
        }
        else if (c.collider.CompareTag("Terrain") || c.collider.CompareTag("Sky"))
        {
            Destroy(this.gameObject);                                                           //Destroy the Bullet
        }

    }

    /// <summary>
    /// The trigger path mirrors the collision path: 25 damage to a Player, then the bullet is
    /// removed.
    /// </summary>
    public void OnTriggerEnter(Collider c)  //On Collision Events
    {
        if (c.gameObject.CompareTag("Player"))        //If you hit a player
        {
            PlayerHealth ph = c.gameObject.GetComponent(typeof(PlayerHealth)) as PlayerHealth;     //Player Health Reference
            ph.Damage(25);
            Destroy(this.gameObject);                                                           //Destroy the Bullet
        }
    }


}
