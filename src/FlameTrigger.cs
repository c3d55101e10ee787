/*
 * Keeps the flame object active only while the Player-tagged collider is inside this trigger.
 */
using UnityEngine;

public class FlameTrigger : MonoBehaviour {
	public GameObject flame;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag("Player"))
			flame.SetActive(true);
	}

	void OnTriggerExit(Collider c)
	{
		if (c.CompareTag("Player"))
			flame.SetActive(false);
	}
}
