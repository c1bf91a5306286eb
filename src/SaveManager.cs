using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saves and restores a game in progress with Easy Save 2, one key per value. The "saveGameExists"
/// key marks that a save is present.
/// </summary>
public class SaveManager : MonoBehaviour {

	public static SaveManager sm;
    public GameObject continueButton;


    void Awake () {
		// Static instance; the most recently awakened SaveManager is the one used.
		sm = this;
	}

    void Start () {
        if (continueButton)
        { 
            if (this.CheckIfSaveExists())
            {
                continueButton.SetActive(true);
            }
            else
            {
                continueButton.SetActive(false);
            }
        }
    }

	public bool CheckIfSaveExists () {
        // Only the marker key is checked, not any player or deck keys.
        if ( ES2.Exists("saveGameExists") )
        {
		    return true;
        }
        return false;
	}

	public void SaveGame () {
        // The old save is deleted first so keys from an earlier game do not linger. Examples are
        // collection cards no longer held and AI keys for a player who is no longer AI.
        DeleteSave();
        SavePlayersInfos();
        SaveCardsPioche();
        SaveBoardInfos();
	}

    //Save methode for Player Infos 
    public void SavePlayersInfos()
    {
        
        // The marker is written here, after DeleteSave, so it survives the deletion.
        ES2.Save("true", "saveGameExists");
        foreach (GameObject pgo in PlayerManager.pmscript.players )
        {
            PlayerClass pc = pgo.GetComponent<PlayerClass>();
            IAScript iascript = pgo.GetComponent<IAScript>();
            // Keys are prefixed by player id. For example, id 2 gives "PlayerID2_pieces".
            string iniIndex = "PlayerID" + pc.id;

            // Basics infos
            ES2.Save(pc.id, iniIndex + "_id");
            ES2.Save(pc.personnage.nom, iniIndex + "_personnageNom");
            ES2.Save(pc.couleur, iniIndex + "_couleur");
            // Resources infos
            ES2.Save(pc.piece, iniIndex + "_pieces"); // player piece number
            // Journey infos
            ES2.Save(pc.ordre, iniIndex + "_ordre"); // player Ordre en tant que premier
            ES2.Save(pc.offrandeTemple, iniIndex + "_offrandeTemple"); // player offrande fait au temple
            if (pc.ordreRelais > 0)
            {
                ES2.Save(pc.ordreRelais, iniIndex + "_ordreRelais"); // player Ordre en tant que second
            }
            else
            {
                // When no relay order is set, it is stored as the reverse of ordre. With 4
                // players, ordre 1 gives 4 and ordre 4 gives 1.
                ES2.Save(PlayerManager.pmscript.howManyPlayers - pc.ordre + 1, iniIndex + "_ordreRelais"); // player Ordre en tant que second
            }
            ES2.Save(pc.pointDeVictoireNonCollection, iniIndex + "_pointDeVictoireNonCollection"); // player point de victoire si elle ne remplie pas de condition de collection
            ES2.Save(pc.niveauPanoramaMer, iniIndex + "_niveauPanoramaMer"); // player niveau de panorama mer atteint
            ES2.Save(pc.niveauPanoramaMontagne, iniIndex + "_niveauPanoramaMontagne"); // player niveau de panorama montagne atteint
            ES2.Save(pc.niveauPanoramaRiziere, iniIndex + "_niveauPanoramaRiziere"); // player niveau de panorama riziere atteint 
            ES2.Save(pc.idStationOccupied, iniIndex + "_idStationOccupied"); // station index occupied

            // Collection infos
            foreach (CardClass card in pc.collection)
            {
                // Each collected card gets its own key. Loading only checks whether the key exists
                // and never reads the value.
                ES2.Save("id_" + card.id + "_categorie_" + card.categorie.ToString(), iniIndex + "_card" + card.id + "_categorie" + card.categorie.ToString()); // save each cards collected
            }


            // Game infos 

            ES2.Save(pc.stationActuelle.GetComponent<StationClass>().id, iniIndex + "_stationActuelleId"); // save local station id 
            ES2.Save(pc.isFirst, iniIndex + "_isFirst"); // save actual first player
            ES2.Save(pc.isLastArrived, iniIndex + "_isLastArrived"); // save last arrived player
            ES2.Save(pc.isNeutre, iniIndex + "_isNeutre"); // save actual neutre player
            ES2.Save(pc.isIA, iniIndex + "_isIA"); // save actual IA player
            // AI keys are written only for AI players. Loading reads them only when isIA is true.
            if (pc.isIA)
            {
                ES2.Save(iascript.voyageur, iniIndex + "_voyageur"); // IA infos
                ES2.Save(iascript.primaryProfil, iniIndex + "_primaryProfil"); // IA infos
                ES2.Save(iascript.secondaryProfil, iniIndex + "_secondaryProfil"); // IA infos
                ES2.Save(iascript.economyProfil, iniIndex + "_economyProfil"); // IA infos
                ES2.Save(iascript.indiceCollectionAccessoire, iniIndex + "_indiceCollectionAccessoire"); // IA infos
                ES2.Save(iascript.indiceCollectionComplete, iniIndex + "_indiceCollectionComplete"); // IA infos
                ES2.Save(iascript.indiceCollectionCulture, iniIndex + "_indiceCollectionCulture"); // IA infos
                ES2.Save(iascript.indiceCollectionNourriture, iniIndex + "_indiceCollectionNourriture"); // IA infos
                ES2.Save(iascript.indiceCollectionVetement, iniIndex + "_indiceCollectionVetement"); // IA infos
            }

            // Player position 
            if (!pc.isMoving)
            {
                // While a pawn is moving, its destination transform is saved, so the restored pawn
                // stands where it was heading.
                ES2.Save(pc.transform, iniIndex + "_transform"); // save actual player position
            }
            else
            {
                ES2.Save(pc.targetToMove.transform, iniIndex + "_transform"); // save target player position to go
            }

        }

       
        
    }
    //Save methode for Board Infos 


