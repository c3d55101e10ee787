using UnityEngine;

/// <summary>
/// Marks a pod spawn slot as taken while a pod from it is alive.
/// </summary>
public class POSBook : MonoBehaviour {
	public bool booked;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
