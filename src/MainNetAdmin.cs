/*
 * Runs a host-or-join menu on Unity's legacy networking. While disconnected, OnGUI offers an
 * address field, Connect, Start Server and Exit. Hosting and a client's successful connection both
 * send OnLoaded to every GameObject. OnLoaded then hides the backdrop, network-instantiates the
 * avatar at the spawn point and turns off the menu camera. While connected, OnGUI offers only
 * Disconnect. The server also shows its own address, and before disconnecting it sends ExitCL so
 * every client quits.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MainNetAdmin : MonoBehaviour
{
	public bool showInitialGUI;
	public Camera initialCam;
	public GUISkin initialGUI;
	/// <summary>
	/// Text typed into the address field, starting at loopback; IPServ holds the server's own
	/// address for display.
	/// </summary>
	public string IPServer;
	public string IPServ;
	public bool gameEnd;
	public GameObject Player;
	
	
	public string playerClone;
	public Transform avatar0;
	public Transform spawn;
	public string entID;
	public int health;
	
	
	
	public float buttonWidth;
	public float buttonHeight;
	private UnityScript.Lang.Array playerList;
	
	public MainNetAdmin ()
	{
		showInitialGUI = true;
		IPServer = "127.0.0.1";
		IPServ = string.Empty;
	}
	
	public void OnGUI ()
	{
			
		GUI.skin = initialGUI;
		if (showInitialGUI) {
			GUI.Box (new Rect (0, 0, Screen.width, Screen.height), string.Empty);
		}
		if (Network.peerType == NetworkPeerType.Disconnected) {
			IPServer = (GUI.TextField (new Rect ((Screen.width - buttonWidth * 2) / 2, Screen.height / 2 - buttonHeight * 2, buttonWidth * 2, 
			buttonHeight), IPServer));
			

			if (GUI.Button (new Rect ((Screen.width - buttonWidth * 1.5f) / 2, Screen.height / 2 - buttonHeight, buttonWidth * 1.5f, buttonHeight), 
				"Connect")) {
				// Destroys every object tagged Player before connecting, so leftovers are gone
				// before avatars spawn.
				playerList = GameObject.FindGameObjectsWithTag ("Player");
				int playerCounter = 0;
				while (playerCounter < playerList.length) {
					UnityEngine.Object.Destroy ((UnityEngine.Object)playerList [playerCounter]);
					playerCounter++;
				}

				// The port must match the 25000 used by Start Server.
				Network.Connect (IPServer, 25000);
				Debug.Log ("Connected");
			}

				
			if (GUI.Button (new Rect ((Screen.width - buttonWidth) / 2, Screen.height / 2 + buttonHeight, buttonWidth, buttonHeight), 
				"Exit")) {
				Application.Quit ();
			}
				
			if (GUI.Button (new Rect ((Screen.width - buttonWidth * 2) / 2, Screen.height / 2, buttonWidth * 2, buttonHeight), 
				"Start Server")) {
				// Accepts up to 50 connections; false turns off NAT punchthrough.
				Network.InitializeServer (50, 25000, false);
				int loadCounter = 0;
				// The broadcast also reaches this object, which spawns the host's own avatar in
				// OnLoaded.
				GameObject[] objectList = (GameObject[])UnityEngine.Object.FindObjectsOfType (typeof(GameObject));
				while (loadCounter < objectList.Length) {
					objectList [loadCounter].SendMessage ("OnLoaded", SendMessageOptions.DontRequireReceiver);
					loadCounter++;
				}
								
						
			}

		} else {
			if (Network.isServer) {
				IPServ = Network.player.ipAddress;
				GUI.Label (new Rect (((Screen.width - buttonWidth * 2.4f) / 2), Screen.height * 0.005f, buttonWidth * 3.2f, 
				buttonHeight), ("IP to be used: " + IPServ));
			}

				
			if (GUI.Button (new Rect (0, Screen.height * 0.005f, buttonWidth * 1.5f, 
				buttonHeight), "Disconnect")) {
				if (Network.isServer) {
					// Sent before Network.Disconnect, since no RPC can go out once the connection
					// is closed.
					networkView.RPC ("ExitCL", RPCMode.Others);
				}
				Network.Disconnect ();
			}
		}
	}
	
	public void OnLoaded ()
	{
		
		showInitialGUI = false;
		DebuggerX.Log ("Spawned");
		Transform playerClone;
		// Instantiated in group 0, the same group OnPlayerDisconnected clears with RemoveRPCs.
		playerClone = Network.Instantiate (avatar0, spawn.position, avatar0.rotation, 0) as Transform;
		Player = playerClone.gameObject;
		initialCam.active = false;
	}
	
	public void Start ()
	{
		health = 100;
		// Screen.width and Screen.height are ints, so this divides as integers: 1280 / 6 gives
		// 213.
		buttonWidth = Screen.width / 6;
		buttonHeight = Screen.height / 10;
		gameEnd = false;
		
	}
	
	public void Update ()
	{
		
	}

	public void OnPlayerDisconnected (NetworkPlayer player)
	{
		// Clears the leaving player's buffered group-0 RPCs, so late joiners don't replay them,
		// then destroys the objects that player instantiated.
		Network.RemoveRPCs (player, 0);
		Network.DestroyPlayerObjects (player);		
	}
	
	public void OnConnectedToServer ()
	{
		int loadCounter = 0;
		GameObject[] objectList = (GameObject[])UnityEngine.Object.FindObjectsOfType (typeof(GameObject));
		while (loadCounter < objectList.Length) {
			objectList [loadCounter].SendMessage ("OnLoaded", SendMessageOptions.DontRequireReceiver);
			loadCounter++;
		}
	}
	
	#region RPCS
	[RPC]
	public void ExitCL ()
	{
		Application.Quit ();
	}
	#endregion
}
