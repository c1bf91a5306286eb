/*
 * Checks the save system of the mainLocal scene. Player and GameManager.gm state is set, written
 * with SaveManager, then either read back as raw ES2 keys or restored through LoadGame after a
 * fresh Load. P returns the PlayerClass on the object named Player followed by the index.
 */
using UnityEngine;
using Xunit;

public class SaveTests : Game {
	static PlayerClass P (int i) { return C<PlayerClass> ("Player" + i); }

	[Fact]
	public void SaveAGame () {
		Load ("mainLocal");
		P (1).piece = 7;
		// The card at allcards index 15 is saved under the card16 key, so keys carry the card id,
		// one above its list index here. LoadAGame shows the same with index 16 and id 17.
		P (1).collection.Add (GameManager.gm.allcards [15]);
		P (2).GetComponent<IAScript> ().primaryProfil = IAScript.IAProfil.Temple;
		Run ("call SaveManager SaveManager.SaveGame");
		Assert.Equal (7, ES2.Load<int> ("PlayerID1_pieces"));
		Assert.True (ES2.Exists ("PlayerID1_card16_categorieAccessoire"));
		Assert.Equal (IAScript.IAProfil.Temple, ES2.Load<IAScript.IAProfil> ("PlayerID2_primaryProfil"));
		// With no character assigned in this test, no voyageur key is written for player 1.
		Assert.False (ES2.Exists ("PlayerID1_voyageur"));
		Assert.Equal (12, ES2.Load<int> ("repas_index2"));
		Assert.Equal (2, ES2.Load<int> ("players_number"));
	}

	[Fact]
	public void LoadAGame () {
		Load ("mainLocal");
		P (1).personnage = GameManager.gm.allvoyageurs [3];
		P (1).couleur = new Color (0.5f, 0.25f, 0);
		P (1).stationActuelle = Go ("Plateau/Station2");
		P (1).collection.Add (GameManager.gm.allcards [16]);
		P (2).isMoving = true;
		P (2).targetToMove = Go ("Plateau/Station4");
		// repas is reversed before saving, so loading must restore the saved order 12, 11, 10
		// rather than the scene's own order.
		GameManager.gm.repas.Reverse ();
		SaveManager.sm.SaveGame ();
		Load ("mainLocal");
		SaveManager.sm.LoadGame ();
		Assert.Equal (CharacterClass.CharacterName.Voyageur4, P (1).personnage.nom);
		Assert.True (Shown ("Player1/Voyageur4") && !Shown ("Player1/Voyageur1"));
		Assert.Equal (0.25f, P (1).couleur.g);
		Assert.Same (Go ("Plateau/Station2"), P (1).stationActuelle);
		Assert.Equal (17, P (1).collection.Single ().id);
		// A player saved while moving toward Station4 must be placed at (8, 0, 0) after loading.
		Assert.Equal (new Vector3 (8, 0, 0), Go ("Player2").transform.position);
		Assert.Equal (new[] { 12, 11, 10 }, GameManager.gm.repas.Select (c => c.id));
	}

	[Fact]
	public void RelayOrderSavedWhenUnset () {
		Load ("mainLocal");
		// Player 1 has no relay order set and is saved with 2, while player 2's explicit 5 is
		// kept.
		P (2).ordreRelais = 5;
		SaveManager.sm.SaveGame ();
		Assert.Equal (2, ES2.Load<int> ("PlayerID1_ordreRelais"));
		Assert.Equal (5, ES2.Load<int> ("PlayerID2_ordreRelais"));
	}

	[Fact]
	public void DeckIdMissingOnLoadIsSkipped () {
		Load ("mainLocal");
		SaveManager.sm.SaveGame ();
		Load ("mainLocal");
		// Removing the entry at index 1 leaves one saved id without a match. LoadGame skips that
		// id and keeps 1 and 3 in order.
		GameManager.gm.rencontres.RemoveAt (1);
		SaveManager.sm.LoadGame ();
		Assert.Equal (new[] { 1, 3 }, GameManager.gm.rencontres.Select (c => c.id));
	}

	[Fact]
	public void ContinueButton () {
		Load ();
		// The continue button appears only once a save exists, and DeleteSave hides it again on
		// the next start.
		Assert.False (Shown ("Canvas/MainMenu_Panel/Continue_Button"));
		Load ("mainLocal");
		SaveManager.sm.SaveGame ();
		Load ();
		Assert.True (Shown ("Canvas/MainMenu_Panel/Continue_Button"));
		SaveManager.sm.DeleteSave ();
		Load ();
		Assert.False (Shown ("Canvas/MainMenu_Panel/Continue_Button"));
	}
}
