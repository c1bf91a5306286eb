/*
 * Lists open rooms from PhotonNetwork's room list as UI slots and lets the player join a chosen
 * one. FindRooms sets a flag that Update turns into a SetCheckRooms coroutine, which rebuilds the
 * list, waits three seconds and sets the flag again. PauseRefresh breaks this cycle by clearing
 * the flag and stopping coroutines, and StartRefresh restarts it and forgets the selection. When
 * onlyFriends is set, a room is shown only if its name equals a Photon friend's name.
 * SetCurrentJoinRoom remembers a slot button, and JoinRoom finds that room again by rebuilding
 * each room's display label and comparing it with the slot text.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;


public class RoomListManager : MonoBehaviour {
	public GameObject roomSlot;
	public bool onlyFriends;
	public GameObject currentJoinRoom;
	private bool checkrooms;
	private string currentNameRoom;


	// Update is called once per frame
	void Update () {
		if (checkrooms) {
			this.checkrooms = false;
			this.StartCoroutine ("SetCheckRooms");
		}
	}

	public void FindRooms(){
		this.checkrooms = true;
	}

	private IEnumerator SetCheckRooms(){
		this.RefreshRoomList ();
		yield return new WaitForSeconds (3);
		this.FindRooms ();
	}

	private void CleanRoomList(){
		this.transform.FindChild("RoomList_Mask/RoomList_Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		foreach(Transform child in this.transform.FindChild("RoomList_Mask/RoomList_Content")){
			if (child.name == "Room"){
				Destroy (child.gameObject);
			}
		}
	}

	public void RefreshRoomList(){
		// Clearing first means each call rebuilds the whole list from the current room list.
		this.CleanRoomList ();

		RoomInfo[] rooms = PhotonNetwork.GetRoomList ();
		// Counts the slots created; if it is still zero after the loop, the loading image comes
		// back.
		int roomFound = 0;

		if ( rooms.Length > 0 ) {
			for ( int i = 0; i < rooms.Length; i++ ) {
				if (!onlyFriends) {
					if (rooms [i].IsOpen) {
						roomFound++;
						GameObject slot = (GameObject)Instantiate (roomSlot, this.transform.position, this.transform.rotation);
						slot.name = "Room";
						slot.transform.SetParent (this.transform.FindChild ("RoomList_Mask/RoomList_Content"));
						slot.transform.localScale = new Vector3 (1, 1, 1);
						// For en, de and ja-JP the localized suffix follows the room name; other
						// languages put it first. JoinRoom repeats this exact rule, so the two
						// must change together.
						if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "en" || LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "de" || LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ja-JP") {
							slot.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = rooms [i].Name + LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom");
						} else {
							slot.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom") + rooms [i].Name;
						}
						// Shows occupancy as current over max, for example 3/4.
						slot.transform.FindChild ("NumberRoom_Text").GetComponent<Text> ().text = rooms [i].PlayerCount + "/" + rooms [i].MaxPlayers;
						slot.SetActive (true);
						// The first slot created hides the loading image.
						if (this.transform.FindChild ("Loading_Image").gameObject.activeSelf) {
							this.transform.FindChild ("Loading_Image").gameObject.SetActive (false);
						}
					}
				} else {
					if (PhotonNetwork.Friends != null) {
						// A room is matched to a friend by exact equality of the room name and the
						// friend name.
						for (int j = 0; j < PhotonNetwork.Friends.Count; j++) {
							if (rooms [i].Name == PhotonNetwork.Friends [j].Name) {
								if (rooms [i].IsOpen) {
									roomFound++;
									GameObject slot = (GameObject)Instantiate (roomSlot, this.transform.position, this.transform.rotation);
									slot.name = "Room";
									slot.transform.SetParent (this.transform.FindChild ("RoomList_Mask/RoomList_Content"));
									slot.transform.localScale = new Vector3 (1, 1, 1);
									if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "en" || LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "de" || LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ja-JP") {
										slot.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = rooms [i].Name + LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom");
									} else {
										slot.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom") + rooms [i].Name;
									}
									slot.transform.FindChild ("NumberRoom_Text").GetComponent<Text> ().text = rooms [i].PlayerCount + "/" + rooms [i].MaxPlayers;
									slot.SetActive (true);
									if (this.transform.FindChild ("Loading_Image").gameObject.activeSelf) {
										this.transform.FindChild ("Loading_Image").gameObject.SetActive (false);
									}
								}
							}
						}
					} else {
						// While Friends is null, this pass lists no friend rooms, and the friend
						// list is requested once for each room in the loop.
						DatabaseServerAPI.api.GetFriendlist ();
					}
				}
			}
			// The arrow threshold counts all rooms, including closed or filtered ones, not the
			// slots shown. With five rooms the arrow turns opaque even if no slot was listed.
			if (this.transform.FindChild("Fleche_Image") && rooms.Length > 4) {
				this.transform.FindChild ("Cache_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);
				this.transform.FindChild ("Fleche_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);
			} else if (this.transform.FindChild ("Fleche_Image")) {
				this.transform.FindChild ("Cache_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 0);
				this.transform.FindChild ("Fleche_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 0);
			}
			// Rooms exist but none passed the filters, so the loading image comes back.
			if(roomFound == 0 && !this.transform.FindChild ("Loading_Image").gameObject.activeSelf) {
				this.transform.FindChild ("Loading_Image").gameObject.SetActive (true);
			}
		
		} else if (!this.transform.FindChild ("Loading_Image").gameObject.activeSelf) {
			this.transform.FindChild ("Loading_Image").gameObject.SetActive (true);
		}
	}

	public void JoinRoom(){
		// Does nothing until a slot has been selected; StartRefresh clears the selection.
		if (this.currentJoinRoom) {
			RoomInfo[] rooms = PhotonNetwork.GetRoomList ();
			string room = string.Empty;
			for (int i = 0; i < rooms.Length; i++) {
				if (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "en" || LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "de" || LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ja-JP") {
					room = rooms [i].Name + LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom");
				} else {
					room = LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom") + rooms [i].Name;
				}
				// Matching by the displayed label only works while the current language is the one
				// used when the slot was built.
				if (room == this.currentJoinRoom.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text) {
					if (rooms [i].IsOpen) {
						// Stores the join settings before launching: Set_nbIA to 0, the joining,
						// joining-friend and online flags to 1, and the raw room name rather than
						// its label.
						PlayerPrefsScript.pps.Set_nbIA (0);
						PlayerPrefsScript.pps.Set_isJoining (1);
						PlayerPrefsScript.pps.Set_isJoiningFriend (1);
						PlayerPrefsScript.pps.Set_isOnline (1);
						PlayerPrefsScript.pps.Set_FriendRoom (rooms [i].Name);
						GameManagerMenuScript.gm.LaunchMultiOnlineGame ();
					}
				}
			}
		}
	}

	public void SetCurrentJoinRoom(GameObject button){
		this.currentJoinRoom = button;
		// Builds the confirmation text that SetText later shows: the slot label, a dot, then the
		// localized confirmation string.
		this.currentNameRoom = button.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text + "." + LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.AreYouSure");
	}

	public void PauseRefresh(){
		this.checkrooms = false;
		// StopAllCoroutines also halts a pending SetCheckRooms wait, so no refresh re-arms the
		// flag.
		this.StopAllCoroutines ();
	}

	public void StartRefresh(){
		this.checkrooms = true;
		// The selection is dropped because the next rebuild destroys the old slots.
		this.currentJoinRoom = null;
	}

	public void SetText(Text message){
		message.text = this.currentNameRoom;
	}
}
