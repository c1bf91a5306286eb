/*
 * Data only: an AI player's Voyageur, primary and secondary IAProfil, IAEconomie and five integer
 * collection indices, with no methods acting on them. Its Voyageur enum repeats
 * CharacterClass.CharacterName's names but is a separate type.
 */
using UnityEngine;

// Le profil d'un joueur IA
public class IAScript : MonoBehaviour {
	public enum Voyageur { Voyageur1, Voyageur2, Voyageur3, Voyageur4, Voyageur5 }
	public enum IAProfil { Collection, Panorama, Temple, Rencontre, SourceChaude, Repas }
	public enum IAEconomie { Economie1, Economie2, Economie3 }

	public Voyageur voyageur;
	public IAProfil primaryProfil;
	public IAProfil secondaryProfil;
	public IAEconomie economyProfil;
	public int indiceCollectionAccessoire;
	public int indiceCollectionComplete;
	public int indiceCollectionCulture;
	public int indiceCollectionNourriture;
	public int indiceCollectionVetement;
}
