/*
 * A serializable traveller, identified only by one of five names.
 */
using System;

[Serializable]
public class CharacterClass {
	public enum CharacterName { Voyageur1, Voyageur2, Voyageur3, Voyageur4, Voyageur5 }

	public CharacterName nom;
}
