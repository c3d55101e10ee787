/*
 * Shows Winner or Loser once NetworkAdmin reports the game ended, and caps network connections at
 * six when it starts.
 */
using UnityEngine;

public class MultiResult : MonoBehaviour {
    public bool win;
    public GUISkin skin;
    public bool showResult;
    GameObject admin;
    public NetworkAdmin adminScript;
    GameObject myBike;
	// Use this for initialization
	void Start () {
        admin = GameObject.Find("NetworkAdmin");
		adminScript=(NetworkAdmin)admin.GetComponent(typeof(NetworkAdmin));
		Network.maxConnections=6;
	}
	bool once;
	void OnGUI()
	{
		GUI.skin = skin;
		if(showResult)
		{
			if(win)
				GUI.Label(new Rect(Screen.width*.2f,Screen.height*.4f,Screen.width*.8f,Screen.height*.2f),"Winner!!!");
			else
				GUI.Label(new Rect(Screen.width*.2f,Screen.height*.4f,Screen.width*.8f,Screen.height*.2f),"Loser!!!");
			
		}
	}
    void Update()
    {
			// once makes the result be worked out a single time; win stays false unless a
			// Player-tagged bike owned by this peer is found.
			if(adminScript.gameEnd && !once)
			{
				showResult=true;
				// The player wins when a bike of its own is left.
				foreach(GameObject bike in GameObject.FindGameObjectsWithTag("Player"))
					if(bike.networkView.isMine)
						myBike=bike;
				if(myBike)
				    win=true;
				once=true;   
			}
    }

}
