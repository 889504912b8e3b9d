/*
 * Drives the main and level-select panels and loads the match scene for a chosen team. Each team's
 * button, found by team name, shows that team's logo when its name appears in the saved "Teams"
 * list. A button whose sprite name still contains "_" is treated as locked.
 */
using System.Linq;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject mainMenuPanel;
    public GameObject levelMenuPanel;
    private LevelManager _levelManager;
    private string teams;

	// Use this for initialization
	void Start () {
        _levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();

	    // Teams that were reached before show their logo, so they can be picked again.
	    if (EncryptedPlayerPrefs.HasKey("Teams"))
	    {
	        teams = EncryptedPlayerPrefs.GetString("Teams");
	        // The saved list ends with a comma, so splitting it yields an empty last entry that
	        // matches no team.
	        foreach (Team team in _levelManager.Levels.FindAll(k => teams.Split(',').Contains(k.TeamName)))
	            levelMenuPanel.transform.Find(team.TeamName).GetChild(0).GetComponent<UISprite>().spriteName = team.LogoSpriteName;
	    }
	}
	
    public void OpenURL()
    {
        Application.ExternalEval("window.open('http://www.obnora.example','Obnora Studios')");
    }

	public void Play()
	{
	    mainMenuPanel.SetActive(false);
        levelMenuPanel.SetActive(true);
	}

	public void Exit()
	{
	    Application.Quit();
	}

    public void BackToMainMenu()
    {
        levelMenuPanel.SetActive(false);
        mainMenuPanel.SetActive(true);
    }

    public void OnTeamClick(string teamName)
    {
        _levelManager.selectedTeam = _levelManager.Levels.Find(k => k.TeamName == teamName);
        GameObject button = GameObject.Find(teamName);

        // For a locked team, no scene is loaded and the menu stays open.
        if (button.transform.GetChild(0).GetComponent<UISprite>().spriteName.Contains("_"))
            return;
        
        Application.LoadLevel("Level");
    }
}
