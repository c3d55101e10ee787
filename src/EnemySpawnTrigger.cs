/*
 * Spawns one AI bike at each pos transform when the player enters while spawnBool is set, and
 * hands each bike the shared waypoints, speed, torque, centre-of-mass height and loop setting.
 * LapCompleted sets spawnBool back to true.
 */
using UnityEngine;

public class EnemySpawnTrigger : MonoBehaviour {
    public GameObject[] bike;
    public bool spawnBool=true;
    public Transform[] pos;
    public Transform[] waypoints;
    GameObject clone;
    EnemyBikeAIPhyx script;
    EnemyBikeAIPhyx tempBikeScript;
    public float bikeTorque;
    public float bikeMaxSpeed;
    public float comY;
    public bool loopTrack;
    int selBike;
    GameObject tempBike;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag ("Player")&&spawnBool) {
			System.GC.Collect();
			spawnBool=false;
			Spawn();
		}
	}

	public void Spawn()
	{
		foreach (Transform t in pos)
		{
			// The integer range excludes 2, so only bike[0] or bike[1] is picked.
			selBike = Random.Range(0,2);
			clone = (GameObject)Instantiate (bike[selBike],t.position, t.rotation);
			script=(EnemyBikeAIPhyx)clone.GetComponent(typeof(EnemyBikeAIPhyx));
			script.waypoints=waypoints;
			script.maxSpeed=bikeMaxSpeed;
			script.engineTorque=bikeTorque;
			script.comY=comY;
			script.loopTrack=loopTrack;
		}
	}
}
