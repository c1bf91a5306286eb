/*
 * Builds a scrolling list of Photon friends, creating one "Friend" slot per entry in
 * PhotonNetwork.Friends. FindFriends requests the friend list from the database server, or
 * connects to Photon and the lobby when offline. Photon's OnUpdatedFriendList callback then
 * rebuilds every slot. Except on the object named FriendList_Panel, Update turns each FindFriends
 * call into a 15-second coroutine that calls FindFriends again, so polling continues. JoinFriend
 * writes join settings through PlayerPrefsScript and launches an online game in the friend's open
 * room.
 */
using UnityEngine;
using System.Collections;
using Photon;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendListManager : Photon.PunBehaviour
{
	public GameObject friendSlot;
	public InputField newfriendname;
	public Sprite connectedSprite;
	public Sprite notConnectedSprite;

	/// <summary>
	/// Set by FindFriends and read by Update, which clears it before starting the coroutine, so
	/// each FindFriends call schedules at most one delayed poll.
	/// </summary>
	private bool checkfriends = false;
	private string friendToDelete;
	private string playerToAdd;

	public void Update()
	{
		// On the object named FriendList_Panel the flag is never cleared and no poll is ever
		// scheduled.
		if (checkfriends && gameObject.name != "FriendList_Panel") 
		{
			checkfriends = false;
			StartCoroutine ("SetCheckFriends");
		}
	}

	public void AddFriend ()
	{
		DatabaseServerAPI.api.AddFriend (newfriendname.text);
		// Stopping coroutines cancels a pending poll, and checkfriends is already false by then,
		// so polling normally stops until FindFriends runs again.
		StopAllCoroutines ();
		RefreshFriendList ();
	}

	public void AddPlayer ()
	{
		DatabaseServerAPI.api.AddFriend (playerToAdd);
	}

	public void SetPlayerToAdd (Text name)
	{
		playerToAdd = name.text;
	}

	public void FindFriends()
	{
		checkfriends = true;
		if (PhotonNetwork.connected) 
		{
			DatabaseServerAPI.api.GetFriendlist ();
		} 
		else 
		{
			GameManagerMenuScript.gm.ConnectToPhotonAndLobby ();
		}
	}

	public void DeleteFriend ()
	{
		DatabaseServerAPI.api.DeleteFriend (friendToDelete);
		// The stored name is cleared after the request, so SetFriendToDelete has to run before
		// each DeleteFriend.
		friendToDelete = string.Empty;
	}

	private IEnumerator SetCheckFriends ()
	{
		yield return new WaitForSeconds (15);
		FindFriends ();
	}

	public void JoinFriend (FriendClass fc)
	{
		if (fc._IsOnline && fc._IsInRoom) 
		{
			RoomInfo[] rooms = PhotonNetwork.GetRoomList ();
			for (int i = 0; i < rooms.Length; i++) 
			{
				// A friend's room is found by name: the room must be named exactly like the friend
				// and be open.
				if (rooms [i].Name == fc._Name && rooms [i].IsOpen) 
				{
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

	private void CleanFriendList ()
	{
		// Scrolls the content back to the top, then removes only children named "Friend", so any
		// other children of the content stay.
		transform.FindChild ("FriendList_Mask/FriendList_Content").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
		foreach (Transform child in transform.FindChild("FriendList_Mask/FriendList_Content"))
		{
			if (child.name == "Friend")
			{
				Destroy (child.gameObject);
			}
		}
	}

	private void RefreshFriendList()
	{
		CleanFriendList ();

		if (PhotonNetwork.Friends != null && PhotonNetwork.Friends.Count > 0)
		{
			bool oneJoignable = false;
			int nbFriendsToDisplay = 0;

			for (int i = 0; i < PhotonNetwork.Friends.Count; i++)
			{
				// GameManagerMenuScript.gm.friendListAvatars is indexed with the same i as
				// PhotonNetwork.Friends, so it must be in the same order and at least as long.
				GameObject friend = (GameObject)Instantiate (friendSlot, transform.position, transform.rotation);
				friend.name = "Friend";
				friend.transform.SetParent (transform.FindChild ("FriendList_Mask/FriendList_Content"));
				friend.transform.localScale = new Vector3 (1, 1, 1);

				// Slot prefabs come in two layouts: a plain list with Name_Text, or a room list
				// with NameRoom_Text. In the room list, for en, de and ja-JP the localized text
				// follows the name; in other languages it comes before it.
				if (friend.transform.FindChild ("Name_Text"))
				{
					friend.transform.FindChild ("Name_Text").GetComponent<Text> ().text = PhotonNetwork.Friends [i].Name;
				} 
				else if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "en" || SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "de" || SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ja-JP")
				{
					friend.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = PhotonNetwork.Friends [i].Name + SmartLocalization.LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom");
				} 
				else 
				{
					friend.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayerNameRoom") + PhotonNetwork.Friends [i].Name;
				}

				if (friend.transform.FindChild ("Avatar_Image")) 
				{
					friend.transform.FindChild ("Avatar_Image").GetComponent<Image> ().sprite = DatabaseServerAPI.api.avatars [GameManagerMenuScript.gm.friendListAvatars [i]];
				} else if (friend.transform.FindChild ("AvatarRoom_Image")) 
				{
					friend.transform.FindChild ("AvatarRoom_Image").GetComponent<Image> ().sprite = DatabaseServerAPI.api.avatars [GameManagerMenuScript.gm.friendListAvatars [i]];
				}

				FriendClass fc = friend.GetComponent<FriendClass>();
				fc._Name = PhotonNetwork.Friends[i].Name;
				fc._IsOnline = PhotonNetwork.Friends[i].IsOnline;
				if (friend.transform.FindChild ("Connect_Image")) 
				{
					if(fc._IsOnline)
					{
						friend.transform.FindChild ("Connect_Image").GetComponent<Image> ().sprite = connectedSprite;
					}
					else
					{
						friend.transform.FindChild ("Connect_Image").GetComponent<Image> ().sprite = notConnectedSprite;
					}
				}
				fc._Room = PhotonNetwork.Friends[i].Room;
				fc._IsInRoom = PhotonNetwork.Friends[i].IsInRoom;

				// In the room layout a slot stays hidden unless the friend is in a room that is
				// open. In that case its label is rewritten, for example a friend Ann in a room
				// with 2 of 4 players gets "Ann's room - 2/4".
				if (friend.transform.FindChild ("NameRoom_Text"))
				{
					if (!fc._IsInRoom)
					{
						friend.SetActive (false);
					}
					else
					{
						friend.SetActive (false);
						for (int j = 0; j < PhotonNetwork.GetRoomList().Length; j++) 
						{
							if (fc._Name == PhotonNetwork.GetRoomList()[j].Name && PhotonNetwork.GetRoomList()[j].IsOpen) 
							{
								friend.transform.FindChild ("NameRoom_Text").GetComponent<Text> ().text = PhotonNetwork.Friends[i].Name + "'s room - " + PhotonNetwork.GetRoomList()[j].PlayerCount + "/" + PhotonNetwork.GetRoomList()[j].MaxPlayers;
								friend.SetActive (true);
								oneJoignable = true;
								nbFriendsToDisplay++;

								break;
							}
						}
					}
				} 
				else 
				{
					// In the plain layout every friend is shown, whether online or not.
					nbFriendsToDisplay++;
					friend.SetActive (true);
				}
			}

			// The arrow and its cover become opaque only when 5 or more slots are visible. With 4
			// slots, alpha 0 hides them.
			if (transform.FindChild ("Fleche_Image") && nbFriendsToDisplay >= 5) 
			{
				transform.FindChild ("Cache_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);
				transform.FindChild ("Fleche_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 1);
			}
			else if (transform.FindChild ("Fleche_Image"))
			{
				transform.FindChild ("Cache_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 0);
				transform.FindChild ("Fleche_Image").GetComponent<Image> ().color = new Color (1, 1, 1, 0);
			}

			// Only the room layout sets oneJoignable, so the loading image stays shown while no
			// open friend room has been found.
			if (oneJoignable)
			{
				if (transform.FindChild ("Loading_Image").gameObject.activeSelf) 
				{
					transform.FindChild ("Loading_Image").gameObject.SetActive (false);
				}
			}
			else
			{
				if (!transform.FindChild ("Loading_Image").gameObject.activeSelf) 
				{
					transform.FindChild ("Loading_Image").gameObject.SetActive (true);
				}
			}
		}
		else
		{
			// Old slots are already removed at this point, while the arrow and the loading image
			// keep their previous state.
			Debug.LogWarning("PhotonNetwork.Friends is empty!");
		}
	}

	public override void OnUpdatedFriendList() {
		RefreshFriendList ();
	}

	public void SetFriendToDelete (Text friendname)
	{
		friendToDelete = friendname.text;
	}
}
