using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test: a new persistent data folder and lobby file, the scene built by the example host.
public class Game : IDisposable {
	protected readonly string dir = Directory.CreateTempSubdirectory ().FullName;
	protected static readonly string server = StartServer ();

	public Game () {
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", dir);
		Environment.SetEnvironmentVariable ("PHOTON_LOBBY", Path.Combine (dir, "lobby.txt"));
		Environment.SetEnvironmentVariable ("DATABASE_SERVER_URL", server);
		PhotonNetwork.connected = PhotonNetwork.insideLobby = false;
		PhotonNetwork.Friends = null;
		Host.sceneBuilder = Scenes.Build;
		Host.Reset ();
	}

	// the stand-in database server, in this process, on a free loopback port
	static string StartServer () {
		TcpListener free = new TcpListener (IPAddress.Loopback, 0);
		free.Start ();
		string port = ((IPEndPoint)free.LocalEndpoint).Port.ToString ();
		free.Stop ();
		MethodInfo main = Assembly.Load ("DatabaseServer").EntryPoint;
		new Thread (() => main.Invoke (null, new object[] { new[] { port } })) { IsBackground = true }.Start ();
		Thread.Sleep (500);
		return "http://127.0.0.1:" + port + "/";
	}

	protected static void Load (string scene = "menu") {
		Host.LoadScene (scene);
		Host.Step ();
	}

	// host commands, each followed by a frame
	protected static void Run (params string[] commands) {
		foreach (string command in commands) {
			Commands.Run (command);
			Host.Step ();
		}
	}

	protected static void Wait (float seconds) {
		for (int i = 0; i < seconds * 30 + 1; i++) Host.Step ();
	}

	protected static GameObject Go (string path) { return Scenes.Find (path); }
	protected static T C<T> (string path) where T : class { return Go (path).GetComponent<T> (); }
	protected static bool Shown (string path) { return Go (path).activeSelf; }

	public void Dispose () {
		Network.Disconnect (0);
		Directory.Delete (dir, true);
	}
}
