/*
 * Wraps Unity's legacy Network API for local multiplayer: starting a server, connecting a client,
 * disconnecting and kicking peers. A server that finishes initializing and a client that connects
 * both set the static mode flags to offline and load the mainLocal scene. Failures and connection
 * progress are reported through GameManagerMenuScript panels. Update pauses network message
 * processing while a level loads, so no messages are handled before the new scene exists.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class UnityRPCScript : MonoBehaviour {
	public static UnityRPCScript uRPC;
	public int howManyPlayerOnServer;
	public static bool gameOffline;
	public static bool gameOnline;
	public string ipadress = "127.0.0.1";
	public int port = 25001;

	void Awake(){
		uRPC = this;
	}

	// Update is called once per frame
	void Update () {
		if(Application.isLoadingLevel){
			Network.isMessageQueueRunning = false;
		}else{
			Network.isMessageQueueRunning = true;
		}
	}

	void OnServerInitialized(){
		gameOffline = true;
		gameOnline = false;
		Application.LoadLevel ("mainLocal");
	}

	void OnPlayerConnected(NetworkPlayer player){

	}

	void OnPlayerDisconnected(NetworkPlayer player){
		// Removes the RPCs buffered for the departed player, so later joiners do not receive them.
		Network.RemoveRPCs (player);
	}

	void OnConnectedToServer(){
		// Paused before the scene load; Update turns it back on once loading ends.
		Network.isMessageQueueRunning = false;
		GameManagerMenuScript.gm.ShowSucceedConnectionPanel ();
		gameOffline = true;
		gameOnline = false;
		Application.LoadLevel ("mainLocal");
	}

	void OnDisconnectedFromServer(NetworkDisconnection info){
	}

	void OnFailedToConnect(NetworkConnectionError error){
		// Every failure replaces the loading panel with the error panel.
		GameManagerMenuScript.gm.ShowErrorConnectionPanel ();
	}

	public void LaunchServer(){
		if(Network.peerType == NetworkPeerType.Disconnected){
			// NAT punchthrough is requested only when the machine has no public address.
			bool useNat = !Network.HavePublicAddress();
			// Allows up to five connections on the configured port.
			NetworkConnectionError result = Network.InitializeServer(5, this.port, useNat);
			if(result != NetworkConnectionError.NoError){
				GameManagerMenuScript.gm.ShowErrorConnectionPanel ();
			}
		}
	}

	public void ConnectToServer(string ip){
		if(Network.peerType == NetworkPeerType.Disconnected){
			Network.Connect(ip, this.port);
			GameManagerMenuScript.gm.ShowLoadingConnectionPanel ();
		}
	}

	public void DisconnectToServer(){
		if(Network.peerType == NetworkPeerType.Client){
			// Both branches close connections with a 250 ms timeout; nothing happens when already
			// disconnected.
			Network.Disconnect(250);
		}
		if(Network.peerType == NetworkPeerType.Server){
			Network.Disconnect(250);
		}
	}

	/// <summary>
	/// Returns the last connection with a matching IP, or a default NetworkPlayer when none match.
	/// </summary>
	public NetworkPlayer FindPlayerByIP(string ip){
		NetworkPlayer np = new NetworkPlayer ();
		for (int i = 0; i < Network.connections.Length; i++) {
			if(Network.connections[i].ipAddress == ip){
				np = Network.connections [i];
			}
		}
		return np;
	}

	public void KickPlayer(NetworkPlayer player, bool sendNotification){
		Network.CloseConnection(player, sendNotification); 
	}
}