    public void SaveBoardInfos()
    {
        // Players conf
        ES2.Save(PlayerManager.pmscript.howManyPlayers, "players_number");
        ES2.Save(PlayerManager.pmscript.howManyIAPlayers, "playersIA_number");
        ES2.Save(PlayerManager.pmscript.idJourney, "journey_id");
    }

    //Save methode for Cards Piocher
    public void SaveCardsPioche()
    {
        // save Meeting card deck
        ES2.Save(GameManager.gm.rencontres.Count, "rencontres_number");
        // Each deck is saved as a count plus one id per position, in order. For example,
        // "repas_number" = 3 is followed by "repas_index0" to "repas_index2".
        for (int i = 0; i < GameManager.gm.rencontres.Count; i++)
        {
            ES2.Save(GameManager.gm.rencontres[i].id, "rencontres_index" + i);
        }

        // save Source chaude card deck
        ES2.Save(GameManager.gm.sourceschaudes.Count, "sources_number");
        for (int i = 0; i < GameManager.gm.sourceschaudes.Count; i++)
        {
            ES2.Save(GameManager.gm.sourceschaudes[i].id, "sources_index" + i);
        }

        // save Souvenir card deck
        ES2.Save(GameManager.gm.souvenirs.Count, "souvenirs_number");
        for (int i = 0; i < GameManager.gm.souvenirs.Count; i++)
        {
            ES2.Save(GameManager.gm.souvenirs[i].id, "souvenirs_index" + i);
        }

        // save Repas card deck
        ES2.Save(GameManager.gm.repas.Count, "repas_number");
        for (int i = 0; i < GameManager.gm.repas.Count; i++)
        {
            ES2.Save(GameManager.gm.repas[i].id, "repas_index" + i);
        }

        // save Accomplissement card deck
        ES2.Save(GameManager.gm.accomplissements.Count, "accomplissements_number");
        for (int i = 0; i < GameManager.gm.accomplissements.Count; i++)
        {
            ES2.Save(GameManager.gm.accomplissements[i].id, "accomplissements_index" + i);
        }

        // save saved Repas card deck
        ES2.Save(GameManager.gm.savedRepas.Count, "savedRepas_number");
        for (int i = 0; i < GameManager.gm.savedRepas.Count; i++)
        {
            // The lower-case "savedrepas_index" prefix must match the one used in LoadCardPioche.
            ES2.Save(GameManager.gm.savedRepas[i].id, "savedrepas_index" + i);
        }

    }


