using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public Team selectedTeam;
    public List<Team> Levels = new List<Team>();
    

    /// <summary>
    /// Sets the prefs keys in Awake so they exist before any Start reads saved data.
    /// </summary>
    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[2];
        EncryptedPlayerPrefs.keys[0] = "YOUR_PREFS_KEY_1";
        EncryptedPlayerPrefs.keys[1] = "YOUR_PREFS_KEY_2";

        // The copy kept from an earlier visit of the menu stays; this scene's copy goes.
        if (FindObjectsOfType<LevelManager>().Length > 1)
            Destroy(gameObject);
    }

	// Use this for initialization
	void Start () {

	    // Kept across scene loads so the selected team survives reloads.
	    DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown(KeyCode.Escape))
	        Application.Quit();
	}
}
