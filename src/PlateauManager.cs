using UnityEngine;
using System.Collections.Generic;

// Le plateau et ses stations. Reachable through pm.
public class PlateauManager : MonoBehaviour {

	public static PlateauManager pm;
	public List<GameObject> stations = new List<GameObject> ();

	void Awake () {
		pm = this;
	}
}
