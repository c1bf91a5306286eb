/*
 * A serializable card holding an id and one of eleven categories.
 */
using System;

[Serializable]
public class CardClass {
	public enum Categorie { Accessoire, Culture, Nourriture, Vetement, Rencontre, SourceChaude, Souvenir, Repas, Accomplissement, Panorama, Temple }

	public int id;
	public Categorie categorie;
}
