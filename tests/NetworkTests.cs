/*
 * Multiplayer tests for the lobby, spawning and match end, built from SceneTest helpers. Host.Sent
 * records outgoing RPCs with their name, arguments and mode, and Host.Deliver feeds an RPC back in
 * as if received. Host.Own and Host.Player hand objects to another peer, so tests can check what
 * happens when that peer leaves. Several tests loop over server, client or platform variants,
 * calling Host.Reset between them, and N3 carries the rank string from its server pass into its
 * client pass.
 */
using System.Collections;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class NetworkTests : SceneTest
{
	/// <summary>
	/// This returns the newest RPC with the name, or null; tests use the null to check that an RPC
	/// was removed or never sent.
	/// </summary>
	static SentRPC Sent (string name) { return Host.Sent.LastOrDefault (r => r.name == name); }
	/// <summary>
	/// These are all drawn labels in draw order, including empty ones, which is why N1's list
	/// begins with "".
	/// </summary>
	static string[] Texts () { return Host.Drawn.Select (d => d.text).ToArray (); }

	/// <summary>
	/// Avatars are Player-tagged prefabs with a NetworkView, so spawned copies can be found by tag
	/// and checked for ownership.
	/// </summary>
	static GameObject Avatar (string name)
	{
		GameObject avatar = Host.Prefab (name);
		avatar.tag = "Player";
		Add<NetworkView> (avatar);
		return avatar;
	}

	/// <summary>
	/// Level 1 builds SpawnParent with two spawns at x = 0 and x = 10, so a player's spawn spot
	/// shows which index it took.
	/// </summary>
	NetworkAdmin Lobby ()
	{
		NetworkAdmin admin = Admin ("Multi");
		admin.initialCam = Add<Camera> (Make ("InitialCam"));
		admin.initialCam.target = admin.transform;
		admin.avatar0 = Avatar ("Avatar").transform;
		Host.Level (1, () => {
			GameObject spawns = Make ("SpawnParent");
			for (int i = 0; i < 2; i++)
				Make ("Spawn" + i, spawns).transform.position = new Vector3 (i * 10, 0, 0);
		});
		Host.Frame ();
		return admin;
	}

	[Fact]
	public void N1_LobbyServerAndClient ()
	{
		NetworkAdmin admin = Lobby ();
		// The exact labels in order: status, the IP and name fields with their defaults, and the
		// three buttons.
		Assert.Equal (new[] { "", "Disconnected", "IPAddress: ", "127.0.0.1", "PlayerName:", "Player", "Start Server", "Connect", "Back to Main Menu" }, Texts ());
		// The typed text reaches the IP field without a click. The name field is clicked before
		// the next typing.
		Host.Type ("localhost");
		Host.Frame ();
		Assert.Equal ("localhost", admin.IPServer);
		Host.Click (Host.Find ("Player"));
		Host.Frame ();
		// The ';' here and the ':' in Ot:her check that names pass through playerInfo and RPC
		// arguments unchanged.
		Host.Type ("Ri;der");
		Host.Frame ();
		Host.Click ("Start Server");
		Host.Frame ();
		// Starting the server stores the local name under the local guid, sets loaded level 1 and
		// loads it on the next frame.
		Assert.True (Network.isServer);
		Assert.Equal ("Ri;der", admin.playerInfo [Network.player.guid]);
		Assert.Equal (1, admin.loadedLevel);
		Host.Frame ();
		Assert.Equal (1, Application.loadedLevel);
		Assert.Contains ("IP to be used: 127.0.0.1", Texts ());
		Assert.Contains ("Disconnect", Texts ());

		// The server answers AddPlayer by sending AddPlayerClient with the same guid and name, and
		// answers GetLevel with SetLevel 1.
		Host.Deliver (admin.networkView, "AddPlayer", "guid2", "Ot:her");
		Assert.Equal (new object[] { "guid2", "Ot:her" }, Sent ("AddPlayerClient").args);
		Host.Deliver (admin.networkView, "GetLevel");
		Assert.Equal (new object[] { 1 }, Sent ("SetLevel").args);
		Host.Frame ();
		Assert.Contains ("Ot:her", Texts ());
		Assert.Contains ("Connected Players:", Texts ());
		// Start!!! sends StartGameRPC buffered to others, hides the lobby and its camera, and sets
		// rank to the player count, 2.
		Host.Click ("Start!!!");
		Host.Frame ();
		int index = admin.playerInfo.Keys.Cast<string> ().ToList ().IndexOf (Network.player.guid);
		Assert.Equal (RPCMode.OthersBuffered, Sent ("StartGameRPC").mode);
		object[] start = Sent ("StartGameRPC").args;
		Assert.False (admin.showInitialGUI);
		Assert.False (admin.initialCam.gameObject.activeSelf);
		Assert.Equal (2, admin.rank);
		// The player spawns at the spawn matching its guid's position among playerInfo keys: index
		// 1 gives (10, 0, 0).
		Assert.Equal (new Vector3 (index * 10, 0, 0), admin.Player.transform.position);
		Assert.True (admin.Player.networkView.isMine);
		Assert.Equal (new[] { "Ot:her", "Ri;der" }, admin.playerInfo.Values.Cast<string> ().OrderBy (n => n));
		// Disconnect empties playerInfo, leaves the peer disconnected and destroys the spawned
		// player.
		Host.Click ("Disconnect");
		Host.Frame ();
		Assert.Empty (admin.playerInfo);
		Assert.Equal (NetworkPeerType.Disconnected, Network.peerType);
		Assert.False (admin.Player);

		Host.Reset ();
		admin = Lobby ();
		// The client part sets levelSel to 4; after Select Bike, level 5 is the one requested.
		admin.levelSel = 4;
		// Connect makes this peer a client, asks the server for the level and announces itself
		// with the default name Player.
		Host.Click ("Connect");
		Host.Frame ();
		Assert.True (Network.isClient);
		Assert.Equal (RPCMode.Server, Sent ("GetLevel").mode);
		Assert.Equal (new object[] { Network.player.guid, "Player" }, Sent ("AddPlayer").args);
		// Echoing AddPlayer's arguments back as AddPlayerClient adds this client, so the count
		// after Connected Players: is 1.
		Host.Deliver (admin.networkView, "AddPlayerClient", Sent ("AddPlayer").args);
		Host.Frame ();
		Assert.Contains ("Waiting for server to start game...", Texts ());
		Assert.Equal ("1", Host.Drawn [Host.Drawn.FindIndex (d => d.text == "Connected Players:") + 1].text);
		// SetLevel from the server requests that level at once, without waiting for a frame.
		Host.Deliver (admin.networkView, "SetLevel", 1);
		Assert.Equal (1, Host.PendingLevel);
		Host.Frame ();
		Host.Click ("Select Bike");
		Host.Frame ();
		Assert.Equal (5, Host.PendingLevel);
		Host.Frame ();
		// The server's recorded StartGameRPC arguments spawn this client's rider.
		Host.Deliver (admin.networkView, "StartGameRPC", start);
		GameObject rider = admin.Player;
		Host.Click ("Disconnect");
		Host.Frame ();
		// A client's Disconnect sends DelPlayer with its own guid to the server only, and destroys
		// its rider.
		Assert.Equal (new object[] { Network.player.guid }, Sent ("DelPlayer").args);
		Assert.Equal (RPCMode.Server, Sent ("DelPlayer").mode);
		Assert.False (rider);
		Assert.Equal (NetworkPeerType.Disconnected, Network.peerType);
		// Back to Main Menu loads level 0 and keeps the match type Multi.
		Host.Click ("Back to Main Menu");
		Host.Frame ();
		Assert.Equal (0, Host.PendingLevel);
		Assert.Equal ("Multi", admin.matchType);
		Host.Frame ();
		Host.Click ("Connect");
		Host.Frame ();
		Host.Deliver (admin.networkView, "AddPlayerClient", Sent ("AddPlayer").args);
		Host.Deliver (admin.networkView, "StartGameRPC", start);
		index = admin.playerInfo.Keys.Cast<string> ().ToList ().IndexOf (Network.player.guid);
		Assert.Equal (new Vector3 (index * 10, 0, 0), admin.Player.transform.position);
		// A second StartGameRPC leaves the player at the same spot.
		Host.Deliver (admin.networkView, "StartGameRPC", start);
		Assert.Equal (new Vector3 (index * 10, 0, 0), admin.Player.transform.position);
	}

	[Fact]
	public void N2_OlderLobby ()
	{
		// Each pass builds a MainNetAdmin scene and presses one button. Exit only checks that the
		// host quit, then ends the loop.
		foreach (string button in new[] { "Start Server", "Connect", "Exit" }) {
			Host.Reset ();
			MainNetAdmin net = Add<MainNetAdmin> (Make ("MainNetAdmin"));
			Add<NetworkView> (net.gameObject);
			net.initialGUI = new GUISkin ();
			net.initialCam = Add<Camera> (Make ("InitialCam"));
			net.initialCam.target = net.transform;
			net.avatar0 = Avatar ("Avatar").transform;
			// The avatar's 90-degree yaw is expected on the spawned player, compared to three
			// decimals.
			net.avatar0.eulerAngles = new Vector3 (0, 90, 0);
			net.spawn = Make ("Spawn").transform;
			net.spawn.position = new Vector3 (3, 0, 0);
			GameObject old = Make ("OldPlayer");
			old.tag = "Player";
			Host.Frame ();
			Host.Type ("localhost");
			Host.Click (button);
			Host.Frame ();
			Assert.Equal ("localhost", net.IPServer);
			if (button == "Exit") {
				Assert.True (Host.Quit);
				break;
			}
			// Only Connect removes the Player-tagged OldPlayer already in the scene; Start Server
			// keeps it.
			Assert.Equal (button == "Connect", !old);
			Assert.Equal (button == "Connect", Network.isClient);
			Assert.Equal (new Vector3 (3, 0, 0), net.Player.transform.position);
			Assert.Equal (90, net.Player.transform.eulerAngles.y, 3);
			Assert.False (net.showInitialGUI);
			Assert.False (net.initialCam.gameObject.activeSelf);
			Assert.Contains ("Spawned", Host.Log);
		}
		Host.Reset ();
		MainNetAdmin server = Add<MainNetAdmin> (Make ("MainNetAdmin"));
		Add<NetworkView> (server.gameObject);
		// The server is started directly, without the lobby button, to test what happens when a
		// peer leaves.
		Network.InitializeServer (50, 25000, false);
		Host.Frame ();
		Assert.Contains ("IP to be used: 127.0.0.1", Texts ());
		GameObject theirs = Make ("Theirs");
		// The Hello RPC is buffered from an object that Host.Own then gives to peer "other". After
		// that peer disconnects, the object is destroyed and Hello is gone from Host.Sent.
		Add<NetworkView> (theirs).RPC ("Hello", RPCMode.OthersBuffered);
		Host.Own (theirs, Host.Player ("other"));
		server.OnPlayerDisconnected (Host.Player ("other"));
		Host.Frame ();
		Assert.False (theirs);
		Assert.Null (Sent ("Hello"));
		Host.Click ("Disconnect");
		Host.Frame ();
		// The server's Disconnect sends ExitCL to the other peers.
		Assert.Equal (RPCMode.Others, Sent ("ExitCL").mode);
		Assert.Equal (NetworkPeerType.Disconnected, Network.peerType);
	}

	[Fact]
	public void N3_MatchRanksAndResult ()
	{
		string ranks = null;
		// The order matters: the server pass stores the ClientRank string in ranks, and the client
		// pass delivers it.
		foreach (string side in new[] { "server", "client", "winner" }) {
			Host.Reset ();
			NetworkAdmin admin = Admin ("Multi");
			// The inactive Lobby child is what CloseConnection later shows again, along with the
			// initial GUI.
			Make ("Lobby", admin.gameObject).SetActive (false);
			Add<GUITexture> (Make ("&Single Joystick"));
			Add<Joystick> (GameObject.Find ("&Single Joystick"));
			GameObject end = Make ("EndCamera");
			GameObject resultObj = Make ("Result");
			resultObj.tag = "MultiResult";
			MultiResult result = Add<MultiResult> (resultObj);
			BikeControl theirs = Bike (), mine = Bike ();
			Add<NetworkView> (mine.gameObject);
			Add<NetworkView> (theirs.gameObject);
			Host.Own (theirs.gameObject, Host.Player ("other"));
			Guns (mine);
			Guns (theirs);
			Host.Frame ();
			if (side == "client")
				Network.Connect ("localhost", 25000);
			else
				Network.InitializeServer (6, 25000, false);
			admin.playerInfo [Network.player.guid] = "Rider";
			admin.rank = 2;
			// After the first frame the bike has found the joystick, only the local bike's camera
			// is on, the end camera is off and each bike plays a looping sound.
			Assert.NotNull (mine.joystickCntrl);
			Assert.False (end.activeSelf);
			Assert.False (theirs.cam.activeSelf);
			Assert.True (mine.cam.activeSelf);
			Assert.All (new[] { mine, theirs }, b => Assert.True (b.GetComponentsInChildren<AudioSource> ().Any (a => a.loop && a.isPlaying)));
			if (side == "client") {
				// A client whose bike dies asks the server for its rank after about two seconds,
				// and ClientRank tags its name as Rider#2.
				mine.ApplyDamage (100);
				Host.Seconds (2.1f);
				Assert.Equal (new object[] { Network.player.guid }, Sent ("playerRank").args);
				Host.Deliver (admin.networkView, "ClientRank", ranks);
				Assert.Equal ("Rider#2", admin.playerInfo [Network.player.guid]);
				continue;
			}
			if (side == "winner") {
				// When the other bike dies and GameEnd arrives, Winner!!! is drawn and stays
				// drawn. The dead bike is gone after 2.1 seconds, and Escape quits.
				theirs.ApplyDamage (100);
				Host.Deliver (admin.networkView, "GameEnd");
				Host.Frame ();
				Assert.Contains ("Winner!!!", Texts ());
				Host.Seconds (2.1f);
				Assert.False (theirs);
				Assert.Contains ("Winner!!!", Texts ());
				Host.Press (KeyCode.Escape);
				Host.Frame ();
				Assert.True (Host.Quit);
				break;
			}
			// Holding Space for three frames fires two Bullets, each owned locally and parented to
			// the firing bike.
			Host.Hold (KeyCode.Space);
			Host.Frames (3);
			Bullet[] shots = Object.FindObjectsOfType (typeof(Bullet)).Cast<Bullet> ().ToArray ();
			Assert.Equal (2, shots.Length);
			Assert.All (shots, b => Assert.True (b.parent == mine.gameObject && b.networkView.isMine));
			Host.Hold (KeyCode.Space, false);

			// Attack only sends TakeDamage with the target's view ID and a float 10. Health stays
			// 100 until the RPC is delivered, then drops to 90.
			theirs.Attack (theirs.gameObject, 10);
			SentRPC hit = Sent ("TakeDamage");
			Assert.Equal (new object[] { theirs.networkView.viewID, 10f }, hit.args);
			Assert.Equal (100, theirs.health);
			Host.Deliver (hit);
			Assert.Equal (90, theirs.health);

			Host.Sent.Clear ();
			// Ping is buffered so the test can see the dead bike's buffered RPCs cleared after its
			// destruction.
			mine.networkView.RPC ("Ping", RPCMode.OthersBuffered);
			mine.ApplyDamage (100);
			// At 1.9 seconds the destruction particle is on. By 2.1 the bike is gone and the
			// server has ranked itself, sent ClientRank to others, sent GameEnd to all and shown
			// the end camera.
			Host.Seconds (1.9f);
			Assert.True (mine.destructionParticle.activeSelf);
			Host.Seconds (0.2f);
			Assert.Null (Sent ("Ping"));
			Assert.Equal ("Rider#2", admin.playerInfo [Network.player.guid]);
			Assert.Equal (1, admin.rank);
			Assert.Equal (RPCMode.Others, Sent ("ClientRank").mode);
			ranks = (string)Sent ("ClientRank").args [0];
			Assert.Equal (RPCMode.All, Sent ("GameEnd").mode);
			Assert.True (admin.gameEnd);
			Assert.False (mine);
			Assert.True (end.activeSelf);
			Host.Frame ();
			// The server's own bike died, so the result is a loss and Loser!!! is drawn.
			Assert.False (result.win);
			Assert.Contains ("Loser!!!", Texts ());

			Host.Connected (Host.Player ("other"));
			// Closing the other peer's connection empties Network.connections and returns to the
			// lobby child and initial GUI.
			theirs.CloseConnection (Host.Player ("other"));
			Assert.Empty (Network.connections);
			Assert.True (admin.transform.GetChild (0).gameObject.activeSelf && admin.showInitialGUI);

			BikeControlSingle early = EarlyBike ();
			Add<NetworkView> (early.gameObject);
			Make ("Main Camera", early.gameObject);
			Host.Frame ();
			// BikeControlSingle drops its health from 100 to 70 at once while sending TakeDamage
			// to all, unlike BikeControl above, which waits for delivery.
			early.Attack (early.gameObject, 30);
			Assert.Equal (70, early.health);
			Assert.Equal (RPCMode.All, Sent ("TakeDamage").mode);
		}
	}

	[Fact]
	public void N4_NetworkSpawn ()
	{
		// The platform decides which avatar spawns: Android the phone prefab, other platforms the
		// desktop one; Android also joins as a client.
		foreach (RuntimePlatform platform in new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.Android }) {
			Host.Reset ();
			Host.Platform = platform;
			Instantiate spawn = null;
			Transform desktop = Avatar ("Desktop").transform, phone = Avatar ("Phone").transform;
			Host.Level (2, () => {
				spawn = Add<Instantiate> (Make ("PlayerSpawn"));
				spawn.transform.position = new Vector3 (5, 0, 0);
				spawn.playerSpawn = desktop;
				spawn.playerSpawnAndroid = phone;
			});
			// Loading level 2 with no connection spawns no Player.
			Host.Load (2);
			Host.Frames (2);
			Assert.Null (GameObject.FindGameObjectWithTag ("Player"));
			if (platform == RuntimePlatform.Android)
				Network.Connect ("localhost", 25000);
			else
				Network.InitializeServer (6, 25000, false);
			// After starting or joining, reloading level 2 spawns exactly one clone at the spawn
			// point, owned locally.
			Host.Load (2);
			Host.Frames (2);
			GameObject bike = GameObject.FindGameObjectsWithTag ("Player").Single ();
			Assert.Equal (platform == RuntimePlatform.Android ? "Phone(Clone)" : "Desktop(Clone)", bike.name);
			Assert.Equal (new Vector3 (5, 0, 0), bike.transform.position);
			Assert.True (bike.networkView.isMine);
			Assert.True (spawn.getLevelLoaded ());
			// Once the clone belongs to peer "other", that peer's disconnect destroys it and
			// removes its buffered Hello RPC.
			Host.Own (bike, Host.Player ("other"));
			bike.networkView.RPC ("Hello", RPCMode.OthersBuffered);
			spawn.OnPlayerDisconnected (Host.Player ("other"));
			Host.Frame ();
			Assert.False (bike);
			Assert.Null (Sent ("Hello"));
		}
	}

	[Fact]
	public void N5_EscapeLeavesTheMultiplayerLevelList ()
	{
		NetworkAdmin admin = Admin ("Multi");
		LevelSelection sel = Add<LevelSelection> (Make ("LevelSelection"));
		sel.skin = new GUISkin ();
		sel.multiLevels = new[] { 6 };
		sel.multiLevelTex = new Texture[] { Tex ("multi6") };
		sel.multiLevelText = new[] { "six" };
		sel.levels = new[] { 3 };
		sel.levelTex = new Texture[] { Tex ("level3") };
		sel.levelText = new[] { "three" };
		Host.Frame ();
		Network.InitializeServer (6, 25000, false);
		// Escape on the multiplayer level list, with a server running, disconnects, activates the
		// admin and asks for level 0.
		Host.Press (KeyCode.Escape);
		Host.Frames (2);
		Assert.Equal (NetworkPeerType.Disconnected, Network.peerType);
		Assert.True (admin.gameObject.activeSelf);
		Assert.Equal (0, Host.PendingLevel);
	}
}
