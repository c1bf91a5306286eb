using UnityEngine;
using System;

// L'interface de la partie. Reachable through uim.
public class UIManager : MonoBehaviour {

	public static UIManager uim;

	void Awake () {
		uim = this;
	}

	// A pawn has one child per character, named after it: only the player's character is shown.
	public void SetMeshCharacter (GameObject player) {
		CharacterClass.CharacterName nom = player.GetComponent<PlayerClass> ().personnage.nom;
		foreach (string name in Enum.GetNames (typeof (CharacterClass.CharacterName))) {
			Transform mesh = player.transform.FindChild (name);
			if (mesh) mesh.gameObject.SetActive (name == nom.ToString ());
		}
	}
}
