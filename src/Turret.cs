using UnityEngine;

public class Turret : MonoBehaviour {
	
	/// <summary>
	/// Bullet spawn points, assigned in the Inspector.
	/// </summary>
	public GameObject[] bulletSpawn;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
