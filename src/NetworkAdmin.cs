/*
 * Keeps one persistent controller that runs the networked lobby, match start, ranking and the
 * single-player end and pause screens. OnGUI branches on matchType. "Multi" draws the host or
 * client lobby, and anything else draws the loading, game-over and pause overlays. A joining
 * client goes OnConnectedToServer → OnLoaded → GetLevel and AddPlayer on the server, which keeps
 * playerInfo keyed by network guid and mirrors it to clients. Start sends playerInfo as one string
 * to every peer, and each peer spawns its avatar. Ranks count down from the player total as
 * players report, and the game ends once two or fewer Player objects remain.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Array = UnityScript.Lang.Array;

[Serializable]
public class NetworkAdmin : MonoBehaviour{
	public AudioClip mainMenuSound;
	/// <summary>
	/// Maps a player's network guid to the display name, with "#n" appended once that player is
	/// ranked. It is created in Start, and an RPC that runs earlier would find it null.
	/// </summary>
	public Hashtable playerInfo;
	public Camera initialCam;
	public GUISkin initialGUI;
	public bool showInitialGUI = true;
	public string IPServer = "127.0.0.1";
	public string IPServ="";
	public bool gameEnd;
	public GameObject Player;
	public Array playersConnected = new Array();
	public string playerClone;
	public Transform avatar0;
	public Transform spawn;
	public string entID;
	public int health;
	public float buttonWidth;
	public float buttonHeight;
	Array playerList;
	string playerName = "Player";
	public Transform[] bikes;
	/// <summary>
	/// Awake resets this to 0, so the inspector value only lasts until Awake runs.
	/// </summary>
	public int loadedLevel = 3;
	public int levelSel = 1;
	public int rank;
	public BinaryFormatter bf = new BinaryFormatter();
	public int spCount;
	public string matchType;
	public Texture loadingScreen;
	/// <summary>
	/// Non-null only while a load is tracked, and OnGUI draws loadingScreen over everything in that
	/// case.
	/// </summary>
	AsyncOperation async;
	
	public bool pause;
	public GUISkin gameOverSkin;
	public bool singleWin;
	public bool showMenuSingleEnd;
	public string endDialogue;
    public string[] L1dialaogues;
	public bool gamePause;
	public bool pauseScreen;
	public int selectedLevel;
	public int selectedWeapon;
	public bool multiWinner;
	
	public virtual void  Awake (){
		// Keeps this object alive across every Application.LoadLevel call, so playerInfo and match
		// flags survive the lobby-to-level switch.
		DontDestroyOnLoad(gameObject);
		loadedLevel = 0;
	}
	
	public virtual void OnGUI (){
		if (matchType == "Multi"){
		GUI.skin = initialGUI;
		
		// Only the blank backdrop; the lobby controls below draw their own layouts on top.
		if(showInitialGUI) GUI.Box (new Rect (0,0,Screen.width, Screen.height), "");
		
		if (Network.peerType == NetworkPeerType.Disconnected){
			GUI.Box (new Rect (0,0,Screen.width, Screen.height), "Disconnected");
			GUILayout.BeginArea(new Rect(Screen.width*0.22f,Screen.height*0.1f,Screen.width*0.5f,Screen.height*0.5f));
			GUILayout.BeginHorizontal();
				GUILayout.Label("IPAddress: ");
				IPServer = GUILayout.TextField(IPServer);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
				GUILayout.Label("PlayerName:");
				playerName = GUILayout.TextField(playerName);
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			
			GUILayout.BeginArea(new Rect(Screen.width*0.28f,Screen.height*0.65f,Screen.width*0.5f,Screen.height*0.5f));
			if (GUILayout.Button ("Start Server"))
				Network.InitializeServer(0, 25000, false);
			if (GUILayout.Button ("Connect"))
			{
				showInitialGUI = true;
				// The connection result arrives later through OnConnectedToServer, so "Connected"
				// only means the attempt was started.
				Network.Connect(IPServer, 25000);
				Debug.Log("Connected");
			}
			
			//back to main menu button
			if (GUILayout.Button ("Back to Main Menu"))
			{
				active = true;
				BackToMainMenuMulti();
			}
			
			GUILayout.EndArea();
			
		}
		else
		{
			GUILayout.BeginHorizontal();
			if (Network.isServer)
			{
				IPServ = Network.player.ipAddress;
				GUILayout.Label("IP to be used: "+IPServ);
			}
			if (GUILayout.Button ("Disconnect"))
				Disc();
			GUILayout.EndHorizontal();
			
			if (Network.isServer){
				if (showInitialGUI)
				{
					GUILayout.BeginArea(new Rect(Screen.width*0.22f,Screen.height*0.25f,Screen.width*0.5f,Screen.height*0.4f));
					GUILayout.Label("Connected Players:");
					// Shows each entry's value, meaning the name plus any rank suffix, not the
					// guid.
					foreach (var pinf in playerInfo.Values)
						GUILayout.Label(pinf.ToString());
					GUILayout.EndArea();
					
					GUILayout.BeginArea(new Rect(Screen.width*0.2f,Screen.height*0.9f,Screen.width*0.5f,Screen.height*0.1f));
					if (GUILayout.Button ("Start!!!")){
							String pinfo = SerializePlayerInfo(playerInfo);
							// OthersBuffered keeps the call in the buffer so peers that connect
							// later also receive it. The host then runs the same StartGame locally
							// with the identical string.
							networkView.RPC("StartGameRPC",RPCMode.OthersBuffered, pinfo);
							StartGame(pinfo);
					}
					GUILayout.EndArea();
				}
			}
			else if (Network.isClient)
			{
				if (showInitialGUI)
				{
					GUILayout.BeginArea(new Rect(Screen.width*0.22f,Screen.height*0.4f,Screen.width*0.5f,Screen.height*0.4f));
					GUILayout.BeginHorizontal();
					GUILayout.Label("Connected Players:");
					GUILayout.Label(playerInfo.Count.ToString());
					GUILayout.EndHorizontal();
					GUILayout.Label("Waiting for server to start game...");
					GUILayout.EndArea();
				
					GUILayout.BeginArea(new Rect(Screen.width*0.2f,Screen.height*0.75f,Screen.width*0.5f,Screen.height*0.1f));
					if (GUILayout.Button("Select Bike"))
					{
						// Loads the scene one past the lobby level selection.
						Application.LoadLevel(levelSel+1);
					}
					
					GUILayout.EndArea();
				}
			}
		}
		} else{
			
			if (async != null){
				GUI.skin = initialGUI; 
				GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), loadingScreen);
			}
			
			if (gameEnd){
				GUI.skin = gameOverSkin; 
				if(!singleWin){	
					GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty); 
					GUI.Label(new Rect(Screen.width*0.35f,Screen.height*0.1f,Screen.width*0.3f,Screen.height*0.2f), "GAME OVER!!!");
					if (GUI.Button(new Rect((Screen.width-buttonWidth)/1,Screen.height/5 ,buttonWidth,buttonHeight), "Restart"))
					{
						gameEnd = false;
						singleWin = false;
						Application.LoadLevel(loadedLevel);
					}
					else if (GUI.Button(new Rect((Screen.width-buttonWidth)/1.05f,Screen.height/3.15f ,buttonWidth,buttonHeight), "Main Menu"))
					{
						BackToMainMenu();
					}
					else if (GUI.Button(new Rect((Screen.width-buttonWidth)/1.1f,Screen.height/2.3f ,buttonWidth,buttonHeight), "Exit"))
					{
						Application.Quit();
					}
				}
				else
				{		
					if(!showMenuSingleEnd){
						// OnGUI runs several times per frame, so this check stops a new tween
						// being started on every call.
						if(!HOTween.IsTweening(this))
							HOTween.To(this,15,new TweenParms().Prop("endDialogue", L1dialaogues[0]).OnStepComplete(ShowMenu)); 
					GUI.Box (new Rect (0,0,Screen.width, Screen.height), string.Empty , GUI.skin.customStyles[8]);
					GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.2f,Screen.width*0.6f,Screen.height*0.6f), endDialogue , GUI.skin.customStyles[9]);
					}	
					else {
					
						GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty); 
						if (GUI.Button(new Rect((Screen.width-buttonWidth)/1.05f,Screen.height/3.15f ,buttonWidth,buttonHeight), "Main Menu"))
						{
							BackToMainMenu();
						}
						else if (GUI.Button(new Rect((Screen.width-buttonWidth)/1.15f,Screen.height/1.8f ,buttonWidth,buttonHeight), "Exit"))
						{
							Application.Quit();
						}
						
						
					}
				}
			}
			
			//Pause GUI
		
			if(gamePause){
				GUI.skin = gameOverSkin;
				GUI.Box(new Rect(0,0,Screen.width, Screen.height), string.Empty); 
				if (GUI.Button(new Rect((Screen.width-buttonWidth)/1.05f,Screen.height/3.15f ,buttonWidth,buttonHeight), "Main Menu"))
				{
					BackToMainMenu();
				}
				else if (GUI.Button(new Rect((Screen.width-buttonWidth)/1.15f,Screen.height/1.8f ,buttonWidth,buttonHeight), "Exit"))
				{
					Application.Quit();
				}
			}
		}
	}
	
	/// <summary>
	/// Encodes each key and value as UTF-8 Base64, pairs them as key:value and joins pairs with
	/// ';'. Base64 never contains ':' or ';', so DeserializePlayerInfo can split them back apart.
	/// Example: key "ab", value "Player" gives "YWI=:UGxheWVy". A null value becomes an empty
	/// string, so every value comes back as a string.
	/// </summary>
	string SerializePlayerInfo ( Hashtable info  ){
		StringBuilder sb = new StringBuilder();
		foreach (DictionaryEntry entry in info)
		{
			if (sb.Length > 0) sb.Append(';');
			sb.Append(System.Convert.ToBase64String(Encoding.UTF8.GetBytes(entry.Key.ToString())));
			sb.Append(':');
			sb.Append(System.Convert.ToBase64String(Encoding.UTF8.GetBytes(entry.Value == null ? string.Empty : entry.Value.ToString())));
		}
		return sb.ToString();
	}
	
	/// <summary>
	/// Reverses SerializePlayerInfo. Null or empty input gives an empty table, a pair without
	/// exactly one ':' is skipped, and a repeated key keeps the last value.
	/// </summary>
	Hashtable DeserializePlayerInfo ( string data  ){
		Hashtable info = new Hashtable();
		if (string.IsNullOrEmpty(data)) return info;
		foreach (string pair in data.Split(';'))
		{
			string[] parts = pair.Split(':');
			if (parts.Length != 2) continue;
			string key = Encoding.UTF8.GetString(System.Convert.FromBase64String(parts[0]));
			string value = Encoding.UTF8.GetString(System.Convert.FromBase64String(parts[1]));
			info[key] = value;
		}
		return info;
	}
	
	public virtual void  Disc (){
		// Must run before Network.Disconnect, while the link to the server still exists, so the
		// host drops this guid from its table.
		if (Network.isClient)      
            networkView.RPC("DelPlayer",RPCMode.Server, Network.player.guid);
		spCount = 0;
		playerInfo.Clear();
		Network.Disconnect();
		// Removes all Player-tagged objects in the scene, including other players' avatars.
		playerList = (Array)GameObject.FindGameObjectsWithTag("Player");
		for(int i =0;i<playerList.length;i++){
			Destroy((UnityEngine.Object)playerList[i]);
		}
		
		showInitialGUI = true;
	}
	
	public virtual void  BackToMainMenuMulti (){
		Debug.Log("here");
		gameEnd = false;
		pauseScreen = true;
		gamePause = false;
		// Restores time in case the pause menu had frozen it at 0.
		Time.timeScale = 1.0f;
		matchType = "Multi";
		Application.LoadLevel(0);
	}
	
	public virtual void  BackToMainMenu (){
		singleWin = false;
		gameEnd = false;
		pauseScreen = true;
		gamePause = false;
		Time.timeScale = 1.0f;
		matchType = "Single";
		Application.LoadLevel(0);
	}
	
	public virtual void ShowMenu (){
		showMenuSingleEnd = true;
	}
	
	public virtual void  SingleGameOver (){
		
		// Unlocks the next level only on a win that goes past the stored value, which defaults to
		// 3. Example: loadedLevel 3 with stored 3 gives 4 > 3, so 4 is saved. Replaying an earlier
		// level never lowers it.
		if(singleWin && loadedLevel + 1 > PlayerPrefs.GetInt("levelsUnlocked", 3))// if the player survived and win, unlocked next level
		{
			PlayerPrefs.SetInt("levelsUnlocked", loadedLevel + 1);
		}
		gameEnd = true;
		Array enemiesLeft = (Array) GameObject.FindGameObjectsWithTag("EnemyBike");
		Array audio = (Array) FindSceneObjectsOfType(typeof(AudioSource)); 
		
		// Silences every scene sound before the looping menu music is added below.
		foreach(AudioSource aud in audio){
			Destroy(aud);
		}
		
		foreach (GameObject e in enemiesLeft){
				Destroy(e);
		}
		
		AudioSource maSound = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		maSound.clip = mainMenuSound;
		maSound.Play();
		maSound.loop = true;
	}
	
	public virtual void  OnPlayerDisconnected (NetworkPlayer player){
		// Clears the leaving player's buffered RPCs and network objects, so late joiners do not
		// replay them.
		Network.RemoveRPCs(player,0); 
		Network.DestroyPlayerObjects(player); 
	}
	
	public virtual void  OnServerInitialized (){
		
		if (Network.isServer)
		{
			// The host registers itself first, under its own guid, before any client's AddPlayer
			// arrives.
			playerInfo.Add(Network.player.guid, playerName);
			loadedLevel = levelSel;
			Application.LoadLevel(levelSel);
		}
	}
	
	public virtual void  OnConnectedToServer (){
		// Broadcasts OnLoaded to every GameObject, including this one, which starts the client
		// handshake in OnLoaded.
		foreach (GameObject o in FindObjectsOfType(typeof(GameObject)))
				o.SendMessage("OnLoaded",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void  GetPlayerRank (){
		if(GameObject.FindGameObjectsWithTag("Player").Length <= 1) multiWinner = true;
		else multiWinner = false;
		Debug.Log("netAdmin");
	}
	[RPC]public virtual void  GetPlayerRankRPC (){

		if(!Network.isServer){
			Debug.Log("Client get player rank id: " + Network.player.guid);
			// Clients cannot change playerInfo authoritatively, so they ask the server to rank
			// them by guid.
			networkView.RPC("playerRank",RPCMode.Server, Network.player.guid);
		}

		else if(Network.isServer){
			Debug.Log("Server get player rank id: " + Network.player.guid);
			playerRankServer(Network.player.guid);
		}
	}
	public virtual void  UpdateRanks (){
		Debug.Log("update ranks");
		// Two or fewer remaining Player objects ends the match on every peer, host included,
		// through RPCMode.All.
		if(GameObject.FindGameObjectsWithTag("Player").Length<=2){
			Debug.Log("inside loop");		
			networkView.RPC("GameEnd",RPCMode.All);
		}
		else {
			gameEnd = false;
		}

	}
	public virtual void  playerRankServer ( string id  ){
		// rank starts at the player count in StartGame and drops per report. With 3 players, the
		// first reporter gets "#3", then "#2", then "#1".
		string rankPos = "#"+rank;
		Debug.Log(playerInfo[id]+rankPos);
		playerInfo[id] = playerInfo[id]+rankPos;
		rank--;
		// Sends the updated table so clients replace their copy in ClientRank.
		networkView.RPC("ClientRank",RPCMode.Others, SerializePlayerInfo(playerInfo));
		UpdateRanks();
	}
	[RPC]public virtual void  GameEnd (){
		gameEnd = true;
	}
	/// <summary>
	/// Same ranking as playerRankServer, reached by RPC when a client reports.
	/// </summary>
	[RPC]public virtual void  playerRank ( string id  ){
		string rankPos = "#"+rank;
		Debug.Log (playerInfo[id]);
		playerInfo[id] = playerInfo[id]+rankPos;
		rank--;
		networkView.RPC("ClientRank",RPCMode.Others, SerializePlayerInfo(playerInfo));
		UpdateRanks();	
	}
	[RPC]public virtual void  ClientRank ( string data  ){
		if (Network.isClient){
			playerInfo = DeserializePlayerInfo(data);
		}
		
	}
	
	//get called when a client is in the level selected
	[RPC]public virtual void  GetLevel (){
		// RPCMode.Others from the host reaches every connected client, and each one loads
		// loadedLevel in SetLevel.
		networkView.RPC("SetLevel", RPCMode.Others, loadedLevel);
	}
	
	//Server emits this immediately, Client gets this
	[RPC]public virtual void  SetLevel ( int level  ){
		if (Network.isClient){
			loadedLevel = level;
			Application.LoadLevel(level);
		}
	}
	
	//Clients only
	[RPC]public virtual void  AddPlayerClient ( string id  ,   string name  ){
		if(Network.isClient){
		playerInfo.Add(id, name);
		}
	}
	
	[RPC]public virtual void  AddPlayer ( string id  ,   string name  ){
		if(Network.isServer){
			// Hashtable.Add throws if the guid is already present, so each id must arrive only
			// once.
			playerInfo.Add(id, name);
			// Forwards the new entry so every client's table matches the host's.
			networkView.RPC("AddPlayerClient", RPCMode.Others, id, name);
		}
	}
	
	[RPC]public virtual void DelPlayer( string id)
	{
		spCount = 0;
		// Removing an absent id does nothing.
		playerInfo.Remove(id);
	}
	
	[RPC]public virtual void  ExitCL (){
		Application.Quit();
	}
	
	[RPC()]
	public virtual void  StartGameRPC ( string pinfo  ){
		StartGame(pinfo);
	}
	
	public virtual void  StartGame ( string pinfo  ){
		// Replaces the local table with the host's snapshot, so every peer starts from the same
		// entries.
		playerInfo = DeserializePlayerInfo(pinfo);
		showInitialGUI = false;
		initialCam.active = false;
		
		GameObject spawnParent = GameObject.Find("SpawnParent");
		// Sets the countdown used for rank suffixes.
		rank = playerInfo.Count;
		spCount = 0;
		// spCount ends as this peer's position among the keys. If the guid is absent, it ends
		// equal to the entry count.
		foreach (string name in playerInfo.Keys)
		{
			if (Network.player.guid == name)
			{
				break;
			}
			spCount++;
		}
		spawn = spawnParent.transform.GetChild(spCount);
		// Spawns the avatar over the network at the child of "SpawnParent" at that position, so
		// each player gets a different spawn point.
		Transform pc = Network.Instantiate(avatar0, spawn.position,spawn.rotation, 0) as Transform;
		Player = pc.gameObject;
	}
	
	public virtual void  OnLoaded (){
		if (Network.isClient){
			// Sends GetLevel first, so the client is told which level to load, then registers its
			// guid and name.
			networkView.RPC("GetLevel",RPCMode.Server);
			networkView.RPC("AddPlayer",RPCMode.Server, Network.player.guid, playerName);
		}
	}
	
	public virtual void  Start (){
		// Scales fonts with the screen: at 1080 pixels high, 1080 × 0.02 = 21.6, truncated to 21.
		initialGUI.button.fontSize = (int) (Screen.height * 0.02);
		gameOverSkin.button.fontSize = (int) (Screen.height * 0.02);
		gameOverSkin.label.fontSize = (int) (Screen.height * 0.02);
		health = 100;
		// Integer division runs before the float conversion: 1920/6 = 320 and 1080/10 = 108.
		buttonWidth = Screen.width/6;
		buttonHeight = Screen.height/10;
		gameEnd = false;
		playerInfo = new Hashtable();
		pause = false;
	}
	
	public virtual void  Update (){
		// Escape pauses only outside multiplayer and before the game ends.
		if (matchType != "Multi" && !gameEnd && Input.GetKeyUp(KeyCode.Escape))
			pauseGame();
	}
	
	public virtual void  pauseGame (){
			if(gamePause){
				gamePause = false;
				Time.timeScale = 1.0f;
			}
			else{
				gamePause = true;
				// A timeScale of 0 stops time-based updates until the next toggle or a return to
				// the main menu.
				Time.timeScale = 0.0f;
			}
	}
	
	public virtual void Main ()
	{
	}
}
