using UnityEngine;
using System.Collections.Generic;

// Les joueurs de la partie. Reachable through pmscript.
public class PlayerManager : MonoBehaviour {

	public static PlayerManager pmscript;
	public List<GameObject> players = new List<GameObject> ();
	public int howManyPlayers;
	public int howManyIAPlayers;
	public int idJourney;

	void Awake () {
		pmscript = this;
	}
}
