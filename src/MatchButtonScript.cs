/*
 * Button handler that loads the mainOnline scene by name.
 */
using UnityEngine;

public class MatchButtonScript : MonoBehaviour {

	public string matchid;

	public void RejoindreMatch(){
		Application.LoadLevel("mainOnline");
	}

	public void AvoirListeJoueurs(){
	}
}
