using UnityEngine;

/// <summary>
/// Spawns one flying enemy when the player enters; LapCompleted re-arms it.
/// </summary>
public class AirSpawn : MonoBehaviour {
	public GameObject parent;
	public Transform spawn;
	public bool spawnBool=true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (spawnBool&&c.CompareTag ("Player")) {
			Instantiate (parent, spawn.position, spawn.rotation);
			spawnBool=false;
		}
	}
}
