// Stand-in for Photon PUN: the Photon cloud is not here. What it would hold, the other players
// and their rooms, is read from the text file named by $PHOTON_LOBBY (none: an empty lobby), one
// line each: "room NAME COUNT MAX [closed] [hidden]" or "player NAME [ROOM]".
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Photon {
	public class PunBehaviour : UnityEngine.MonoBehaviour {
		public virtual void OnUpdatedFriendList () { }
	}
}

public enum CloudRegionCode { eu, us, asia, jp }

public class RoomInfo {
	public string Name { get; internal set; }
	public bool IsOpen { get; internal set; }
	public bool IsVisible { get; internal set; }
	public int PlayerCount { get; internal set; }
	public int MaxPlayers { get; internal set; }
}

public class FriendInfo {
	public string Name { get; internal set; }
	public bool IsOnline { get; internal set; }
	public string Room { get; internal set; }
	public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty (Room); } }
}

public static class PhotonNetwork {
	public static bool connected;
	public static bool insideLobby;
	public static bool isMessageQueueRunning = true;
	public static string playerName;
	public static List<FriendInfo> Friends;

	static List<string[]> Lobby (string kind) {
		List<string[]> lines = new List<string[]> ();
		string file = Environment.GetEnvironmentVariable ("PHOTON_LOBBY");
		if (!string.IsNullOrEmpty (file) && File.Exists (file)) {
			foreach (string line in File.ReadAllLines (file)) {
				string[] words = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length > 1 && words [0] == kind) lines.Add (words);
			}
		}
		return lines;
	}

	static RoomInfo[] Rooms () {
		return Lobby ("room").ConvertAll (w => new RoomInfo {
			Name = w [1], PlayerCount = int.Parse (w [2]), MaxPlayers = int.Parse (w [3]),
			IsOpen = Array.IndexOf (w, "closed") < 0, IsVisible = Array.IndexOf (w, "hidden") < 0
		}).ToArray ();
	}

	public static int countOfPlayers {
		get {
			int count = 1 + Lobby ("player").Count;
			foreach (RoomInfo room in Rooms ()) count += room.PlayerCount;
			return connected ? count : 0;
		}
	}

	public static bool ConnectToRegion (CloudRegionCode region, string gameVersion) {
		// Connects at once and ignores region and version; in PUN the call only starts connecting,
		// and connected turns true later.
		connected = true;
		return true;
	}

	public static bool JoinLobby () {
		insideLobby = connected;
		return connected;
	}

	public static RoomInfo[] GetRoomList () {
		return insideLobby ? Rooms () : new RoomInfo[0];
	}

	public static bool FindFriends (string[] friendsToFind) {
		Friends = new List<FriendInfo> ();
		List<string[]> players = Lobby ("player");
		RoomInfo[] rooms = Rooms ();
		foreach (string name in friendsToFind) {
			FriendInfo friend = new FriendInfo { Name = name };
			foreach (string[] w in players) {
				if (w [1] == name) {
					friend.IsOnline = true;
					friend.Room = w.Length > 2 ? w [2] : null;
				}
			}
			foreach (RoomInfo room in rooms) {
				if (room.Name == name) {
					friend.IsOnline = true;
					friend.Room = name;
				}
			}
			Friends.Add (friend);
		}
		// Friends is filled and OnUpdatedFriendList is broadcast before this returns, whereas PUN
		// fills them later from the server's answer.
		Host.Broadcast ("OnUpdatedFriendList");
		return true;
	}
}
