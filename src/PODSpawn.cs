/*
 * When the player enters while armed, places a pod at every pos transform whose POSBook is not
 * booked, books that spot and gives the pod its spot, then disarms until LapCompleted re-arms it.
 */
using UnityEngine;

public class PODSpawn : MonoBehaviour {
	public float timer;
	public GameObject pod;
	public Transform[] pos;
	float curTimer;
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
		if (c.CompareTag ("Player")&&spawnBool) {
			foreach (Transform t in pos)
			{
				if(!t.GetComponent<POSBook>().booked)
				{
					clone=(GameObject)Instantiate (pod,t.position, pod.transform.rotation);
					((POD)clone.transform.GetChild(0).GetComponent(typeof(POD))).spawnPos=t;
					t.GetComponent<POSBook>().booked=true;
				}
			}
			spawnBool=false;
		}
	}
}
