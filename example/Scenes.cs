// The host's part of the scenes: builds each scene's objects as the editor holds them, with the
// inspector's values. Art is blank: sprites with a name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// Created by Menu and also handed to MixLevels and to the menu's game manager, so all three
	/// share one mixer; Program's show command reads it.
	/// </summary>
	public static AudioMixer mixer;

	/// <summary>
	/// Names other than "menu" and "mainLocal" build nothing.
	/// </summary>
	public static void Build (string name) {
		if (name == "menu") Menu ();
		else if (name == "mainLocal") MainLocal ();
	}

	// the object at a path of names from a root (NAME#N: the N-th of that name), or null
	public static GameObject Find (string path) {
		// Each part narrows the search to the children of the object found for the previous part.
		IEnumerable<Transform> level = Host.roots.ConvertAll (go => go.transform);
		Transform found = null;
		foreach (string part in path.Split ('/')) {
			string[] p = part.Split ('#');
			int n = p.Length > 1 ? int.Parse (p [1]) : 0;
			found = null;
			// n counts down only on name matches, because && skips the decrement otherwise. For
			// "Slot#1", the first Slot takes n from 1 to 0 and the second one matches.
			foreach (Transform t in level) if (t.name == p [0] && n-- == 0) { found = t; break; }
			if (found == null) return null;
			level = found.Cast<Transform> ();
		}
		return found.gameObject;
	}

	// the object at a path, made where missing
	public static GameObject Make (string path, bool active = true) {
		Transform parent = null;
		foreach (string part in path.Split ('/')) {
			// A root part is looked up among the roots before a new object is made. Deeper parts
			// use FindChild, which takes the first child of that name and does not read #N.
			Transform t = parent == null ? (Find (part) ?? new GameObject (part)).transform : parent.FindChild (part);
			if (t == null) {
				t = new GameObject (part).transform;
				t.SetParent (parent);
			}
			parent = t;
		}
		// Only the last object of the path is deactivated; parents made on the way stay active,
		// and an existing object is never reactivated when active is true.
		if (!active) parent.gameObject.SetActive (false);
		return parent.gameObject;
	}

	static T Add<T> (string path, bool active = true) where T : Component {
		// A new component is added on each call, even when the object already has one of that
		// type.
		return Make (path, active).AddComponent<T> ();
	}

	// a prefab: an object kept out of the scene, with its children
	static GameObject Slot (string name, params string[] children) {
		GameObject slot = new GameObject (name);
		foreach (string child in children) {
			GameObject go = new GameObject (child);
			go.transform.SetParent (slot.transform);
			// Child names ending in _Text get a Text and all others an Image: "Name_Text" and
			// "Avatar_Image" give one of each.
			if (child.EndsWith ("_Text")) go.AddComponent<Text> ();
			else go.AddComponent<Image> ();
		}
		return Host.Prefab (slot);
	}

	// a scrolled list: its content, loading image and scroll hint
	static GameObject List (string path, string content) {
		// PATH/CONTENT is made as a chain, then three images directly under PATH;
		// "Canvas/FriendList_Panel" with "FriendList_Mask/FriendList_Content" yields
		// Canvas/FriendList_Panel/FriendList_Mask/FriendList_Content, and the PATH object is
		// returned.
		Make (path + "/" + content);
		Add<Image> (path + "/Loading_Image");
		Add<Image> (path + "/Fleche_Image");
		Add<Image> (path + "/Cache_Image");
		return Find (path);
	}

	static void Menu () {
		mixer = new AudioMixer { name = "MasterMixer" };
		Sprite[] avatars = { new Sprite ("Avatar0"), new Sprite ("Avatar1"), new Sprite ("Avatar2"), new Sprite ("Avatar3") };
		GameObject manager = Make ("GameManager");
		GameManagerMenuScript gm = manager.AddComponent<GameManagerMenuScript> ();
		DatabaseServerAPI api = manager.AddComponent<DatabaseServerAPI> ();
		// DATABASE_SERVER_URL overrides the local default when it is set.
		api.serverURL = Environment.GetEnvironmentVariable ("DATABASE_SERVER_URL") ?? "http://127.0.0.1:8080/";
		api.avatars = avatars;
		api.loadingToServer = Make ("Canvas/LoadingToServer_Panel", false);
		// api and gm hold the same login panel object.
		api.loginPanel = gm.loginPanel = Make ("Canvas/Login_Panel", false);
		manager.AddComponent<PlayerPrefsScript> ();
		manager.AddComponent<MixLevels> ().masterMixer = mixer;
		manager.AddComponent<OneSignalScript> ();
		manager.AddComponent<SaveManager> ().continueButton = Make ("Canvas/MainMenu_Panel/Continue_Button", false);
		Add<UnityRPCScript> ("UnityRPC");

		gm._gameversion = "1.0";
		gm.audioMixer = mixer;
		gm.unityRPC = Find ("UnityRPC");
		// Find rather than Make: MainMenu_Panel already exists because making Continue_Button
		// above created it as a parent. Placed before that line, this would give null.
		gm.mainMenuPanel = Find ("Canvas/MainMenu_Panel");
		gm.offlineButton = Make ("Canvas/MainMenu_Panel/Offline_Button");
		gm.onlineButton = Make ("Canvas/MainMenu_Panel/Online_Button");
		gm.tutorialButton = Make ("Canvas/MainMenu_Panel/Tutorial_Button", false);
		gm.matchButton = Make ("Canvas/MainMenu_Panel/Match_Button");
		gm.matchButton.AddComponent<MatchButtonScript> ();
		gm.loginOfflinePanel = Make ("Canvas/LoginOffline_Panel", false);
		gm.connexionOnlinePanel = Make ("Canvas/ConnexionOnline_Panel", false);
		gm.succeedConnexionOfflinePanel = Make ("Canvas/SucceedConnexion_Panel", false);
		gm.errorConnexionOfflinePanel = Make ("Canvas/ErrorConnexion_Panel", false);
		gm.quitApplicationPanel = Make ("Canvas/QuitApplication_Panel", false);
		gm.modifyAvatarPanel = Make ("Canvas/ModifyAvatar_Panel", false);
		gm.settingsWide = Make ("Canvas/SettingsWide_Panel", false);
		gm.loadingPhotonPanel = Make ("Canvas/LoadingPhoton_Panel", false);
		gm.loadingPanel = Make ("Canvas/Loading_Panel", false);
		gm.loadingBar = Make ("Canvas/Loading_Panel/LoadingBar");
		// The cast throws InvalidCastException unless the object's transform is a RectTransform.
		gm.loadingbarImage = (RectTransform)gm.loadingBar.transform;
		gm.errorpanels = new[] { Make ("Canvas/Error0_Panel", false), Make ("Canvas/Error1_Panel", false), Make ("Canvas/Error2_Panel", false) };

		gm.settingsMenuPanel = Make ("Canvas/Settings_Panel", false);
		// These controls are not stored in any field; commands reach them by path, as in "toggle
		// Canvas/Settings_Panel/NotificationsText/Toggle on".
		Add<Toggle> ("Canvas/Settings_Panel/NotificationsText/Toggle");
		Add<Toggle> ("Canvas/Settings_Panel/PushNotificationsText/Toggle");
		Add<Dropdown> ("Canvas/Settings_Panel/LanguageText/Dropdown");
		foreach (string button in new[] { "FXSound/FXOn", "FXSound/FXOff", "MusicSound/MusicOn", "MusicSound/MusicOff" })
			Make ("Canvas/Settings_Panel/" + button);

		MenuPanelScript menu = Add<MenuPanelScript> ("Canvas/Menu_Panel");
		menu.currentNamePanel = Make ("Canvas/Menu_Panel/CurrentName_Panel");
		Add<Text> ("Canvas/Menu_Panel/CurrentName_Panel/CurrentName_Text");
		menu.modifyNamePanel = Make ("Canvas/Menu_Panel/ModifyName_Panel", false);
		Add<InputField> ("Canvas/Menu_Panel/ModifyName_Panel/InputField");
		gm.GBtoDestroy = new[] { gm.mainMenuPanel, gm.settingsMenuPanel, menu.gameObject };

		Sprite connected = new Sprite ("Connected"), notConnected = new Sprite ("NotConnected");
		gm.friendListPanel = List ("Canvas/FriendList_Panel", "FriendList_Mask/FriendList_Content");
		// Only the friend list panel starts hidden; the other lists built by List stay active.
		gm.friendListPanel.SetActive (false);
		FriendListManager friends = gm.friendListPanel.AddComponent<FriendListManager> ();
		friends.friendSlot = Slot ("Friend", "Name_Text", "Avatar_Image", "Connect_Image");
		friends.friendSlot.AddComponent<FriendClass> ();
		friends.newfriendname = Add<InputField> ("Canvas/FriendList_Panel/NewFriend_InputField");
		friends.connectedSprite = connected;
		friends.notConnectedSprite = notConnected;
		// A second FriendListManager, for the friend rooms panel; it gets a slot but no InputField
		// or sprites.
		FriendListManager friendRooms = List ("Canvas/FriendRooms_Panel", "FriendList_Mask/FriendList_Content").AddComponent<FriendListManager> ();
		friendRooms.friendSlot = Slot ("Friend", "NameRoom_Text", "AvatarRoom_Image");
		friendRooms.friendSlot.AddComponent<FriendClass> ();

		List ("Canvas/PlayerList_Panel", "PlayerList_Mask/PlayerList_Content").AddComponent<PlayerListManager> ().playerSlot = Slot ("Player", "NamePlayer_Text", "AvatarPlayer_Image");
		Add<Text> ("Canvas/PlayerList_Panel/Title_Text");
		List ("Canvas/RoomList_Panel", "RoomList_Mask/RoomList_Content").AddComponent<RoomListManager> ().roomSlot = Slot ("Room", "NameRoom_Text", "NumberRoom_Text");
		RoomListManager friendRoomList = List ("Canvas/FriendRoomList_Panel", "RoomList_Mask/RoomList_Content").AddComponent<RoomListManager> ();
		friendRoomList.roomSlot = Slot ("Room", "NameRoom_Text", "NumberRoom_Text");
		// Only this second room list has onlyFriends set.
		friendRoomList.onlyFriends = true;
		Add<Text> ("Canvas/JoinRoom_Panel/Message_Text");
		Add<InputField> ("Canvas/Mail_InputField");

		Make ("DioramaStand").transform.rotation = Quaternion.Euler (0, 30, 0);
		GyroscopeDioramaScript diorama = Add<GyroscopeDioramaScript> ("DioramaStand/Diorama");
		diorama.offsetX = diorama.offsetY = 10;
	}

	static void MainLocal () {
		Add<EnableCameraDepthInForward> ("MainCamera");
		Add<UnityRPCScript> ("UnityRPC");
		Add<SaveManager> ("SaveManager");
		Add<UIManager> ("UIManager");
		GameManager game = Add<GameManager> ("GameManager");
		int id = 0;
		List<CardClass>[] decks = { game.rencontres, game.sourceschaudes, game.souvenirs, game.repas, game.accomplissements };
		for (int d = 0; d < decks.Length; d++) {
			for (int i = 0; i < 3; i++) {
				// Five decks of three cards, with ids 1 to 15. Rencontre + d follows the deck
				// order, so d = 2, i = 0 gives card 7 in souvenirs with category Souvenir. Each
				// card object is in its deck and in allcards.
				CardClass card = new CardClass { id = ++id, categorie = CardClass.Categorie.Rencontre + d };
				decks [d].Add (card);
				game.allcards.Add (card);
			}
		}
		// Four more cards, ids 16 to 19, with categories 0 to 3 (Accessoire to Vetement); these
		// are only in allcards.
		for (int i = 0; i < 4; i++) game.allcards.Add (new CardClass { id = ++id, categorie = (CardClass.Categorie)i });
		// One character per CharacterName value, in enum order, so allvoyageurs has five entries.
		foreach (CharacterClass.CharacterName nom in Enum.GetValues (typeof (CharacterClass.CharacterName)))
			game.allvoyageurs.Add (new CharacterClass { nom = nom });

		PlateauManager plateau = Add<PlateauManager> ("Plateau");
		for (int i = 0; i < 6; i++) {
			// Station i has id i, sits at x = 2i (0 to 10) and is at index i of plateau.stations.
			StationClass station = Add<StationClass> ("Plateau/Station" + i);
			station.id = i;
			station.transform.position = new Vector3 (i * 2, 0, 0);
			plateau.stations.Add (station.gameObject);
		}

		PlayerManager players = Add<PlayerManager> ("PlayerManager");
		players.howManyPlayers = 2;
		players.howManyIAPlayers = 1;
		players.idJourney = 1;
		for (int i = 1; i <= 2; i++) {
			PlayerClass pc = Add<PlayerClass> ("Player" + i);
			pc.id = pc.ordre = i;
			pc.isIA = i == 2;
			if (pc.isIA) pc.gameObject.AddComponent<IAScript> ();
			// Player 1 is human, coloured (0, 0, 1), and plays Voyageur1; player 2 is the AI,
			// coloured (1, 0, 0), and plays Voyageur2. Both start at Station0.
			pc.couleur = new Color (i - 1, 0, 2 - i);
			pc.personnage = game.allvoyageurs [i - 1];
			pc.stationActuelle = pc.targetToMove = plateau.stations [0];
			// One child per character, named after it, with only the player's own active;
			// UIManager.SetMeshCharacter toggles the same children by name.
			foreach (CharacterClass perso in game.allvoyageurs) Make ("Player" + i + "/" + perso.nom, perso == pc.personnage);
			players.players.Add (pc.gameObject);
		}
	}
}