    /// <summary>
    /// Board infos are restored first. Players are then restored into the existing players list, by
    /// position.
    /// </summary>
    public void LoadGame () {
        LoadBoardInfos();
        LoadPlayersInfos();
        LoadCardPioche();
    }

    // Load methode for Player Infos 
    public void LoadPlayersInfos()
    {
        
        for (int i = 0; i < PlayerManager.pmscript.players.Count; i++)
        {
            PlayerClass pc = PlayerManager.pmscript.players[i].GetComponent<PlayerClass>();
            IAScript iascript = PlayerManager.pmscript.players[i].GetComponent<IAScript>();

            
            // This assumes the player at index i was saved with id i+1. The loaded id then builds
            // the prefix for every other key.
            pc.id = ES2.Load<int>("PlayerID" + (i+1) + "_id"); // Chargement contournement BUG


            string iniIndex = "PlayerID" + pc.id;

            // Choisi lui meme ou contournement avec le choix du personnage
            foreach (CharacterClass perso in GameManager.gm.allvoyageurs)
            {
                // If no character matches the saved name, personnage and its mesh are left
                // unchanged.
                if (perso.nom == ES2.Load<CharacterClass.CharacterName>(iniIndex + "_personnageNom"))
                {
                    pc.personnage = perso;
                    UIManager.uim.SetMeshCharacter(pc.gameObject);
                    break;
                }
            }


            pc.couleur = ES2.Load<Color>(iniIndex + "_couleur");

            // Resources infos
            pc.piece = ES2.Load<int>(iniIndex + "_pieces"); // player piece number
            
            // Journey infos
            pc.ordre = ES2.Load<int>(iniIndex + "_ordre"); // player Ordre en tant que premier
            pc.offrandeTemple = ES2.Load<int>(iniIndex + "_offrandeTemple"); // player offrande fait au temple
            pc.ordreRelais = ES2.Load<int>(iniIndex + "_ordreRelais"); // player Ordre en tant que second
            pc.pointDeVictoireNonCollection = ES2.Load<int>(iniIndex + "_pointDeVictoireNonCollection"); // player point de victoire si elle ne remplie pas de condition de collection
            pc.niveauPanoramaMer = ES2.Load<int>(iniIndex + "_niveauPanoramaMer"); // player niveau de panorama mer atteint
            pc.niveauPanoramaMontagne = ES2.Load<int>(iniIndex + "_niveauPanoramaMontagne"); // player niveau de panorama montagne atteint
            pc.niveauPanoramaRiziere = ES2.Load<int>(iniIndex + "_niveauPanoramaRiziere"); // player niveau de panorama riziere atteint 
            pc.idStationOccupied = ES2.Load<int>(iniIndex + "_idStationOccupied"); // station index occupied

            // Collection infos
            pc.collection.Clear();
            pc.collection.TrimExcess();
            for (int u = 0; u < GameManager.gm.allcards.Count; u++)
            {
                if (ES2.Exists(iniIndex + "_card" + GameManager.gm.allcards[u].id + "_categorie" + GameManager.gm.allcards[u].categorie.ToString()))
                {
                    pc.collection.Add(GameManager.gm.allcards[u]);
                }
            }


            // Game infos 

            for (int j = 0; j < PlateauManager.pm.stations.Count; j++) 
            {
                // If no station has the saved id, stationActuelle is left unchanged.
                if (PlateauManager.pm.stations[j].GetComponent<StationClass>().id == ES2.Load<int>(iniIndex + "_stationActuelleId"))
                {
                    pc.stationActuelle = PlateauManager.pm.stations[j];
                    break;
                }   
            } // load local station id 
            pc.isFirst = ES2.Load<bool>(iniIndex + "_isFirst"); // load actual first player
            pc.isLastArrived = ES2.Load<bool>(iniIndex + "_isLastArrived"); // load last arrived player
            pc.isNeutre = ES2.Load<bool>(iniIndex + "_isNeutre"); // load actual neutre player
            pc.isIA = ES2.Load<bool>(iniIndex + "_isIA"); // load actual IA player
            if (pc.isIA)
            {
                iascript.voyageur = ES2.Load<IAScript.Voyageur>(iniIndex + "_voyageur"); // IA infos
                iascript.primaryProfil = ES2.Load<IAScript.IAProfil>(iniIndex + "_primaryProfil"); // IA infos
                iascript.secondaryProfil = ES2.Load<IAScript.IAProfil>(iniIndex + "_secondaryProfil"); // IA infos
                iascript.economyProfil = ES2.Load<IAScript.IAEconomie>(iniIndex + "_economyProfil"); // IA infos
                iascript.indiceCollectionAccessoire = ES2.Load<int>(iniIndex + "_indiceCollectionAccessoire"); // IA infos
                iascript.indiceCollectionComplete = ES2.Load<int>(iniIndex + "_indiceCollectionComplete"); // IA infos
                iascript.indiceCollectionCulture = ES2.Load<int>(iniIndex + "_indiceCollectionCulture"); // IA infos
                iascript.indiceCollectionNourriture = ES2.Load<int>(iniIndex + "_indiceCollectionNourriture"); // IA infos
                iascript.indiceCollectionVetement = ES2.Load<int>(iniIndex + "_indiceCollectionVetement"); // IA infos
            }

			// The saved transform is written into the existing player transform, not a new one.
			ES2.Load<Transform>(iniIndex + "_transform", PlayerManager.pmscript.players [i].transform);

        }
        
    }

