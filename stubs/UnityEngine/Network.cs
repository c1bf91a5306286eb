// Stand-in for Unity's legacy Network over TCP on this machine, and for UnityWebRequest over
// HTTP: connections, their messages delivered at the start of a frame, and GET requests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine {
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError { NoError, CreateSocketOrThreadFailure, ConnectionFailed }
	public enum NetworkDisconnection { LostConnection, Disconnected }

	public struct NetworkPlayer {
		internal int id;
		public string ipAddress { get; internal set; }
		public int port { get; internal set; }
		public override string ToString () { return ipAddress + ":" + port; }
	}

	public static class Network {
		public static bool isMessageQueueRunning = true;
		public static NetworkPeerType peerType;
		static TcpListener listener;
		static TcpClient server;
		static Dictionary<int, TcpClient> clients = new Dictionary<int, TcpClient> ();
		static Dictionary<int, NetworkPlayer> players = new Dictionary<int, NetworkPlayer> ();
		internal static ConcurrentQueue<object[]> messages = new ConcurrentQueue<object[]> ();
		static int lastId;

		public static NetworkPlayer[] connections {
			get { lock (players) return new List<NetworkPlayer> (players.Values).ToArray (); }
		}

		public static bool HavePublicAddress () { return false; }

		public static NetworkConnectionError InitializeServer (int connections, int listenPort, bool useNat) {
			try {
				listener = new TcpListener (IPAddress.Loopback, listenPort);
				listener.Start ();
			} catch (SocketException e) {
				Debug.LogError (e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			peerType = NetworkPeerType.Server;
			Post ("OnServerInitialized");
			TcpListener l = listener;
			new Thread (() => Accept (l)) { IsBackground = true }.Start ();
			return NetworkConnectionError.NoError;
		}

		static void Accept (TcpListener l) {
			while (true) {
				TcpClient c;
				try { c = l.AcceptTcpClient (); } catch (Exception) { return; }
				IPEndPoint end = (IPEndPoint)c.Client.RemoteEndPoint;
				NetworkPlayer p = new NetworkPlayer { id = Interlocked.Increment (ref lastId), ipAddress = end.Address.ToString (), port = end.Port };
				lock (players) { players [p.id] = p; clients [p.id] = c; }
				Post ("OnPlayerConnected", p);
				Watch (c, () => {
					lock (players) { players.Remove (p.id); clients.Remove (p.id); }
					Post ("OnPlayerDisconnected", p);
				});
			}
		}

		public static NetworkConnectionError Connect (string ip, int remotePort) {
			TcpClient c = new TcpClient ();
			try {
				// an empty address names no host, as in Unity (.NET would take this machine)
				if (string.IsNullOrEmpty (ip)) throw new ArgumentException ("no address to connect to");
				c.Connect (ip, remotePort);
			} catch (Exception e) {
				Debug.Log (e.Message);
				Post ("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				return NetworkConnectionError.NoError;
			}
			server = c;
			peerType = NetworkPeerType.Client;
			Post ("OnConnectedToServer");
			Watch (c, () => {
				if (server != c) return;
				server = null;
				peerType = NetworkPeerType.Disconnected;
				Post ("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
			});
			return NetworkConnectionError.NoError;
		}

		// a thread that waits for the end of a connection
		static void Watch (TcpClient c, Action end) {
			new Thread (() => {
				byte[] buffer = new byte[256];
				try { while (c.GetStream ().Read (buffer, 0, buffer.Length) > 0) { } } catch (Exception) { }
				end ();
			}) { IsBackground = true }.Start ();
		}

		public static void Disconnect (int timeout) {
			if (peerType == NetworkPeerType.Client) {
				TcpClient c = server;
				server = null;
				c.Close ();
				Post ("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			} else if (peerType == NetworkPeerType.Server) {
				listener.Stop ();
				lock (players) foreach (TcpClient c in clients.Values) c.Close ();
			}
			peerType = NetworkPeerType.Disconnected;
		}

		public static void CloseConnection (NetworkPlayer target, bool sendDisconnectionNotification) {
			TcpClient c;
			lock (players) clients.TryGetValue (target.id, out c);
			if (c != null) c.Close ();
		}

		// this stand-in buffers no RPC
		public static void RemoveRPCs (NetworkPlayer target) { }

		static void Post (string message, params object[] args) {
			messages.Enqueue (new object[] { message, args });
		}

		internal static void Deliver () {
			object[] m;
			while (isMessageQueueRunning && messages.TryDequeue (out m)) Host.Broadcast ((string)m [0], (object[])m [1]);
		}
	}
}

namespace UnityEngine.Experimental.Networking {
	public class DownloadHandler {
		public string text;
	}

	public class UnityWebRequest : IDisposable {
		static readonly HttpClient client = new HttpClient (new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds (10) };
		HttpRequestMessage message;
		public bool isError;
		public string error;
		public long responseCode;
		public DownloadHandler downloadHandler = new DownloadHandler ();

		public static UnityWebRequest Get (string uri) {
			return new UnityWebRequest { message = new HttpRequestMessage (HttpMethod.Get, uri) };
		}

		public void SetRequestHeader (string name, string value) {
			message.Headers.TryAddWithoutValidation (name, value);
		}

		// the request is done here; the operation returned is already done
		public AsyncOperation Send () {
			try {
				using (HttpResponseMessage response = client.Send (message)) {
					responseCode = (long)response.StatusCode;
					downloadHandler.text = response.Content.ReadAsStringAsync ().Result;
				}
			} catch (Exception e) {
				isError = true;
				error = e.Message;
			}
			return new AsyncOperation { isDone = true, progress = 1 };
		}

		public void Dispose () {
			message.Dispose ();
		}
	}
}
