/*
 * Each public entry starts a coroutine that wraps Ask in a CoroutineWithData, waits for it, then
 * reads cd.result: the answer body, or null on any failure. LoginAccount stores the returned token
 * and decoded name in PlayerPrefs, and the friend requests send that stored token back. The friend
 * list is decoded into GameManagerMenuScript.gm's lists and passed to PhotonNetwork.FindFriends;
 * adding or deleting a friend refetches the list only when the server accepted.
 */
using UnityEngine;
using UnityEngine.Experimental.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Talks to the database server: sign-in, friends and connected players. Reachable through api.
/// Each request is a GET whose values are escaped path segments after serverURL.
/// </summary>
public class DatabaseServerAPI : MonoBehaviour {

	public static DatabaseServerAPI api;
	public string serverURL = "http://127.0.0.1:8080/";
	public Sprite[] avatars;
	public GameObject loadingToServer;
	public GameObject loginPanel;
	[HideInInspector]
	public string _GetPlayersConnected;

	[Serializable] public class MyPlayerClass {
		public string name;			// en base64
		public int avatar;
	}

	[Serializable] public class MyAccountClass : MyPlayerClass {
		public string token;
	}

	void Awake () {
		api = this;
		// Built once from serverURL here, so a serverURL set after Awake does not reach it.
		_GetPlayersConnected = serverURL + "players/";
	}

	/// <summary>
	/// Throws FormatException when the text is not valid base64.
	/// </summary>
	public string ConvertBase64ToString (string base64) {
		return Encoding.UTF8.GetString (Convert.FromBase64String (base64));
	}

	// Yields the body of the answer last, or null when the server refused or could not be reached.
	private IEnumerator Ask (string path) {
		using (UnityWebRequest request = UnityWebRequest.Get (serverURL + path)) {
			yield return request.Send ();
			if (request.isError || request.responseCode != 200) {
				Debug.Log ("Database server: " + (request.isError ? request.error : request.responseCode.ToString ()));
				// Yielded last on purpose: CoroutineWithData keeps the last yielded value, which
				// would otherwise stay the Send operation and read as success.
				yield return null;
			} else {
				yield return request.downloadHandler.text;
			}
		}
	}

	private string Token () {
		return Uri.EscapeDataString (PlayerPrefs.GetString ("ProfilToken"));
	}

	public IEnumerator LoginAccount (string email, string hash) {
		CoroutineWithData cd = new CoroutineWithData (this, Ask ("login/" + Uri.EscapeDataString (email) + "/" + Uri.EscapeDataString (hash)));
		yield return cd.coroutine;
		// The loading panel closes either way; on failure the login panel is shown again.
		loadingToServer.SetActive (false);
		if (cd.result == null) {
			loginPanel.SetActive (true);
			yield break;
		}
		MyAccountClass account = JsonUtility.FromJson<MyAccountClass> ((string)cd.result);
		PlayerPrefs.SetString ("ProfilToken", account.token);
		PlayerPrefs.SetString ("AccountName", ConvertBase64ToString (account.name));
		loginPanel.SetActive (false);
	}

	public void GetFriendlist () {
		StartCoroutine (FriendList ());
	}

	private IEnumerator FriendList () {
		CoroutineWithData cd = new CoroutineWithData (this, Ask ("friends/" + Token ()));
		yield return cd.coroutine;
		if (cd.result == null) yield break;
		// The server answers with a bare JSON array, which JsonUtility cannot read at top level,
		// so it is wrapped in an object with a playerNames field.
		PlayerListManager.PlayersConnected friends = PlayerListManager.PlayersConnected.CreateFromJSON ("{\"playerNames\":" + cd.result + "}");
		// Both lists are replaced, not appended to, and share indices: name i goes with avatar i.
		GameManagerMenuScript.gm.friendListNames = new List<string> ();
		GameManagerMenuScript.gm.friendListAvatars = new List<int> ();
		foreach (MyPlayerClass friend in friends.playerNames) {
			GameManagerMenuScript.gm.friendListNames.Add (ConvertBase64ToString (friend.name));
			GameManagerMenuScript.gm.friendListAvatars.Add (friend.avatar);
		}
		PhotonNetwork.FindFriends (GameManagerMenuScript.gm.friendListNames.ToArray ());
	}

	public void AddFriend (string name) {
		StartCoroutine (ChangeFriend ("addfriend/" + Token () + "/" + Uri.EscapeDataString (name)));
	}

	public void DeleteFriend (string name) {
		StartCoroutine (ChangeFriend ("deletefriend/" + Token () + "/" + Uri.EscapeDataString (name)));
	}

	private IEnumerator ChangeFriend (string path) {
		CoroutineWithData cd = new CoroutineWithData (this, Ask (path));
		yield return cd.coroutine;
		if (cd.result != null) GetFriendlist ();
	}
}
