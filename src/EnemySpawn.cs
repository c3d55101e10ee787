/*
 * Spawns copies of the enemy prefab at random points inside this object's collider bounds while
 * fewer than maxEnemy objects tagged Enemy exist. Start caches the bounds once, and Update counts
 * frames up to spawnTimer before each attempt.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpawn : MonoBehaviour {

    public GameObject enemy;
    public float spawnTimer;
    public int maxEnemy;

    //PrivateVars
    private float curSpawnTimer;
    private float randXMin;
    private float randYMin;
    private float randXMax;
    private float randYMax;
    private float randZMin;
	private float randZMax;
	
	// Use this for initialization
	public void Start () 
    {
        // This replaces any inspector value, and the count is in frames, so at 300 the first
        // attempt comes on the 301st Update.
        spawnTimer = 300;
        curSpawnTimer = 0;

        //Determining the max and min of the collider bounds
        randXMin = this.gameObject.collider.bounds.center.x - this.gameObject.collider.bounds.size.x / 2;
        randYMin = this.gameObject.collider.bounds.center.y - this.gameObject.collider.bounds.size.y / 2;
        randXMax = this.gameObject.collider.bounds.center.x + this.gameObject.collider.bounds.size.x / 2;
        randYMax = this.gameObject.collider.bounds.center.y + this.gameObject.collider.bounds.size.y / 2;
        randZMin = this.gameObject.collider.bounds.center.z - this.gameObject.collider.bounds.size.z / 2;
        randZMax = this.gameObject.collider.bounds.center.z + this.gameObject.collider.bounds.size.z / 2;
    }

    public void Update()
	{

        if (curSpawnTimer < spawnTimer)
        {
            curSpawnTimer += 1;
        }
        else
        {
            float random_x = Random.Range(randXMin, randXMax);
            float random_y = Random.Range(randYMin, randYMax);
            float random_z = Random.Range(randZMin, randZMax);

            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy"); //Find all the enemies currently in session
            int amount = enemies.Length;   //Current Total in Session

            if (amount < maxEnemy)  //If the amount is less then set limit
            {
                Instantiate(enemy, new Vector3(random_x,random_y,random_z), Quaternion.identity);
            }

            // This resets even when the cap blocked spawning, so the next attempt waits a full
            // cycle.
            curSpawnTimer = 0;
        }

	}
}