    // Load methode for Board Infos 
    public void LoadBoardInfos()
    {
        PlayerManager.pmscript.howManyPlayers = ES2.Load<int>("players_number");
        PlayerManager.pmscript.howManyIAPlayers = ES2.Load<int>("playersIA_number");
        PlayerManager.pmscript.idJourney = ES2.Load<int>("journey_id");
    }


    public void LoadCardPioche()
    {
        LoadDeck("rencontres_number", "rencontres_index", GameManager.gm.rencontres);
        LoadDeck("sources_number", "sources_index", GameManager.gm.sourceschaudes);
        LoadDeck("souvenirs_number", "souvenirs_index" , GameManager.gm.souvenirs);
        LoadDeck("repas_number", "repas_index", GameManager.gm.repas);
        LoadDeck("accomplissements_number", "accomplissements_index", GameManager.gm.accomplissements);
        // The repas cards are added to savedRepas first, so ids saved there can be found even if
        // those cards currently sit only in repas.
        GameManager.gm.savedRepas.AddRange(GameManager.gm.repas);
        LoadDeck("savedRepas_number", "savedrepas_index", GameManager.gm.savedRepas);

    }

    /// <summary>
    /// Keeps only the saved ids, in saved order. An id not in the deck is skipped, the first card
    /// with a matching id is taken, and a count of 0 empties the deck.
    /// </summary>
    void LoadDeck(string number, string index, List<CardClass> deckcible)
    {
        int compt = ES2.Load<int>(number);
        List<CardClass> deckTemp = new List<CardClass>();
        for (int i = 0; i < compt; i++)
        {
            for (int u = 0; u < deckcible.Count; u++)
            {
                if (deckcible[u].id == ES2.Load<int>(index + i))
                {
                    deckTemp.Add(deckcible[u]);
                    break;
                }
            }
        }
        deckcible.Clear();
        deckcible.TrimExcess();
        deckcible.AddRange(deckTemp);
        deckTemp.Clear();
        deckTemp.TrimExcess();
    }

    public void DeleteSave () {
		if ( CheckIfSaveExists() ) {
            // This deletes the whole default Easy Save folder, not only this game's keys.
            ES2.DeleteDefaultFolder();
        }
	}
}
