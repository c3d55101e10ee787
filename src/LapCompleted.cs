/*
 * Re-arms every listed spawner when the player enters by setting spawnBool back to true on its
 * PODSpawn, EnemySpawnTrigger, KuttaSpawn or AirSpawn component, so each fires again on the next
 * lap.
 */
using UnityEngine;

public class LapCompleted : MonoBehaviour {
	public GameObject[] posPOD;
	public GameObject[] posBike;
	public GameObject[] posKutta;
	public GameObject[] posAirwolf;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag ("Player")) {
			if(posPOD.Length>0)
            {
				// Each object in an array must carry that array's component, or the cast result is
				// null and setting the field throws.
				foreach (GameObject g in posPOD)
					((PODSpawn)g.GetComponent(typeof(PODSpawn))).spawnBool=true;
			}
			if(posBike.Length>0)
            {
				foreach (GameObject g in posBike)
					((EnemySpawnTrigger)g.GetComponent(typeof(EnemySpawnTrigger))).spawnBool=true;
			}
			if(posKutta.Length>0)
            {
				foreach (GameObject g in posKutta)
					((KuttaSpawn)g.GetComponent(typeof(KuttaSpawn))).spawnBool=true;
			}
			if(posAirwolf.Length>0)
            {
				foreach (GameObject g in posAirwolf)
					((AirSpawn)g.GetComponent(typeof(AirSpawn))).spawnBool=true;
			}
		}
	}
}
