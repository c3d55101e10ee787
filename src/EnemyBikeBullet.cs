using UnityEngine;

[System.Serializable]
public class EnemyBikeBullet : MonoBehaviour {

    /// <summary>
    /// Lifetime is counted in Update calls: 100 frames, about 1.7 seconds at 60 fps.
    /// </summary>
    public int lifeTime; //high number because the bullet will move to a location over a perioud of time
    public int curTime; //Current Time

    public void Start()
    {
        lifeTime = 100;
        curTime = 0;
    }

    public void Update()
    {
        if (curTime < lifeTime) //While current time hasn't run out yet
        {
            curTime += 1; //Continue to tick time
        }
        else                    //Current time has run out
        {
            Destroy(this.gameObject); //Destroy game object
        }
    }

    public void OnCollisionEnter(Collision c)  //On Collision Events
    {
        Debug.Log(c.gameObject.tag); //Log what you have hit so far

        // An Enemy hit deals 25 and keeps the bullet. It is removed later by its lifetime or
        // another hit.
        if (c.collider.CompareTag("Enemy"))        //If you hit an enemy
        {
            EnemyHealth eh = c.gameObject.GetComponent(typeof(EnemyHealth)) as EnemyHealth;     //Enemy Health Reference
            eh.Damage(25);                                                                      //Damage
        }
        else if (!c.collider.CompareTag("EnemyBike") && !c.collider.CompareTag("Bullet") && !c.collider.CompareTag("Player"))        //Anything else hits you (sky, building
        {
            // EnemyBike, Bullet and Player colliders leave the bullet intact. Any other tag
            // removes it.
            Destroy(this.gameObject);                                                           //Destroy the Bullet
        }
        else if (c.collider.CompareTag("Sky"))
        {
            Destroy(this.gameObject);                                                           //Destroy the Bullet
        }

    }

        public void OnTriggerEnter(Collider c)  //On Collision Events
    {
        // A trigger hit on an Enemy deals 35 rather than 25 and always removes the bullet.
        if (c.gameObject.CompareTag("Enemy"))        //If you hit an enemy
        {
            EnemyHealth eh = c.gameObject.GetComponent(typeof(EnemyHealth)) as EnemyHealth;     //Enemy Health Reference
            eh.Damage(35);
            Destroy(this.gameObject);                                                           //Destroy the Bullet
        }
    }


}
