/*
 * A health pickup: a Player-tagged collider entering the trigger gets IncreaseHealth(20) on its
 * BikeControl, and then the pickup destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class increaseHealth : MonoBehaviour
{
	public void Start()
	{
	}

	public void Update()
	{
	}

	public void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag("Player"))
		{
			((BikeControl)c.gameObject.GetComponent(typeof(BikeControl))).IncreaseHealth(20);
			Destroy(this.gameObject);
		}
	}
}
