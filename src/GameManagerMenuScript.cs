/*
 * Drives the main menu scene. On load it restores language, audio mute and push-notification
 * settings from PlayerPrefs. It switches between menu panels and launches the mainLocal game scene
 * for tutorial, local or online play. Most launch paths destroy the GBtoDestroy panels and then
 * run StartAnotherScene, which mutes audio, pauses Photon's message queue and loads the scene
 * asynchronously; Awake reopens that queue when the menu loads again. ConnectToPhotonAndLobby
 * polls every three seconds, first connecting and then joining the lobby, until it is inside.
 * Settings changes are written to PlayerPrefs at once so that Start can reapply them on the next
 * load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SmartLocalization;
using UnityEngine.Audio;

public class GameManagerMenuScript : Photon.PunBehaviour {

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance; other scripts reach
	/// the menu manager through it.
	/// </summary>
	public static GameManagerMenuScript gm;
	/// <summary>
	/// Passed as the app version to ConnectToRegion; Photon only matches players who connect with
	/// the same version string.
	/// </summary>
	public string _gameversion;								

	[Header("Panel à afficher")]
	public GameObject unityRPC;						// en premier l'init pour avoir capté le joueur
	public GameObject mainMenuPanel;						// en second montrer le menu principal désiré
	public GameObject loginOfflinePanel;					// montrer le login
	public GameObject connexionOnlinePanel;					// montrer le panel de connexion en attendant localement le joueur
	public GameObject succeedConnexionOfflinePanel;			// montrer le panel de succès de la connexion$
	public GameObject errorConnexionOfflinePanel;			// montrer le panel d'erreur de la connexion
	public GameObject matchButton;				// montrer le scrollview de la liste de matchs trouvés en ligne
	public GameObject settingsMenuPanel;					// montrer le panel des settings (cloud)
	public GameObject quitApplicationPanel;					// montrer le panel de confirmer le quit
	public GameObject modifyAvatarPanel;					// montrer le panel de modifier la photo d'avatar
	public GameObject settingsWide;		// montrer le petit panel des settings (mute/unmute)
	public GameObject loginPanel;

	[Header("Panels Princpaux")]
	public GameObject[] GBtoDestroy;						// PANELS A DESTROY
	public GameObject loadingPhotonPanel;					// PANELS A DESTROY (quand connexion gagnée)
	public GameObject friendListPanel;						// PANEL MILIEU BAS
	public List<string> friendListNames;					// pour appeler le nom (portrait)
	public List<int> friendListAvatars;						// pour appeler le portrait (portrait)

	[Header("Loading")]
	public AsyncOperation async;							
	public GameObject loadingPanel;
	public GameObject loadingBar;
	public RectTransform loadingbarImage;
	public GameObject offlineButton;
	public GameObject onlineButton;
	public GameObject tutorialButton;

	[Header("Language")]
	public string currentLanguage;
	public Sprite[] offlineGamesAchievements;
	public Sprite[] onlineGamesAchievements;
	public Sprite[] offlineWinsAchievements;
	public Sprite[] onlineWinsAchievements;

	// Panels d'erreurs
	public GameObject[] errorpanels;

	// Audio
	[Header("Audio Mixing")]
	public AudioMixer audioMixer;
	/// <summary>
	/// Mirrors the isMusicMuted and isFxMuted prefs. Start sets these flags, and MuteMusic and
	/// MuteFX decide what to do from the flags, not from the prefs.
	/// </summary>
	public bool musicMuted;
	public bool fxMuted;

	/// <summary>
	/// Set by IsThereRoomAvailable to its room count, which stops at the first match, so the value
	/// is 1 whenever it is written.
	/// </summary>
	[HideInInspector]
	public int currentRoom;
	[HideInInspector]
	public int currentRoom3;
	[HideInInspector]
	public int currentRoom4;
	[HideInInspector]
	public int currentRoom5;

	/*---------------------------------------------------------------
	 * ------------------ FONCTIONS D'INITIALISATION -----------------
	 * ------------------------------------------------------------*/ 

	private void Awake (){
		gm = this;
		// WaitForSeconds runs on scaled time, so a timeScale left at 0 by an earlier scene would
		// stall the wait in StartAnotherScene.
		Time.timeScale = 1f;

		Application.targetFrameRate = 30;

		// Reopens the Photon queue that StartAnotherScene closes before leaving a scene; without
		// this, Photon messages stay held after returning to the menu.
		PhotonNetwork.isMessageQueueRunning = true;
		// Chargement du mode langue précédente
		if(PlayerPrefs.HasKey("Language")){
			// The saved value is the code the localization manager reported as loaded, so it
			// round-trips through ChangeLanguageGameByString.
			ChangeLanguageGameByString(PlayerPrefs.GetString("Language"));
		}
		else{
			// On the first launch the language defaults to English, and that choice is saved
			// before it loads.
			PlayerPrefs.SetString("Language","en");
			ChangeLanguageGameByString("en");
		}
		// Audio Mixing
		audioMixer.FindSnapshot("TravelerChoice").TransitionTo(1f);
	}

	// EN premier - puis ensuite quand on revient au main menu
	public void Start (){
		// Init du bouton de notifications
		if (PlayerPrefs.HasKey ("FirstGame") && PlayerPrefs.GetInt ("FirstGame") == 1) {
			// FirstGame is set to 1 only by LaunchTutorialGame, so this toggle shows as on until
			// the tutorial has been started once.
			settingsMenuPanel.transform.FindChild ("NotificationsText/Toggle").GetComponent<Toggle> ().isOn = false;
		} else {
			PlayerPrefs.SetInt ("FirstGame", 0);
			settingsMenuPanel.transform.FindChild ("NotificationsText/Toggle").GetComponent<Toggle> ().isOn = true;
		} 
		// vérifier si les notifications push sont autorisées
		if(!PlayerPrefs.HasKey("PushNotificationsUnsub")){
			// A missing key counts as subscribed, which matches the default in the branch below.
			PlayerPrefs.SetInt("PushNotificationsUnsub",0);
		}
		// The stored preference is reapplied to the push service on every menu load, and the
		// toggle is only changed when it disagrees with the pref.
		if(PlayerPrefs.GetInt("PushNotificationsUnsub") == 1)
		{
			OneSignal.SetSubscription (false);
			if(settingsMenuPanel.transform.FindChild("PushNotificationsText/Toggle").GetComponent<Toggle>().isOn){
				settingsMenuPanel.transform.FindChild("PushNotificationsText/Toggle").GetComponent<Toggle>().isOn = false;
			}
		}
		else{
			OneSignal.SetSubscription (true);
			if(!settingsMenuPanel.transform.FindChild("PushNotificationsText/Toggle").GetComponent<Toggle>().isOn){
				settingsMenuPanel.transform.FindChild("PushNotificationsText/Toggle").GetComponent<Toggle>().isOn = true;
			}
		}

		// Libérer la mémoire
		System.GC.Collect ();
		// Runs after a forced garbage collection so that assets released by the previous scene can
		// be freed.
		Resources.UnloadUnusedAssets ();

		// A level of -80 dB silences a mixer group. Unmuted levels are 0 dB for effects and GUI
		// and -12 dB for ambiance, the same values MuteFX restores.
		if(PlayerPrefs.GetInt("isFxMuted")==1){
			fxMuted = true;
			audioMixer.SetFloat("SfxVol",-80f);
			audioMixer.SetFloat("GUIVol",-80f);
			audioMixer.SetFloat("AmbianceVol",-80f);
		}
		else{
			fxMuted = false;
			audioMixer.SetFloat("SfxVol",0f);
			audioMixer.SetFloat("GUIVol",0f);
			audioMixer.SetFloat("AmbianceVol",-12f);
		}

		// Audible music uses -12 dB, the same value MuteMusic restores.
		if(PlayerPrefs.GetInt("isMusicMuted")==1){
			musicMuted = true;
			audioMixer.SetFloat("MusicVol",-80f);
		}
		else{
			musicMuted = false;
			audioMixer.SetFloat("MusicVol",-12f);
		}

		// Appsflyer
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID("YOUR_APP_ID");

		// Initialize AppsFlyer tracking
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
	}

	/// <summary>
	/// On Android the back button reports as Escape, so it opens this confirmation too; the app
	/// only quits through QuitApplication.
	/// </summary>
	private void Update(){
		// si on appuie sur echap, on va ouvrir un panel de confirmation d'arrêter le jeu
		if(Input.GetKeyDown(KeyCode.Escape)){
			quitApplicationPanel.SetActive(true);
		}
	}




	/*---------------------------------------------------------------
	 * ------------------ FONCTIONS LAUNCHER GAME --------------------
	 * ------------------------------------------------------------*/ 

	public void QuitApplication(){
		Application.Quit ();
	}

	public void LaunchMultiLocalGame(){
			// An isLAN value of 0 starts the local scene directly. Any other value first hosts a
			// LAN server, and CreerServeurLocal loads the scene only when this machine isn't
			// already a network peer.
			if(PlayerPrefs.GetInt("isLAN") == 0){
				foreach(GameObject gb in GBtoDestroy){
					DestroyGameObject(gb);
				}
				StartCoroutine("StartAnotherScene","mainLocal");
			} else {
				foreach(GameObject gb in GBtoDestroy){
					DestroyGameObject(gb);
				}
				CreerServeurLocal ();
            }
	}

	public void CheckIfConnected(){
		// si on a le token
		if(PlayerPrefs.GetString("ProfilToken") != string.Empty && PlayerPrefs.HasKey("NewHash") && PlayerPrefs.GetString("NewHash") != string.Empty){
			DatabaseServerAPI.api.loadingToServer.SetActive(true);
			// Logs in with the stored email and hash through the DatabaseServerAPI coroutine, with
			// its loading overlay shown.
			StartCoroutine(DatabaseServerAPI.api.LoginAccount(PlayerPrefs.GetString("AccountEmail"),PlayerPrefs.GetString("NewHash")));
		}
		else{
			// montrer le panel de login
			gameObject.GetComponent<DatabaseServerAPI>().loginPanel.SetActive(true);
		}	
	}

    public void LaunchMultiOnlineGame()
    {
		// si on a des parties de 2 à 4 joueurs disponibles
		if(PlayerPrefsScript.pps._isJoining == 1){
			if(!IsConnectedToPhotonServer()){
				Debug.Log("Not connected to Photon Server.");
				errorpanels[0].SetActive(true);
				return;	
			}
			else{		// sinon si il y a des games
				// Unlike HowManyRoomsRunning, this check ignores room visibility and lobby
				// membership.
				if(!IsThereRoomAvailable()){
					Debug.Log("No game available.");
					errorpanels[1].SetActive(true);
					return;
				}
				else{
					// supprimer tous les panels principaux
					foreach(GameObject gb in GBtoDestroy){
						DestroyGameObject(gb);
					}
					// lancer la scène de jeu
					StartCoroutine ("StartAnotherScene","mainLocal");
				}
			}
		}else{
				if(!IsConnectedToPhotonServer()){
					Debug.Log("Not connected to Photon Server.");
					errorpanels[2].SetActive(true);
				}
				else{
					// supprimer tous les panels principaux
					foreach(GameObject gb in GBtoDestroy){
						DestroyGameObject(gb);
					}
					// lancer la scène de jeu
					StartCoroutine ("StartAnotherScene","mainLocal");
				}
		}
    }

	// AMI: pour la  nouvelle scène Preview
	public void LaunchAssetPreviewScene(){
		// Loads the scene synchronously without StartAnotherScene, so the panels are kept, the
		// audio isn't faded and the Photon queue keeps running.
		SceneManager.LoadScene ("assetPreviewScene");
	}

	// pour lancer une partie Local : Serveur en premier
	public void CreerServeurLocal(){
		if(Network.peerType == NetworkPeerType.Disconnected){
			// Up to 5 connections on the port that clients join; NAT punch-through is used when the
			// machine has no public address. Does nothing if already a peer.
			Network.InitializeServer(5,UnityRPCScript.uRPC.port,!Network.HavePublicAddress());
			Network.isMessageQueueRunning =false;							// fige les requetes client.
			StartCoroutine ("StartAnotherScene","mainLocal");
		}
	}

	// pour se connecter à une partie locale existante. Client.
	public void RejoindreServeurLocal(){
		// Connects as a client to the address and port held by UnityRPCScript; no scene is loaded
		// here.
		if(Network.peerType == NetworkPeerType.Disconnected){
			UnityRPCScript.uRPC.ConnectToServer(UnityRPCScript.uRPC.ipadress);
		}
	}

    public void LaunchTutorialGame()
    {
		// Marks the first game as played, which turns the notifications toggle off in Start from
		// then on. If the key is missing, it stays missing.
		if(PlayerPrefs.HasKey("FirstGame") && PlayerPrefs.GetInt("FirstGame")==0){
			PlayerPrefs.SetInt("FirstGame",1);
		}
		// Sets the tutorial flag through PlayerPrefsScript before launching mainLocal, the same
		// scene the other launch paths here load.
		PlayerPrefsScript.pps.Set_isTutorial(1);
		foreach(GameObject gb in GBtoDestroy){
			DestroyGameObject(gb);
		}
		StartCoroutine ("StartAnotherScene","mainLocal");
    }

    public void SelectTutorialMode()
    {
		// Switches between the tutorial-only choice and the offline/online pair, using the
		// tutorial button's own active state as the mode flag.
		if(!tutorialButton.activeSelf){
			offlineButton.SetActive(false);
			onlineButton.SetActive(false);
			tutorialButton.SetActive(true);
			return;
		}
		else{
			offlineButton.SetActive(true);
			onlineButton.SetActive(true);
			tutorialButton.SetActive(false);
		}
    }

	/*---------------------------------------------------------------
	 * ---------------------- FONCTIONS PANELS -----------------------
	 * ------------------------------------------------------------*/ 

	// abonner ou se désabonner des notifications
	public void SetPushNotificationsSubscription(){
		// si = on désabonne le joueur des push notifications
		if (!settingsMenuPanel.transform.FindChild ("PushNotificationsText/Toggle").GetComponent<Toggle> ().isOn) {
			OneSignal.SetSubscription (false);
			PlayerPrefs.SetInt ("PushNotificationsUnsub", 1);
		} else {
			OneSignal.SetSubscription (true);
			PlayerPrefs.SetInt ("PushNotificationsUnsub", 0);
		}
	}

	public void ShowMainMenuPanel(){
		CloseAllPanel();
		mainMenuPanel.SetActive(true);
	}

	public void ShowLoginOnlinePanel(){
		CloseAllPanel();
		connexionOnlinePanel.SetActive(true);
	}

	/// <summary>
	/// Shows the same panel as ShowLoginOnlinePanel.
	/// </summary>
	public void ShowLoadingConnectionPanel(){
		CloseAllPanel();
		connexionOnlinePanel.SetActive(true);
	}

	public void ShowErrorConnectionPanel(){
		CloseAllPanel();
		errorConnexionOfflinePanel.SetActive(true);
	}

	public void ShowSucceedConnectionPanel(){
		CloseAllPanel();
		succeedConnexionOfflinePanel.SetActive(true);
	}
	/// <summary>
	/// Opens on top of whatever is showing, since CloseAllPanel isn't called. It then syncs the
	/// controls to the saved prefs. The dropdown indices must match the switch in
	/// ChangeLanguageGame, and a stored code that isn't listed leaves the dropdown at its current
	/// value.
	/// </summary>
	public void ShowSettingsMenuPanel(){
		settingsMenuPanel.SetActive(true);
		
		// ChangementListe des langues
		if(PlayerPrefs.GetString("Language") == "en")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 0;
		else if(PlayerPrefs.GetString("Language") == "fr")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 1;
		else if(PlayerPrefs.GetString("Language") == "de")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 2;
		else if(PlayerPrefs.GetString("Language") == "es-ES")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 3;
		else if(PlayerPrefs.GetString("Language") == "it")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 4;
		else if(PlayerPrefs.GetString("Language") == "pt-BR")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 5;
		else if(PlayerPrefs.GetString("Language") == "en-US")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 6;
		else if(PlayerPrefs.GetString("Language") == "fr-CA")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 7;
		else if(PlayerPrefs.GetString("Language") == "ru-RU")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 8;
		else if(PlayerPrefs.GetString("Language") == "uk-UA")
			settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 9;
        else if (PlayerPrefs.GetString("Language") == "ja-JP")
            settingsMenuPanel.transform.FindChild("LanguageText/Dropdown").GetComponent<Dropdown>().value = 10;

		// Changement boutons muet
		if(PlayerPrefs.GetInt("isFxMuted") == 1){
			// The buttons follow the saved prefs, not the musicMuted and fxMuted fields; MuteFX
			// and MuteMusic keep the two in step.
			settingsMenuPanel.transform.FindChild("FXSound/FXOn").gameObject.SetActive (false);
			settingsMenuPanel.transform.FindChild("FXSound/FXOff").gameObject.SetActive (true);
		}
		else{
			settingsMenuPanel.transform.FindChild("FXSound/FXOn").gameObject.SetActive (true);
			settingsMenuPanel.transform.FindChild("FXSound/FXOff").gameObject.SetActive (false);
		}

		if(PlayerPrefs.GetInt("isMusicMuted") == 1){
			settingsMenuPanel.transform.FindChild("MusicSound/MusicOn").gameObject.SetActive (false);
			settingsMenuPanel.transform.FindChild("MusicSound/MusicOff").gameObject.SetActive (true);
		}
		else{
			settingsMenuPanel.transform.FindChild("MusicSound/MusicOn").gameObject.SetActive (true);
			settingsMenuPanel.transform.FindChild("MusicSound/MusicOff").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Hides only these five panels; settings, quit, friend list and the other panels stay as they
	/// are.
	/// </summary>
	public void CloseAllPanel(){
		mainMenuPanel.SetActive(false);
		loginOfflinePanel.SetActive(false);
		connexionOnlinePanel.SetActive(false);
		errorConnexionOfflinePanel.SetActive(false);
		succeedConnexionOfflinePanel.SetActive(false);
	}



	/*---------------------------------------------------------------
	 * ---------------------- TOOLS FUNCTIONS ------------------------
	 * ------------------------------------------------------------*/ 
	public void SaveTextInFile(InputField textelement){
		// IsMatch is unanchored, so any text that contains a matching substring anywhere passes.
		Regex regex = new Regex(@"[a-z0-9!#$%&amp;'*+/=?^_`{|}~-]+(?:.[a-z0-9!#$%&amp;'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?");

		if(textelement.text != string.Empty && regex.IsMatch(textelement.text)){
			// Opens usermails.txt in append mode, relative to the process working directory, and
			// adds the text followed by a newline.
			StreamWriter writer = new StreamWriter("usermails.txt", true);
			writer.Write(textelement.text+writer.NewLine);
			writer.Close();
		}
	}

	/// <summary>
	/// Fades audio to AllMute, shows the loading panel, frees memory and pauses Photon's message
	/// queue. It then waits for the fade, loads the scene asynchronously and scales the loading bar
	/// each frame.
	/// </summary>
	public IEnumerator StartAnotherScene (string sceneName){
		audioMixer.FindSnapshot("AllMute").TransitionTo (1.5f);
		loadingPanel.SetActive(true);
		System.GC.Collect ();
		Resources.UnloadUnusedAssets ();
		// stooooooooooooooper photon do net pas recevoir les signaux du mode singleplayer. stopppppppppppppppppp
		PhotonNetwork.isMessageQueueRunning = false;
		// Matches the 1.5 second snapshot transition above, so the fade finishes before loading
		// starts.
		yield return new WaitForSeconds(1.5f);
		async = SceneManager.LoadSceneAsync(sceneName);
		while(!async.isDone){
			// Yielding a bool waits one frame, so the loop polls progress once per frame.
			yield return async.isDone;

			// allowSceneActivation defaults to true, so this branch only acts if it was turned
			// off. In that case activation happens at the 0.9 progress mark, where Unity holds
			// such loads.
			if(async.progress >= 0.9f && !async.allowSceneActivation){
				async.allowSceneActivation=true;
			}
			else{
				// The bar's x scale runs from 10 at progress 0 to 100 at 0.9; for example,
				// progress 0.45 gives 0.45*100+10 = 55.
				loadingBar.transform.localScale = new Vector3(async.progress*100+10f,1,1);
			}
		}
	}

	public bool IsConnectedToPhotonServer(){
		if(PhotonNetwork.connected)
			return true;
		return false;
	}

	public bool IsThereRoomAvailable(){
		// on check si on est connecté au server
		if(PhotonNetwork.connected){
			// on parse les rooms
			int _nbRooms = 0;
			RoomInfo[] roomsinfo = PhotonNetwork.GetRoomList();
			// pour chaque room
			for(int i = 0, len = roomsinfo.Length; i < len; i++){
				if(roomsinfo[i].PlayerCount < roomsinfo[i].MaxPlayers && roomsinfo[i].IsOpen){
					_nbRooms+=1;
					// Setting i to len ends the loop after the first open room with free slots.
					i = len; // on sort de la boucle
				}
			}
			if(_nbRooms > 0){
				currentRoom = _nbRooms;
				return true;
			} else {
				Debug.Log("Vérification sur Photon faite!");
				return false;
			}

		}else{
			Debug.Log("Pas connecté à Photon!");
			return false;
		}
	}


	/// <summary>
	/// Counts every open, visible, non-full room in the room list. It returns 0 when not connected
	/// or not inside a lobby.
	/// </summary>
	public int HowManyRoomsRunning(){
		int _nbRooms = 0;
		if(PhotonNetwork.connected){
			// on est bien connecté 
			if(PhotonNetwork.insideLobby){
				// on est bien connecté dans la lobby
				// on parse les rooms
				RoomInfo[] roomsinfo = PhotonNetwork.GetRoomList();
				// pour chaque room
				for(int i = 0, len = roomsinfo.Length; i < len; i++){
					if(roomsinfo[i].PlayerCount < roomsinfo[i].MaxPlayers && roomsinfo[i].IsOpen && roomsinfo[i].IsVisible){
						_nbRooms+=1;
					}
				}
			} else {
				Debug.Log("Not in a lobby!");
			}
		} else {
			Debug.Log("Not connected to the server!");
		}
		
		
		return _nbRooms;
	}

	/// <summary>
	/// Reports the server-wide player count from Photon, but only while inside a lobby; otherwise
	/// it returns 0.
	/// </summary>
	public int HowManyPlayersConnected(){
		int _nbPlayers = 0;
		if(PhotonNetwork.connected){
			// on est bien connecté 
			if(PhotonNetwork.insideLobby){
				// on est bien connecté dans la lobby
				_nbPlayers = PhotonNetwork.countOfPlayers;
			} else {
				Debug.Log("Not in a lobby!");
			}
		} else {
			Debug.Log("Not connected to the server!");
		}
		
		
		return _nbPlayers;
	}

	public void ChangeLanguageGame(Dropdown liste){
		string lang = "en";
		// Maps the dropdown index to a culture code in the same order ShowSettingsMenuPanel uses;
		// any index outside 0 to 10 falls back to English.
		switch(liste.value){
		case 0:
			lang = "en";
			break;
		case 1:
			lang = "fr";
			break;
		case 2:
			lang = "de";
			break;
		case 3:
			lang = "es-ES";
			break;
		case 4:
			lang = "it";
			break;
		case 5:
			lang = "pt-BR";
			break;
		case 6:
			lang = "en-US";
			break;
		case 7:
			lang = "fr-CA";
			break;
		case 8:
			lang = "ru-RU";
			break;
		case 9:
			lang = "uk-UA";
			break;
        case 10:
            lang = "ja-JP";
            break;
        default:
            lang = "en";
            break;
        }
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(lang);
		// Saves the code the manager reports as loaded rather than lang, so the pref always holds
		// a code the manager produced.
		currentLanguage = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		PlayerPrefs.SetString("Language",currentLanguage);
	}

	/// <summary>
	/// Awake calls this with the saved or default code; the code is stored the same way as in
	/// ChangeLanguageGame.
	/// </summary>
	public void ChangeLanguageGameByString(string lang){
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(lang);
		currentLanguage = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		PlayerPrefs.SetString("Language",currentLanguage);
	}

	public void ShowFeedbackForm(){
	}

	public void MultiLocalButtonAction(){
	}

	public void MoreAboutBoardGameButton(){
		// The URL comes from a localized string key, so each language can point to its own page.
		Application.OpenURL(SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.JallavelWebsiteURL"));
	}

	public void DestroyGameObject(GameObject gb){
		// Unity destroys the object at the end of the current frame, so the launch coroutine
		// starts before the panels disappear.
		Destroy(gb);
	}






	// AUDIO FUNCTIONS

	public void MuteMusic(GameObject button){
		// Decides from musicMuted, saves the new state to isMusicMuted and swaps the button's
		// MusicOn and MusicOff children, which must both exist.
		if(!musicMuted){
			audioMixer.SetFloat("MusicVol",-80f);
			musicMuted = true;
			PlayerPrefs.SetInt ("isMusicMuted", 1);
			button.transform.FindChild("MusicOn").gameObject.SetActive(false);
			button.transform.FindChild("MusicOff").gameObject.SetActive(true);
		}
		else{
			audioMixer.SetFloat("MusicVol",-12f);
			musicMuted = false;
			PlayerPrefs.SetInt ("isMusicMuted", 0);
			button.transform.FindChild("MusicOn").gameObject.SetActive(true);
			button.transform.FindChild("MusicOff").gameObject.SetActive(false);
		}
	}

	public void MuteFX(GameObject button){
		// Mutes or restores the SFX, GUI and ambiance groups together, using the same levels as
		// Start.
		if(!fxMuted){
			audioMixer.SetFloat("SfxVol",-80f);
			audioMixer.SetFloat("GUIVol",-80f);
			audioMixer.SetFloat("AmbianceVol",-80f);
			fxMuted = true;
			PlayerPrefs.SetInt ("isFxMuted", 1);
			button.transform.FindChild("FXOn").gameObject.SetActive(false);
			button.transform.FindChild("FXOff").gameObject.SetActive(true);
		}
		else{
			audioMixer.SetFloat("SfxVol",0f);
			audioMixer.SetFloat("GUIVol",0f);
			audioMixer.SetFloat("AmbianceVol",-12f);
			fxMuted = false;
			PlayerPrefs.SetInt ("isFxMuted", 0);
			button.transform.FindChild("FXOn").gameObject.SetActive(true);
			button.transform.FindChild("FXOff").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each call made while not yet inside the lobby advances one step through IsConnectToLobby and
	/// starts Connect, which calls back here after three seconds. This repeats until the lobby is
	/// reached, with no retry limit.
	/// </summary>
	public void ConnectToPhotonAndLobby(){
		if(!IsConnectToLobby()){
			Debug.Log ("Connecting to Photon Lobby...");
			loadingPhotonPanel.SetActive(true);
			StartCoroutine ("Connect");
		} else {
			loadingPhotonPanel.SetActive(false);
			Debug.Log("You are connected to the Photon Server & Lobby! Please join a room.");
		}
	}

	public void CheckLobbyStats(){
	}

	IEnumerator Connect(){
		// on attend un peu
		yield return new WaitForSeconds(3.0f);
		// et on connecte
		ConnectToPhotonAndLobby();
	}

	/// <summary>
	/// Has side effects: when disconnected it sets the player name and connects to the US region
	/// with _gameversion, and when connected but outside the lobby it asks to join. A fresh start
	/// therefore needs at least two polls before this returns true.
	/// </summary>
	private bool IsConnectToLobby(){
		if(PhotonNetwork.connected){
			if(PhotonNetwork.insideLobby){
				CheckLobbyStats();
				return true;
			} else {
				PhotonNetwork.JoinLobby();
				return false;
			}
		} else {
			PhotonNetwork.playerName = PlayerPrefs.GetString("AccountName");
			PhotonNetwork.ConnectToRegion(CloudRegionCode.us, _gameversion);
			return false;
		}
	}

	public void ShowFriendList(){
		if(!friendListPanel.activeSelf){
			friendListPanel.SetActive(true);
			return;
		}
		friendListPanel.SetActive(false);
	}
}
