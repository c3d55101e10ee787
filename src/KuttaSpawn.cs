/*
 * Spawns one Kutta when the player enters while armed, starts its jump animation, and kills that
 * Kutta through TakeDamage when it leaves this trigger.
 */
using UnityEngine;

public class KuttaSpawn : MonoBehaviour {
	public GameObject kutta;
	Kutta kuttaScript;
	public Transform spawn;
	GameObject clone;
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
			clone=(GameObject)Instantiate (kutta,spawn.position, spawn.rotation);
			clone.transform.GetChild(0).gameObject.animation.Play("KuttarJump");
			kuttaScript=(Kutta)clone.GetComponent(typeof(Kutta));
			spawnBool=false;
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.gameObject==clone)
			kuttaScript.TakeDamage(kuttaScript.health);
	}

}
