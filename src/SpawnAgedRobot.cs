/*
 * On the first trigger entry by a Player-tagged collider, it spawns robot at this object's pose
 * and plays its first child's animation. spawnBool then stays false, so later entries spawn
 * nothing.
 */
using UnityEngine;

public class SpawnAgedRobot : MonoBehaviour {
	
	public GameObject robot;
	private GameObject clone;
	public bool	spawnBool = true;
	
	// Use this for initialization
	void Start () {
	
	}
	

	void Update () {
	
	}
	
	void OnTriggerEnter(Collider c) {
		
		if(c.CompareTag("Player")){
			
			if(spawnBool == true){
		clone = (GameObject)Instantiate(robot, transform.position, transform.rotation);
		clone.transform.GetChild(0).gameObject.animation.Play();
		}
		
		spawnBool = false;
		}
	}
}
