using UnityEngine;
using UnityEngine.UI;

public class MenuPanelScript : MonoBehaviour {

    public GameObject modifyNamePanel;			// Donner à l'utilisateur la possibilité de changer son nom
    public GameObject currentNamePanel;			// Montrer le nom actuel de l'utilisateur
    private string playerName;						// savoir quel est le nom du joueur

    void Start(){
		
	}
	
	// Appeler le panel
	public void Init()
	{
		// Reads the name first so the panel shows it.
		GetPlayerName();
        ShowCurrentNamePanel();
	}

	// forcer fermeture du panel menu
	public void HideMenuPanel()
	{
		gameObject.SetActive(false);
	}

	// montrer le panel modification nom
	public void ShowModifyNamePanel()
	{
		currentNamePanel.SetActive(false);
		modifyNamePanel.SetActive(true);
	}

	// montrer le panel nom actuel
	private void ShowCurrentNamePanel()
	{
		currentNamePanel.SetActive(true);
		currentNamePanel.transform.FindChild("CurrentName_Text").GetComponent<Text>().text = playerName;
		modifyNamePanel.SetActive(false);
	}

	// aller chercher le nom du joueur
	private void GetPlayerName()
	{
		if(PlayerPrefs.HasKey("PlayerName"))
		{
			playerName = PlayerPrefs.GetString("PlayerName");
		}
		else
		{
			// The default name is stored as well, so later reads find the key.
			PlayerPrefs.SetString("PlayerName", "Player");
			playerName = "Player";
		}
	}

	// sauver le nom du joueur
	private void SaveCurrentName()
	{
			string nom = modifyNamePanel.transform.FindChild("InputField").GetComponent<InputField>().text;
			// Empty input keeps the previous name.
			if(nom == string.Empty){
				nom = playerName;
			}
			PlayerPrefs.SetString("PlayerName", nom);
			// Read back from PlayerPrefs so the panel shows what was stored.
			playerName = PlayerPrefs.GetString("PlayerName");
	}

	// lorsqu'on clique sur "ok" pour changer de nom
	public void ValidName()
	{
		SaveCurrentName();
		ShowCurrentNamePanel();
	}
}
