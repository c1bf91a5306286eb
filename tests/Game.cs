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
	static readonly HttpClient http = new HttpClient ();

	public Game () {
		Directory.SetCurrentDirectory (dir);
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", dir);
		Environment.SetEnvironmentVariable ("PHOTON_LOBBY", Path.Combine (dir, "lobby.txt"));
		Environment.SetEnvironmentVariable ("DATABASE_SERVER_URL", server);
		PhotonNetwork.connected = PhotonNetwork.insideLobby = false;
		PhotonNetwork.Friends = null;
		SmartLocalization.LanguageManager.Instance.ChangeLanguage ("en");
		Host.sceneBuilder = Scenes.Build;
		Host.Reset ();
	}

	// an account on the server, signed in: its token
	protected static string SignIn (string name, string url = null) {
		string body = http.GetStringAsync ((url ?? server) + "login/" + name + "%40t.org/h").Result;
		return body.Substring (10, 32);
	}

	protected static string Ask (string path) { return http.GetStringAsync (server + path).Result; }

	protected static string Unique (string name) { return name + Guid.NewGuid ().ToString ("N").Substring (0, 6); }

	protected void Lobby (params string[] lines) { File.WriteAllLines (Path.Combine (dir, "lobby.txt"), lines); }

	protected static void InLobby () { PhotonNetwork.connected = PhotonNetwork.insideLobby = true; }

	protected static GameManagerMenuScript gm { get { return GameManagerMenuScript.gm; } }

	protected static float Level (string name) {
		float value;
		Scenes.mixer.GetFloat (name, out value);
		return value;
	}

	// the active slots of a list
	protected static List<Transform> Slots (string content) {
		return Go (content).transform.Cast<Transform> ().Where (t => t.gameObject.activeSelf).ToList ();
	}

	// the stand-in database server, in this process, on a free loopback port
	protected static string StartServer () {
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
		Directory.SetCurrentDirectory (Path.GetTempPath ());
		Directory.Delete (dir, true);
	}
}
