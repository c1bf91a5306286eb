/*
 * Mirrors seven PlayerPrefs keys in public fields. Awake reads each key into its field, and each
 * setter writes the field and the key together, so both stay equal as long as changes go through
 * the setters. A key never saved reads as 0 or an empty string. _nbJoueurs has no setter here, so
 * it only takes the stored value at Awake.
 */
using UnityEngine;

/// <summary>
/// Keeps the settings of the next game in PlayerPrefs and in the fields below. Reachable through pps.
/// </summary>
public class PlayerPrefsScript : MonoBehaviour {

	public static PlayerPrefsScript pps;
	public int _nbJoueurs;
	public int _nbIA;
	public int _isJoining;
	public int _isJoiningFriend;
	public int _isOnline;
	public int _isTutorial;
	public string _FriendRoom;

	void Awake () {
		pps = this;
		_nbJoueurs = PlayerPrefs.GetInt ("nbJoueurs");
		_nbIA = PlayerPrefs.GetInt ("nbIA");
		_isJoining = PlayerPrefs.GetInt ("isJoining");
		_isJoiningFriend = PlayerPrefs.GetInt ("isJoiningFriend");
		_isOnline = PlayerPrefs.GetInt ("isOnline");
		_isTutorial = PlayerPrefs.GetInt ("isTutorial");
		_FriendRoom = PlayerPrefs.GetString ("FriendRoom");
	}

	public void Set_nbIA (int value) {
		_nbIA = value;
		PlayerPrefs.SetInt ("nbIA", value);
	}

	public void Set_isJoining (int value) {
		_isJoining = value;
		PlayerPrefs.SetInt ("isJoining", value);
	}

	public void Set_isJoiningFriend (int value) {
		_isJoiningFriend = value;
		PlayerPrefs.SetInt ("isJoiningFriend", value);
	}

	public void Set_isOnline (int value) {
		_isOnline = value;
		PlayerPrefs.SetInt ("isOnline", value);
	}

	public void Set_isTutorial (int value) {
		_isTutorial = value;
		PlayerPrefs.SetInt ("isTutorial", value);
	}

	public void Set_FriendRoom (string value) {
		_FriendRoom = value;
		PlayerPrefs.SetString ("FriendRoom", value);
	}
}
