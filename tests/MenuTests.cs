/*
 * Exercises the main menu's settings and panels: start-up application of saved preferences,
 * language choice, audio mute and mixer levels, push subscription, panel switching, quitting,
 * e-mail capture, the player name, the gyroscope diorama and two scene launches. Tests either call
 * gm methods directly or script the UI through Run commands such as select, toggle, type, call,
 * key, tilt and set. They then read mixer levels, panel visibility and PlayerPrefs. Several tests
 * call Load twice, so the second start shows what the first session persisted.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game {
	const string settings = "Canvas/Settings_Panel/";

	[Fact]
	public void MenuStartAppliesSavedSettings () {
		// An unsupported language code is stored here, and start-up must replace it with en. The
		// muted music flag must put MusicVol at -80, while AmbianceVol stays at -12, the unmuted
		// level seen in MuteMusicAndEffects.
		PlayerPrefs.SetString ("Language", "xx");
		PlayerPrefs.SetInt ("isMusicMuted", 1);
		PlayerPrefs.SetInt ("FirstGame", 1);
		PlayerPrefs.SetInt ("PushNotificationsUnsub", 1);
		Load ();
		Assert.Equal ("en", PlayerPrefs.GetString ("Language"));
		Assert.Equal (-80, Level ("MusicVol"));
		Assert.Equal (-12, Level ("AmbianceVol"));
		Assert.False (C<Toggle> (settings + "NotificationsText/Toggle").isOn);
		Assert.False (C<Toggle> (settings + "PushNotificationsText/Toggle").isOn);
		// PushNotificationsUnsub set to 1 keeps the push service unsubscribed and the toggle off
		// at start.
		Assert.False (OneSignal.subscribed);
		Assert.Equal ("AppsFlyerTrackerCallbacks", AppsFlyer.callbackObject);
	}

	[Fact]
	public void SettingsPanelShowsSavedChoices () {
		PlayerPrefs.SetString ("Language", "de");
		PlayerPrefs.SetInt ("isFxMuted", 1);
		Load ();
		gm.ShowSettingsMenuPanel ();
		// With German saved, the dropdown must open on index 2. Muted effects show the FX off
		// icon, and music, left unmuted, shows the on icon.
		Assert.Equal (2, C<Dropdown> (settings + "LanguageText/Dropdown").value);
		Assert.True (Shown (settings + "FXSound/FXOff") && !Shown (settings + "FXSound/FXOn"));
		Assert.True (Shown (settings + "MusicSound/MusicOn") && !Shown (settings + "MusicSound/MusicOff"));
	}

	[Fact]
	public void ChangeLanguage () {
		Load ();
		// Selecting index 1 and passing the dropdown to ChangeLanguageGame switches to French and
		// stores fr. The unknown code xx that follows is ignored, so the stored language stays fr.
		Run ("select " + settings + "LanguageText/Dropdown 1", "call GameManager GameManagerMenuScript.ChangeLanguageGame " + settings + "LanguageText/Dropdown");
		Assert.Equal ("Joueurs connectés", LanguageManager.Instance.GetTextValue ("SmartLocalization.Zz.3.PlayersConnected"));
		Assert.Equal ("fr", PlayerPrefs.GetString ("Language"));
		gm.ChangeLanguageGameByString ("xx");
		Assert.Equal ("fr", PlayerPrefs.GetString ("Language"));
	}

	[Fact]
	public void LanguageDropdownFallsBackToEnglish () {
		Load ();
		gm.ChangeLanguageGameByString ("ja-JP");
		// With ja-JP current, index 11 must resolve to en.
		C<Dropdown> (settings + "LanguageText/Dropdown").value = 11;
		gm.ChangeLanguageGame (C<Dropdown> (settings + "LanguageText/Dropdown"));
		Assert.Equal ("en", gm.currentLanguage);
	}

	[Fact]
	public void MuteMusicAndEffects () {
		Load ();
		gm.MuteMusic (Go (settings + "MusicSound"));
		gm.MuteFX (Go (settings + "FXSound"));
		// Muting pulls all four groups to -80, and both mutes survive a reload. Toggling again
		// restores music and ambiance to -12 and effects and GUI to 0, which shows that MuteFX
		// drives both SfxVol and GUIVol.
		Assert.Equal (new float[] { -80, -80, -80, -80 }, new[] { Level ("MusicVol"), Level ("SfxVol"), Level ("GUIVol"), Level ("AmbianceVol") });
		Assert.True (Shown (settings + "MusicSound/MusicOff") && !Shown (settings + "FXSound/FXOn"));
		Load ();
		Assert.Equal (-80, Level ("MusicVol"));
		Assert.Equal (-80, Level ("SfxVol"));
		gm.MuteMusic (Go (settings + "MusicSound"));
		gm.MuteFX (Go (settings + "FXSound"));
		Assert.Equal (new float[] { -12, 0, 0, -12 }, new[] { Level ("MusicVol"), Level ("SfxVol"), Level ("GUIVol"), Level ("AmbianceVol") });
		Assert.True (Shown (settings + "MusicSound/MusicOn") && Shown (settings + "FXSound/FXOn"));
	}

	[Fact]
	public void PushNotificationsFollowTheToggle () {
		Load ();
		// Switching the toggle off unsubscribes, and the reload keeps both the service and the
		// toggle off. Switching it back on resubscribes and writes 0 to PushNotificationsUnsub.
		Run ("toggle " + settings + "PushNotificationsText/Toggle off", "call GameManager GameManagerMenuScript.SetPushNotificationsSubscription");
		Assert.False (OneSignal.subscribed);
		Load ();
		Assert.False (OneSignal.subscribed || C<Toggle> (settings + "PushNotificationsText/Toggle").isOn);
		Run ("toggle " + settings + "PushNotificationsText/Toggle on", "call GameManager GameManagerMenuScript.SetPushNotificationsSubscription");
		Assert.True (OneSignal.subscribed);
		Assert.Equal (0, PlayerPrefs.GetInt ("PushNotificationsUnsub"));
	}

	[Fact]
	public void OnePanelAtATime () {
		Load ();
		// Each Show call hides the panel shown before it. ShowFriendList opens the list on one
		// call and closes it on the next. SelectTutorialMode alternates the menu buttons: one call
		// shows Tutorial and hides Online, and the next hides Tutorial and shows Offline.
		gm.ShowErrorConnectionPanel ();
		Assert.True (Shown ("Canvas/ErrorConnexion_Panel") && !Shown ("Canvas/MainMenu_Panel"));
		gm.ShowLoadingConnectionPanel ();
		Assert.True (Shown ("Canvas/ConnexionOnline_Panel") && !Shown ("Canvas/ErrorConnexion_Panel"));
		gm.ShowSucceedConnectionPanel ();
		gm.ShowMainMenuPanel ();
		Assert.True (Shown ("Canvas/MainMenu_Panel") && !Shown ("Canvas/SucceedConnexion_Panel"));
		gm.ShowFriendList ();
		Assert.True (Shown ("Canvas/FriendList_Panel"));
		gm.ShowFriendList ();
		Assert.False (Shown ("Canvas/FriendList_Panel"));
		gm.SelectTutorialMode ();
		Assert.True (Shown ("Canvas/MainMenu_Panel/Tutorial_Button") && !Shown ("Canvas/MainMenu_Panel/Online_Button"));
		gm.SelectTutorialMode ();
		Assert.True (!Shown ("Canvas/MainMenu_Panel/Tutorial_Button") && Shown ("Canvas/MainMenu_Panel/Offline_Button"));
	}

	[Fact]
	public void EscapeAsksThenQuits () {
		Load ();
		// Escape only opens the confirmation panel, and QuitApplication is what sets Host.quit.
		Run ("key Escape");
		Assert.True (Shown ("Canvas/QuitApplication_Panel"));
		gm.QuitApplication ();
		Assert.True (Host.quit);
	}

	[Fact]
	public void KeepAnEmailOnlyWhenValid () {
		Load ();
		// Neither the malformed address nor a type command without text creates usermails.txt. A
		// valid address is written as one line ending in Environment.NewLine.
		Run ("type Canvas/Mail_InputField not-a-mail", "call GameManager GameManagerMenuScript.SaveTextInFile Canvas/Mail_InputField");
		Run ("type Canvas/Mail_InputField", "call GameManager GameManagerMenuScript.SaveTextInFile Canvas/Mail_InputField");
		Assert.False (File.Exists ("usermails.txt"));
		Run ("type Canvas/Mail_InputField aki@example.org", "call GameManager GameManagerMenuScript.SaveTextInFile Canvas/Mail_InputField");
		Assert.Equal ("aki@example.org" + Environment.NewLine, File.ReadAllText ("usermails.txt"));
	}

	[Fact]
	public void MoreAboutOpensTheLocalizedSite () {
		Load ();
		// The opened address is observed as an OpenURL console line, so Console.Out is captured
		// and put back before the assertion. With French selected, the address must include the fr
		// path.
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		gm.ChangeLanguageGameByString ("fr");
		gm.MoreAboutBoardGameButton ();
		Console.SetOut (console);
		Assert.Contains ("OpenURL: https://www.example.com/fr/", output.ToString ());
	}

	[Fact]
	public void PlayerName () {
		const string name = "Canvas/Menu_Panel/CurrentName_Panel/CurrentName_Text";
		Load ();
		// Init shows the default name Player. A valid name is displayed and saved. A type command
		// with no text followed by ValidName leaves the saved name in place and keeps the
		// current-name panel visible.
		Run ("call Canvas/Menu_Panel MenuPanelScript.Init");
		Assert.Equal ("Player", C<Text> (name).text);
		Run ("call Canvas/Menu_Panel MenuPanelScript.ShowModifyNamePanel", "type Canvas/Menu_Panel/ModifyName_Panel/InputField Aki",
			"call Canvas/Menu_Panel MenuPanelScript.ValidName");
		Assert.Equal ("Aki", C<Text> (name).text);
		Run ("type Canvas/Menu_Panel/ModifyName_Panel/InputField", "call Canvas/Menu_Panel MenuPanelScript.ValidName");
		Assert.Equal ("Aki", PlayerPrefs.GetString ("PlayerName"));
		Assert.True (Shown ("Canvas/Menu_Panel/CurrentName_Panel"));
	}

	[Fact]
	public void VolumeSliders () {
		Load ();
		MixLevels mix = C<MixLevels> ("GameManager");
		// Each setter writes its value through unchanged: -5 to -9 land on the five groups in
		// order. The zero and one helpers set MasterVol to -80 and 0.
		mix.SetSfxLvl (-5);
		mix.SetAmbianceLvl (-6);
		mix.SetGUILvl (-7);
		mix.SetMusicLvl (-8);
		mix.SetMasterSoundLvl (-9);
		Assert.Equal (new float[] { -5, -6, -7, -8, -9 }, new[] { Level ("SfxVol"), Level ("AmbianceVol"), Level ("GUIVol"), Level ("MusicVol"), Level ("MasterVol") });
		mix.SetMasterSoundToZero ();
		Assert.Equal (-80, Level ("MasterVol"));
		mix.SetMasterSoundToOne ();
		Assert.Equal (0, Level ("MasterVol"));
	}

	[Fact]
	public void MusicAndMasterFloorAtMinus40 () {
		Load ();
		MixLevels mix = C<MixLevels> ("GameManager");
		// A level of -40 is treated as silence and written as -80, while -39.9 passes through
		// unchanged, so for music and master the floor is -40 inclusive.
		mix.SetMusicLvl (-40);
		mix.SetMasterSoundLvl (-40);
		Assert.Equal (new float[] { -80, -80 }, new[] { Level ("MusicVol"), Level ("MasterVol") });
		mix.SetMusicLvl (-39.9f);
		mix.SetMasterSoundLvl (-39.9f);
		Assert.Equal (new float[] { -39.9f, -39.9f }, new[] { Level ("MusicVol"), Level ("MasterVol") });
	}

	[Fact]
	public void DioramaFollowsGravity () {
		Load ();
		// Rotations are compared as strings, so float noise below the printed precision cannot
		// fail the check. A tilt of (0.5, -0.5, 0) gives a world rotation of Euler(-5, 5, 0), ten
		// degrees per unit with x and y swapped. With isLocal set, a tilt of (0, 1, 0) gives a
		// local rotation of Euler(10, 0, 0).
		Run ("tilt 0.5 -0.5 0");
		Assert.Equal (Quaternion.Euler (-5, 5, 0).ToString (), Go ("DioramaStand/Diorama").transform.rotation.ToString ());
		Run ("set DioramaStand/Diorama GyroscopeDioramaScript.isLocal true", "tilt 0 1 0");
		Assert.Equal (Quaternion.Euler (10, 0, 0).ToString (), Go ("DioramaStand/Diorama").transform.localRotation.ToString ());
	}

	[Fact]
	public void PushServiceStarts () {
		// Reset before Load, so the check proves that menu start-up initializes the push service
		// and registers an open handler.
		OneSignal.initialized = false;
		Load ();
		Assert.True (OneSignal.initialized && OneSignal.notificationOpened != null);
	}

	[Fact]
	public void AssetPreview () {
		Load ();
		// One Step after the call is enough for the scene switch.
		gm.LaunchAssetPreviewScene ();
		Host.Step ();
		Assert.Equal ("assetPreviewScene", Host.sceneName);
	}

	[Fact]
	public void RejoinMatch () {
		Load ();
		// Rejoining a match loads mainOnline rather than mainLocal.
		C<MatchButtonScript> ("Canvas/MainMenu_Panel/Match_Button").RejoindreMatch ();
		Host.Step ();
		Assert.Equal ("mainOnline", Host.sceneName);
	}
}
