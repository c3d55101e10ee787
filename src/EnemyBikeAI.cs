using UnityEngine;

[System.Serializable]
public class EnemyBikeAI : MonoBehaviour {

    private NavMeshAgent navigator; //Reference to the enemy's navigator

    public System.Collections.Generic.List<GameObject> waypoints; //List of the gameObjects on screen and where they are in the scene
    public int curLap;
    public GameObject destination;
    public int curwaypoint;
    private float endRange; //How far from the center of the collider can the enemy be
    public Vector3 endPosition; //Final Position to go to

    public bool raceEnded;
    public float minRange;
    public float maxRange;

    public void Awake()
    {
        GameObject waypointParent = GameObject.FindGameObjectWithTag("Waypoints");        //Find parent waypoint

        //Adding the children into the list
        for (int i = 0; i < waypointParent.transform.childCount; i++ )
        {
            // The children's order in the hierarchy sets the route order. Entries are appended, so
            // anything already in the list comes first.
            waypoints.Add(waypointParent.transform.GetChild(i).gameObject);      
        }
    }

    // Use this for initialization
    public void Start ()
    {
        curLap = 1; //Start at Lap 1, waypoint 0
        curwaypoint = 0;
        navigator = this.GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;   //Get the NavigationAgent
        raceEnded = false;
    }
	
	// Update is called once per frame
	public void Update ()
    {

        // The next target is only assigned once the agent's path is found and it is within 1 unit
        // of its current destination.
        if (!navigator.pathPending && navigator.remainingDistance < 1) //Less than 1 meter and the enemy is close enough to the waypoint
        {
            if (curwaypoint < waypoints.Count) //Still within range of waypoints
            {
                // Check the waypoints
                MeshFilter mFilter = waypoints[curwaypoint].GetComponent(typeof(MeshFilter)) as MeshFilter;

                // Mesh bounds are in local space, so the object's scale is ignored. For a mesh 10
                // wide, the target x falls within position.x plus or minus 5.
                endRange = (mFilter.mesh.bounds.size.x / 2);                                            //Find the end range
                minRange = waypoints[curwaypoint].transform.position.x - endRange;
                maxRange = waypoints[curwaypoint].transform.position.x + endRange;
                float randomLoc = Random.Range(waypoints[curwaypoint].transform.position.x - endRange, 
                    waypoints[curwaypoint].transform.position.x + endRange );           //Find the random position

                endPosition = waypoints[curwaypoint].transform.position;
                endPosition.x = randomLoc;                                          //Add the random position to the endPosition
                navigator.destination = endPosition;                                //Set the destination

                // curwaypoint is advanced as soon as a destination is set. It indexes the next
                // waypoint to assign, not the one being driven to.
                curwaypoint++;                                                      //Move to next waypoint
                Debug.Log(curwaypoint);
            }
            else
            {
                SceneController scene = GameObject.Find("SceneController").GetComponent(typeof(SceneController)) as SceneController ;    //Get the number of laps
               
                // The lap count is read from the SceneController each time the waypoints run out,
                // so that object must exist by name.
                if (curLap < scene.totalLaps)           //If run out of waypoints
                {                                                           //Post Lap Condition
                    curLap++;                                               //Move on to next lap 
                    curwaypoint = 0;                                        //And reset the waypoint
                }
                else
                {
                    // This branch runs every frame after the last lap. The flag ensures the bike
                    // is added to the finish list only once.
                    if (raceEnded == false)
                    {
                        FinishLine finishline = GameObject.FindGameObjectWithTag("Finish").GetComponent(typeof(FinishLine)) as FinishLine;
                        finishline.finishPosition.Add(this.gameObject);
                    }

                    raceEnded = true;
                }

            }
        }

        if (navigator.velocity.magnitude < 0.5f)           //Enemy is stopped in his tracks due to obstacle
        {
            this.animation.Stop();              //Stop the animation
        }
        else
        {
            this.animation.Play();              //Moving again, play it on
        }

    }
}
