/*
 * Shows the connected players in a scrollable UI panel and refreshes it from a web API about once
 * a minute. FindPlayers sets a flag, and Update turns that flag into one SetCheckPlayers
 * coroutine. That coroutine refreshes the list, waits 60 seconds and sets the flag again, so the
 * cycle keeps repeating. RefreshPlayerList fetches JSON through GetConnectedPlayers, which stores
 * the raw text in the shared playerNamesJSON field. GetAllPlayerNames then parses that field into
 * the parallel playerNames and playerAvatars lists, which are used to build one slot per player.
 * AddPlayer sends whichever name SetPlayerToAdd captured last.
 */
using UnityEngine;
using SmartLocalization;
using System.Collections;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.Experimental.Networking;
using System.Collections.Generic;


public class PlayerListManager : MonoBehaviour {
	public GameObject playerSlot;

	public List<string> playerNames = new List<string>();
	public List<int> playerAvatars = new List<int>();
	private string playerNamesJSON;
	private bool checkplayers;
	private string playerToAdd;
	/// <summary>
	/// The response array is wrapped under a playerNames key to match this shape, because
	/// JsonUtility cannot parse a top-level array.
	/// </summary>
	[System.Serializable] public struct PlayersConnected {
		public DatabaseServerAPI.MyPlayerClass[] playerNames;
		public static PlayersConnected CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<PlayersConnected>(jsonString);
		}
	}


	// Update is called once per frame
	void Update () {
		// Clearing the flag before starting the coroutine means at most one SetCheckPlayers starts
		// per frame, however often FindPlayers was called.
		if (checkplayers) {
			this.checkplayers = false;
			this.StartCoroutine ("SetCheckPlayers");
		}
	}

	public void AddPlayer(){
		// Uses the name from the most recent SetPlayerToAdd call; before any such call the field
		// is null.
		DatabaseServerAPI.api.AddFriend (this.playerToAdd);
	}

	public void SetPlayerToAdd(Text name){
		this.playerToAdd = name.text;
	}

	public void FindPlayers(){
		this.checkplayers = true;
	}

	private IEnumerator SetCheckPlayers(){
		this.RefreshList ();
		// The next cycle is re-armed through FindPlayers after the wait, so Update starts it
		// instead of this coroutine calling itself.
		yield return new WaitForSeconds (60);
		this.FindPlayers ();
	}

	private void CleanPlayerList(){
		// Scrolls the content back to the top, then removes only children named "Player", so any
		// other children of the content stay.
		this.transform.FindChild("PlayerList_Mask/PlayerList_Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		foreach(Transform child in this.transform.FindChild("PlayerList_Mask/PlayerList_Content")){
			if (child.name == "Player"){
				Destroy (child.gameObject);
			}
		}
	}

	public void RefreshList(){
		this.StartCoroutine (this.RefreshPlayerList ());
	}

	private IEnumerator RefreshPlayerList () {
		// The request coroutine yields either "fail" or "success", and the result is compared
		// against "fail" below.
		CoroutineWithData cd = new CoroutineWithData (this, GetConnectedPlayers (DatabaseServerAPI.api._GetPlayersConnected + PlayerPrefs.GetString ("ProfilToken") + "/Tokaido/30"));
		yield return cd.coroutine;
		if ((string)cd.result != "fail") {
			// Old slots are cleared only after a successful fetch, so a failed request leaves the
			// previous list on screen.
			this.CleanPlayerList ();
			this.GetAllPlayerNames ();

				// With an empty player list no slots are built, and the else branch shows the
				// loading image instead.
				if (this.playerNames.Count > 0) {
					for (int i = 0; i < this.playerNames.Count; i++) {
						GameObject slot = (GameObject)Instantiate (playerSlot, this.transform.position, this.transform.rotation);
						slot.name = "Player";
						slot.transform.SetParent (this.transform.FindChild ("PlayerList_Mask/PlayerList_Content"));
						slot.transform.localScale = new Vector3 (1, 1, 1);
					slot.transform.FindChild("NamePlayer_Text").GetComponent<Text> ().text = playerNames[i];
					// playerAvatars[i] pairs with playerNames[i] because both lists are filled in
					// the same loop; its value indexes the shared avatars sprite array.
					slot.transform.FindChild ("AvatarPlayer_Image").GetComponent<Image> ().sprite = DatabaseServerAPI.api.avatars [this.playerAvatars [i]];
						slot.SetActive (true);
					}
				
					if (this.transform.FindChild ("Loading_Image").gameObject.activeSelf) {
						this.transform.FindChild ("Loading_Image").gameObject.SetActive (false);
					}				
					
					// The arrow and its cover image turn opaque when there are more than six
					// players and fully transparent otherwise, for example seven players gives
					// alpha 1. Both are skipped when no arrow child exists.
					if (this.transform.FindChild ("Fleche_Image") && this.playerNames.Count > 6) {
					this.transform.FindChild ("Cache_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);
					this.transform.FindChild ("Fleche_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);
					} else if (this.transform.FindChild ("Fleche_Image")) {
					this.transform.FindChild ("Cache_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 0);
					this.transform.FindChild ("Fleche_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 0);
					}
				} else if (!this.transform.FindChild ("Loading_Image").gameObject.activeSelf) {
					this.transform.FindChild ("Loading_Image").gameObject.SetActive (true);
				}
		
		
		}

		// A second request to the same URL refreshes playerNamesJSON before the title count is
		// computed from it.
		CoroutineWithData cd2 = new CoroutineWithData (this, GetConnectedPlayers (DatabaseServerAPI.api._GetPlayersConnected + PlayerPrefs.GetString ("ProfilToken") + "/Tokaido/30"));
		yield return cd2.coroutine;
			if ((string)cd2.result != "fail") {	
			// Wraps the raw array as {"playerNames": ...} so it parses into PlayersConnected; the
			// title shows its length after the localized label.
			PlayersConnected playersConnected = JsonUtility.FromJson<PlayersConnected> ("{\"playerNames\":" + this.playerNamesJSON + "}");
			this.transform.FindChild("Title_Text").GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("SmartLocalization.Zz.3.PlayersConnected") + " : " + playersConnected.playerNames.Length;
		
		}
	}	

	private IEnumerator GetConnectedPlayers(string url) {
		using (UnityWebRequest request = UnityWebRequest.Get (url)) {
			request.SetRequestHeader ("Content-Type", "application/json");
			Debug.Log ("PlayerConnected asked");
			// Yielding Send resumes this coroutine once the response or the error arrives.
			yield return request.Send ();
			if (request.isError) {
				Debug.Log ("WWW ERROR: " + request.error);  // error
				yield return "fail";

			} else {
				Debug.Log ("Players Connected: " + request.downloadHandler.text);
				// The body is stored in the shared field instead of being returned; callers read
				// playerNamesJSON afterwards.
				this.playerNamesJSON = request.downloadHandler.text;
				yield return "success";
			}
		}
	}

	private void GetAllPlayerNames(){
		this.playerNames.Clear ();
		this.playerNames.TrimExcess ();
		this.playerAvatars.Clear ();
		this.playerAvatars.TrimExcess ();
		// Empty text skips parsing and leaves both lists empty. Otherwise each name passes through
		// ConvertBase64ToString before it is stored.
		if(this.playerNamesJSON != string.Empty){
			PlayersConnected playersConnected = JsonUtility.FromJson<PlayersConnected> ("{\"playerNames\":" + this.playerNamesJSON + "}");
			for (int i = 0; i < playersConnected.playerNames.Length; i++) {
				this.playerNames.Add (DatabaseServerAPI.api.ConvertBase64ToString (playersConnected.playerNames [i].name));
				this.playerAvatars.Add (playersConnected.playerNames [i].avatar);
			}
		}
	}
}
