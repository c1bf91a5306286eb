/*
 * Covers the menu's online features against the database server and a seeded Photon lobby: the
 * sign-in check, the friend list and its polling, adding and deleting friends, joining a friend or
 * a room, the connected players list, room list refresh, localized room labels and the scroll hint
 * arrows. Accounts are created with SignIn on names passed through Unique, and friendships are
 * added with addfriend requests through Ask before Load. Results are read back by walking the
 * slots under each list's content object and reading the Text of a named child.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : Game {
	const string friends = "Canvas/FriendList_Panel/FriendList_Mask/FriendList_Content";
	const string friendRooms = "Canvas/FriendRooms_Panel/FriendList_Mask/FriendList_Content";
	const string rooms = "Canvas/RoomList_Panel/RoomList_Mask/RoomList_Content";

	/// <summary>
	/// Reads the Text component of the named child of one list slot. Labels applies this to every
	/// slot under a content path, in slot order.
	/// </summary>
	static string Label (Transform slot, string child) { return slot.FindChild (child).GetComponent<Text> ().text; }

	static IEnumerable<string> Labels (string content, string child) { return Slots (content).Select (s => Label (s, child)); }

	// a signed-in player with these friends on the server
	static string Player (params string[] friendNames) {
		// The main account is signed in first, and each friend is signed in before its addfriend
		// request so the request names an existing account. The token goes into ProfilToken, so
		// the loaded menu acts as this player.
		string token = SignIn (Unique ("aki"));
		foreach (string friend in friendNames) {
			SignIn (friend);
			Ask ("addfriend/" + token + "/" + friend);
		}
		PlayerPrefs.SetString ("ProfilToken", token);
		return token;
	}

	[Fact]
	public void SignInCheck () {
		string aki = Unique ("aki");
		SignIn (aki);
		Load ();
		// With no token stored, the login panel shows. A wrong hash keeps the login panel after
		// the request returns. The right hash hides both panels, stores the account name, and
		// replaces the stale token with the one the server issues.
		gm.CheckIfConnected ();
		Assert.True (Shown ("Canvas/Login_Panel"));
		PlayerPrefs.SetString ("ProfilToken", "old");
		PlayerPrefs.SetString ("AccountEmail", aki + "@t.org");
		PlayerPrefs.SetString ("NewHash", "wrong");
		gm.CheckIfConnected ();
		Wait (0.3f);
		Assert.True (Shown ("Canvas/Login_Panel") && !Shown ("Canvas/LoadingToServer_Panel"));
		PlayerPrefs.SetString ("NewHash", "h");
		gm.CheckIfConnected ();
		Wait (0.3f);
		Assert.False (Shown ("Canvas/Login_Panel") || Shown ("Canvas/LoadingToServer_Panel"));
		Assert.Equal (aki, PlayerPrefs.GetString ("AccountName"));
		Assert.Equal (SignIn (aki), PlayerPrefs.GetString ("ProfilToken"));
	}

	[Fact]
	public void FriendList () {
		string bo = Unique ("bo"), cy = Unique ("cy");
		Player (bo, cy);
		Lobby ("player " + bo);
		Load ();
		gm.ShowFriendList ();
		// The first FindFriends only connects to Photon and shows the loading panel. The second
		// call, made once connected, fills the list in the order the friends were added. The
		// friend present in the lobby shows Connected, the other shows NotConnected, and each
		// avatar sprite follows gm.friendListAvatars at the slot's index.
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		Assert.True (PhotonNetwork.connected && Shown ("Canvas/LoadingPhoton_Panel"));
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		Wait (0.3f);
		Assert.Equal (new[] { bo, cy }, Labels (friends, "Name_Text"));
		Transform slot = Slots (friends) [1];
		Assert.Equal ("NotConnected", slot.FindChild ("Connect_Image").GetComponent<Image> ().sprite.name);
		Assert.Equal ("Avatar" + gm.friendListAvatars [1], slot.FindChild ("Avatar_Image").GetComponent<Image> ().sprite.name);
		Assert.Equal ("Connected", Slots (friends) [0].FindChild ("Connect_Image").GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void FriendPollingSkipsTheFriendListPanel () {
		string token = Player (), bo = Unique ("bo"), cy = Unique ("cy");
		Load ();
		InLobby ();
		gm.ShowFriendList ();
		Go ("Canvas/FriendRooms_Panel").SetActive (false);
		// While FriendRooms_Panel is inactive, FindFriends on the friend list panel brings no
		// later additions: a friend added afterwards is still absent after 16 s. Once
		// FriendRooms_Panel is active and its own FindFriends runs, both later friends appear
		// within another 16 s.
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		SignIn (bo);
		Ask ("addfriend/" + token + "/" + bo);
		Wait (16);
		Assert.Empty (Slots (friends));
		Go ("Canvas/FriendRooms_Panel").SetActive (true);
		C<FriendListManager> ("Canvas/FriendRooms_Panel").FindFriends ();
		SignIn (cy);
		Ask ("addfriend/" + token + "/" + cy);
		Wait (16);
		Assert.Equal (new[] { bo, cy }, Labels (friends, "Name_Text"));
	}

	[Fact]
	public void AddAndDeleteFriends () {
		string bo = Unique ("bo"), cy = Unique ("cy");
		SignIn (bo);
		SignIn (cy);
		Player ();
		Load ();
		InLobby ();
		gm.ShowFriendList ();
		// An existing account is added, and an unknown name adds nothing. A second friend is then
		// picked from the refreshed player list. Deleting the first Friend slot removes the
		// earlier friend and leaves only the second.
		Run ("type Canvas/FriendList_Panel/NewFriend_InputField " + bo, "call Canvas/FriendList_Panel FriendListManager.AddFriend");
		Run ("type Canvas/FriendList_Panel/NewFriend_InputField nobody", "call Canvas/FriendList_Panel FriendListManager.AddFriend");
		C<PlayerListManager> ("Canvas/PlayerList_Panel").RefreshList ();
		Wait (0.3f);
		Assert.Equal (new[] { bo }, Labels (friends, "Name_Text"));
		Transform player = Slots ("Canvas/PlayerList_Panel/PlayerList_Mask/PlayerList_Content").First (s => Label (s, "NamePlayer_Text") == cy);
		C<PlayerListManager> ("Canvas/PlayerList_Panel").SetPlayerToAdd (player.FindChild ("NamePlayer_Text").GetComponent<Text> ());
		C<PlayerListManager> ("Canvas/PlayerList_Panel").AddPlayer ();
		Wait (0.3f);
		Run ("call Canvas/FriendList_Panel FriendListManager.SetFriendToDelete " + friends + "/Friend/Name_Text", "call Canvas/FriendList_Panel FriendListManager.DeleteFriend");
		Wait (0.3f);
		Assert.Equal (new[] { cy }, Labels (friends, "Name_Text"));
	}

	[Fact]
	public void JoinAFriend () {
		string bo = Unique ("bo"), cy = Unique ("cy");
		Player (bo, cy);
		Lobby ("room " + bo + " 1 4", "room " + cy + " 2 4 closed");
		Load ();
		// The scroll arrow is destroyed, and the wait lets the destruction take effect, so the
		// friend rooms list must still fill without it.
		UnityEngine.Object.Destroy (Go ("Canvas/FriendRooms_Panel/Fleche_Image"));
		Wait (0.1f);
		InLobby ();
		C<FriendListManager> ("Canvas/FriendRooms_Panel").FindFriends ();
		Wait (0.3f);
		// Only the friend's open room is listed, labelled with the owner name, "'s room - " and
		// the player count. The friend's closed room is left out, and the loading image is hidden.
		Assert.Equal (new[] { bo + "'s room - 1/4" }, Labels (friendRooms, "NameRoom_Text"));
		Assert.False (Shown ("Canvas/FriendRooms_Panel/Loading_Image"));
		// Joining stores the friend's name in FriendRoom and sets isJoiningFriend, then the game
		// reaches mainLocal.
		C<FriendListManager> ("Canvas/FriendRooms_Panel").JoinFriend (Slots (friendRooms) [0].GetComponent<FriendClass> ());
		Assert.Equal (bo, PlayerPrefs.GetString ("FriendRoom"));
		Assert.Equal (1, PlayerPrefs.GetInt ("isJoiningFriend"));
		Wait (2);
		Assert.Equal ("mainLocal", Host.sceneName);
	}

	[Fact]
	public void ConnectedPlayers () {
		string url = StartServer (), content = "Canvas/PlayerList_Panel/PlayerList_Mask/PlayerList_Content";
		// A separate server is started and handed over through DATABASE_SERVER_URL, so the count
		// is exact: five players plus this one make 6, listed in sign-in order. After p6 signs in
		// and 60 s pass, the list holds 7. That raises the scroll arrow's alpha from 0 at six
		// players to 1.
		Environment.SetEnvironmentVariable ("DATABASE_SERVER_URL", url);
		for (int i = 1; i < 6; i++) SignIn ("p" + i, url);
		PlayerPrefs.SetString ("ProfilToken", SignIn ("aki", url));
		Load ();
		C<PlayerListManager> ("Canvas/PlayerList_Panel").FindPlayers ();
		Wait (0.3f);
		Assert.Equal (new[] { "p1", "p2", "p3", "p4", "p5", "aki" }, Labels (content, "NamePlayer_Text"));
		Assert.Equal ("Players connected : 6", C<Text> ("Canvas/PlayerList_Panel/Title_Text").text);
		Assert.False (Shown ("Canvas/PlayerList_Panel/Loading_Image"));
		Assert.Equal (0, C<Image> ("Canvas/PlayerList_Panel/Fleche_Image").color.a);
		SignIn ("p6", url);
		Wait (60);
		Assert.Equal (7, Slots (content).Count);
		Assert.Equal (1, C<Image> ("Canvas/PlayerList_Panel/Fleche_Image").color.a);
	}

	[Fact]
	public void StoppedServerKeepsTheLists () {
		Player (Unique ("bo"));
		Load ();
		InLobby ();
		gm.ShowFriendList ();
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		C<PlayerListManager> ("Canvas/PlayerList_Panel").RefreshList ();
		Wait (0.3f);
		int players = Slots ("Canvas/PlayerList_Panel/PlayerList_Mask/PlayerList_Content").Count;
		C<RectTransform> ("Canvas/PlayerList_Panel/PlayerList_Mask/PlayerList_Content").anchoredPosition = new Vector2 (0, 50);
		// Both URLs are redirected to loopback port 9. The refreshes that follow must leave the
		// single friend, the player count and the scroll offset of 50 unchanged.
		DatabaseServerAPI.api.serverURL = DatabaseServerAPI.api._GetPlayersConnected = "http://127.0.0.1:9/";
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		C<PlayerListManager> ("Canvas/PlayerList_Panel").RefreshList ();
		Wait (0.3f);
		Assert.Single (Slots (friends));
		Assert.Equal (players, Slots ("Canvas/PlayerList_Panel/PlayerList_Mask/PlayerList_Content").Count);
		Assert.Equal (50, C<RectTransform> ("Canvas/PlayerList_Panel/PlayerList_Mask/PlayerList_Content").anchoredPosition.y);
	}

	[Fact]
	public void RoomList () {
		string cy = Unique ("cy");
		Player (cy);
		Lobby ("room bo 2 4", "room shut 1 4 closed");
		Load ();
		InLobby ();
		// StartRefresh keeps the room list updating: after the lobby changes, a 3 s wait shows the
		// new counts, and closed rooms never appear. The friend room list shows only the friend's
		// room. After PauseRefresh, an emptied lobby is not reflected, and both slots remain.
		C<RoomListManager> ("Canvas/RoomList_Panel").StartRefresh ();
		C<RoomListManager> ("Canvas/FriendRoomList_Panel").FindRooms ();
		Wait (0.3f);
		Assert.Equal (new[] { "bo's room" }, Labels (rooms, "NameRoom_Text"));
		Assert.Equal (new[] { "2/4" }, Labels (rooms, "NumberRoom_Text"));
		Lobby ("room bo 3 4", "room " + cy + " 1 4");
		Wait (3);
		Assert.Equal (new[] { "3/4", "1/4" }, Labels (rooms, "NumberRoom_Text"));
		Assert.Equal (new[] { cy + "'s room" }, Labels ("Canvas/FriendRoomList_Panel/RoomList_Mask/RoomList_Content", "NameRoom_Text"));
		C<RoomListManager> ("Canvas/RoomList_Panel").PauseRefresh ();
		Lobby ();
		Wait (3.5f);
		Assert.Equal (2, Slots (rooms).Count);
	}

	[Fact]
	public void RoomLabelOrderFollowsLanguage () {
		Lobby ("room bo 2 4");
		Load ();
		InLobby ();
		// The room label follows the language's word order: in French the owner name comes after
		// the label, and in Japanese it comes before it.
		gm.ChangeLanguageGameByString ("fr");
		C<RoomListManager> ("Canvas/RoomList_Panel").RefreshRoomList ();
		Assert.Equal (new[] { "Partie de bo" }, Labels (rooms, "NameRoom_Text"));
		Host.Step ();
		gm.ChangeLanguageGameByString ("ja-JP");
		C<RoomListManager> ("Canvas/RoomList_Panel").RefreshRoomList ();
		Host.Step ();
		Assert.Equal (new[] { "boの部屋" }, Labels (rooms, "NameRoom_Text"));
	}

	[Fact]
	public void JoinARoom () {
		Lobby ("room bo 1 4");
		Load ();
		InLobby ();
		C<RoomListManager> ("Canvas/RoomList_Panel").RefreshRoomList ();
		// SetCurrentJoinRoom takes the room from the Room slot, and SetText builds the
		// confirmation message from its owner name. JoinRoom then stores FriendRoom and isOnline.
		Run ("call Canvas/RoomList_Panel RoomListManager.SetCurrentJoinRoom " + rooms + "/Room",
			"call Canvas/RoomList_Panel RoomListManager.SetText Canvas/JoinRoom_Panel/Message_Text");
		Assert.Equal ("bo's room. Do you want to join this room?", C<Text> ("Canvas/JoinRoom_Panel/Message_Text").text);
		C<RoomListManager> ("Canvas/RoomList_Panel").JoinRoom ();
		Assert.Equal ("bo", PlayerPrefs.GetString ("FriendRoom"));
		Assert.Equal (1, PlayerPrefs.GetInt ("isOnline"));
		Wait (2);
		Assert.Equal ("mainLocal", Host.sceneName);
	}

	[Fact]
	public void ScrollHintThresholds () {
		// With four friends and the seeded rooms, both arrows stay transparent, so their alphas
		// sum to 0. Adding a fifth friend and room e turns both arrows fully opaque, so the sum
		// becomes 2.
		string[] names = { Unique ("a"), Unique ("b"), Unique ("c"), Unique ("d") };
		string token = Player (names);
		Lobby ("room a 1 2", "room b 1 2", "room c 1 2", "room d 1 2 closed");
		Load ();
		InLobby ();
		gm.ShowFriendList ();
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		C<RoomListManager> ("Canvas/RoomList_Panel").RefreshRoomList ();
		Wait (0.3f);
		Assert.Equal (0, C<Image> ("Canvas/FriendList_Panel/Fleche_Image").color.a + C<Image> ("Canvas/RoomList_Panel/Fleche_Image").color.a);
		string e = Unique ("e");
		SignIn (e);
		Ask ("addfriend/" + token + "/" + e);
		Lobby ("room a 1 2", "room b 1 2", "room c 1 2", "room d 1 2 closed", "room e 2 2");
		C<FriendListManager> ("Canvas/FriendList_Panel").FindFriends ();
		C<RoomListManager> ("Canvas/RoomList_Panel").RefreshRoomList ();
		Wait (0.3f);
		Assert.Equal (2, C<Image> ("Canvas/FriendList_Panel/Fleche_Image").color.a + C<Image> ("Canvas/RoomList_Panel/Fleche_Image").color.a);
	}
}
