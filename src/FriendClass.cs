using UnityEngine;

// Ce que le slot d'un ami sait de lui (voir FriendListManager)
public class FriendClass : MonoBehaviour {
	public string _Name;
	public bool _IsOnline;
	public bool _IsInRoom;
	public string _Room;
}
