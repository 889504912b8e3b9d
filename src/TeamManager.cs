using UnityEngine;

public class TeamManager : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

/// <summary>
/// Settings for one opposing team level, listed in order in LevelManager.Levels.
/// </summary>
[System.Serializable]
public class Team
{
    public string TeamName;
    public string LogoSpriteName;
    public int StartPlayerCount;
    public int FastPlayerCount;
    public float EnemySpeed;
    /// <summary>
    /// Range is not read by any script.
    /// </summary>
    public float Range; 
}
