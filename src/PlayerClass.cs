/*
 * Public fields only, with no methods: integer counters for resources, order and scoring, the
 * character and colour, the collected cards, the current and target station objects, and movement
 * and status flags that other code sets.
 */
using UnityEngine;
using System.Collections.Generic;

// Un joueur : ses ressources, son voyage et sa place sur le plateau
public class PlayerClass : MonoBehaviour {
	public int id;
	public CharacterClass personnage;
	public Color couleur;
	public int piece;
	public int ordre;
	public int ordreRelais;
	public int offrandeTemple;
	public int pointDeVictoireNonCollection;
	public int niveauPanoramaMer;
	public int niveauPanoramaMontagne;
	public int niveauPanoramaRiziere;
	public int idStationOccupied;
	public List<CardClass> collection = new List<CardClass> ();
	public GameObject stationActuelle;
	public GameObject targetToMove;
	public bool isMoving;
	public bool isFirst;
	public bool isLastArrived;
	public bool isNeutre;
	public bool isIA;
}
