/*
 * Holds card lists as plain public fields with no logic of their own: allcards, five lists named
 * after card categories, savedRepas and the travellers. Awake stores the instance in the static
 * gm, replacing any earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

// Les cartes et les voyageurs de la partie. Reachable through gm.
public class GameManager : MonoBehaviour {

	public static GameManager gm;
	public List<CardClass> allcards = new List<CardClass> ();
	public List<CardClass> rencontres = new List<CardClass> ();
	public List<CardClass> sourceschaudes = new List<CardClass> ();
	public List<CardClass> souvenirs = new List<CardClass> ();
	public List<CardClass> repas = new List<CardClass> ();
	public List<CardClass> accomplissements = new List<CardClass> ();
	public List<CardClass> savedRepas = new List<CardClass> ();
	public List<CharacterClass> allvoyageurs = new List<CharacterClass> ();

	void Awake () {
		gm = this;
	}
}
