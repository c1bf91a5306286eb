/*
 * Drives every launch path of the menu end to end: local play, hosting and joining a LAN game, the
 * raw LAN server, online Photon rooms, the tutorial and the Photon lobby connection. Each test
 * checks the panels shown along the way and the scene that ends up loaded. Every test calls Load
 * from the Game base class, then calls launch methods on gm and steps or waits the Host until the
 * scene switch should have happened. The LAN tests open real sockets on loopback port 25001, so
 * that port must be free. The online tests seed the lobby with Lobby strings before loading.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LaunchTests : Game {
	[Fact]
	public void LocalGame () {
		Load ();
		gm.LaunchMultiLocalGame ();
		Host.Step ();
		Assert.Null (Go ("Canvas/MainMenu_Panel"));
		Assert.Equal ("AllMute", Scenes.mixer.snapshot);
		Assert.True (Shown ("Canvas/Loading_Panel"));
		float bar = 0;
		// Steps at most 60 frames while the scene is still menu and keeps the widest loading-bar
		// scale seen, so the check below proves the bar grew past 10 at some point instead of
		// relying on its final value.
		for (int i = 0; i < 60 && Host.sceneName == "menu"; i++, Host.Step ())
			bar = Math.Max (bar, Go ("Canvas/Loading_Panel/LoadingBar").transform.localScale.x);
		Assert.True (bar > 10);
		Assert.Equal ("mainLocal", Host.sceneName);
	}

	[Fact]
	public void HostALanGame () {
		// Stored before Load. With this flag set, the same LaunchMultiLocalGame call used in
		// LocalGame leaves the peer acting as a server.
		PlayerPrefs.SetInt ("isLAN", 1);
		Load ();
		gm.LaunchMultiLocalGame ();
		Assert.Equal (NetworkPeerType.Server, Network.peerType);
		// A plain TCP connect to port 25001 proves the server is listening. The scene is checked
		// only after a short wait.
		new TcpClient ("127.0.0.1", 25001).Close ();
		Wait (0.1f);
		Assert.Equal ("mainLocal", Host.sceneName);
	}

	[Fact]
	public void JoinALanGame () {
		Load ();
		// The first attempt runs with nothing listening on 25001, so the error panel is expected.
		// Once a listener is started, the same call must show the connecting panel and end with
		// the peer as a client.
		gm.RejoindreServeurLocal ();
		Host.Step ();
		Assert.True (Shown ("Canvas/ErrorConnexion_Panel"));
		TcpListener server = new TcpListener (IPAddress.Loopback, 25001);
		server.Start ();
		gm.RejoindreServeurLocal ();
		Assert.True (Shown ("Canvas/ConnexionOnline_Panel"));
		Host.Step ();
		Assert.Equal (NetworkPeerType.Client, Network.peerType);
		server.Stop ();
		Assert.Equal ("mainLocal", Host.sceneName);
	}

	[Fact]
	public void RunTheLanServer () {
		Load ();
		UnityRPCScript.uRPC.LaunchServer ();
		// The 2000 ms receive timeout bounds the blocking Read below in case the kick never closes
		// the socket.
		TcpClient client = new TcpClient ("127.0.0.1", 25001) { ReceiveTimeout = 2000 };
		Wait (0.2f);
		NetworkPlayer player = UnityRPCScript.uRPC.FindPlayerByIP ("127.0.0.1");
		Assert.Equal (((IPEndPoint)client.Client.LocalEndPoint).Port, player.port);
		UnityRPCScript.uRPC.KickPlayer (player, true);
		// A zero-byte Read means the server closed the connection after the kick.
		Assert.Equal (0, client.GetStream ().Read (new byte[1], 0, 1));
		// The thread sleep followed by frame waiting leaves time for the dropped connection to
		// leave Network.connections.
		Thread.Sleep (200);
		Wait (0.1f);
		Assert.Empty (Network.connections);
		UnityRPCScript.uRPC.DisconnectToServer ();
		Assert.Equal (NetworkPeerType.Disconnected, Network.peerType);
	}

	[Fact]
	public void OnlineGame () {
		// Seeds one full room and one open room. With isJoining set and the lobby entered,
		// launching must join and reach mainLocal.
		Lobby ("room full 4 4", "room open 1 4");
		Load ();
		PlayerPrefsScript.pps.Set_isJoining (1);
		InLobby ();
		gm.LaunchMultiOnlineGame ();
		Wait (2);
		Assert.Equal ("mainLocal", Host.sceneName);
	}

	[Fact]
	public void OnlineGameErrors () {
		// Each of the three calls changes one condition. The first runs before entering the lobby.
		// The second runs inside the lobby with only the seeded full and closed rooms. The third
		// runs disconnected with isJoining cleared. Each condition maps to its own error panel,
		// and none of them leaves the menu scene.
		Lobby ("room full 4 4", "room closed 1 4 closed");
		Load ();
		PlayerPrefsScript.pps.Set_isJoining (1);
		gm.LaunchMultiOnlineGame ();
		Assert.True (Shown ("Canvas/Error0_Panel"));
		InLobby ();
		gm.LaunchMultiOnlineGame ();
		Assert.True (Shown ("Canvas/Error1_Panel"));
		PhotonNetwork.connected = false;
		PlayerPrefsScript.pps.Set_isJoining (0);
		gm.LaunchMultiOnlineGame ();
		Assert.True (Shown ("Canvas/Error2_Panel"));
		Wait (2);
		Assert.Equal ("menu", Host.sceneName);
	}

	[Fact]
	public void Tutorial () {
		Load ();
		gm.LaunchTutorialGame ();
		// Launching the tutorial sets both FirstGame and isTutorial. After the reload, the
		// notifications toggle is off, as MenuTests also expects whenever FirstGame is 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("FirstGame"));
		Assert.Equal (1, PlayerPrefs.GetInt ("isTutorial"));
		Wait (2);
		Assert.Equal ("mainLocal", Host.sceneName);
		Load ();
		Assert.False (C<UnityEngine.UI.Toggle> ("Canvas/Settings_Panel/NotificationsText/Toggle").isOn);
	}

	[Fact]
	public void PhotonLobby () {
		Load ();
		gm.ConnectToPhotonAndLobby ();
		// The connection is immediate, but the loading panel stays up through lobby entry and
		// hides only after a further wait.
		Assert.True (PhotonNetwork.connected && Shown ("Canvas/LoadingPhoton_Panel"));
		Wait (3);
		Assert.True (PhotonNetwork.insideLobby && Shown ("Canvas/LoadingPhoton_Panel"));
		Wait (3);
		Assert.False (Shown ("Canvas/LoadingPhoton_Panel"));
	}

	[Fact]
	public void LobbyFigures () {
		Lobby ("room full 4 4", "room closed 1 4 closed", "room hidden 1 4 hidden", "room open 2 4", "player aki", "player bo full");
		Load ();
		// All three figures stay empty until both connected and insideLobby are set. Setting
		// connected alone still yields 0 rooms and 0 players.
		Assert.False (gm.IsThereRoomAvailable ());
		PhotonNetwork.connected = true;
		Assert.Equal (0, gm.HowManyRoomsRunning ());
		Assert.Equal (0, gm.HowManyPlayersConnected ());
		PhotonNetwork.insideLobby = true;
		Assert.True (gm.IsThereRoomAvailable ());
		Assert.Equal (1, gm.HowManyRoomsRunning ());
		Assert.Equal (11, gm.HowManyPlayersConnected ());
	}

	[Fact]
	public void CameraDepth () {
		Load ("mainLocal");
		// Loading mainLocal directly gives the camera depth mode. After a reload, a mode set by
		// hand must survive a Step.
		Assert.Equal (DepthTextureMode.Depth, C<Camera> ("MainCamera").depthTextureMode);
		Host.LoadScene ("mainLocal");
		C<Camera> ("MainCamera").depthTextureMode = DepthTextureMode.DepthNormals;
		Host.Step ();
		Assert.Equal (DepthTextureMode.DepthNormals, C<Camera> ("MainCamera").depthTextureMode);
	}
}
