/*
 * A board station component that carries only its integer id.
 */
using UnityEngine;

public class StationClass : MonoBehaviour {
	public int id;
}
