/*
 * Runs one match scene: it plays the intro on first entry, spawns the enemy wave, counts the round
 * score down and copies static state into the UI. Start either runs PlayIntro, which pans the
 * camera and then starts SpawnEnemies, or, when hak is above zero or the intro was already seen,
 * removes "Destroy"-tagged objects and spawns at once. The static fields health, hak, score and
 * entered survive scene reloads and are also written by EnemyAIManager, Finish and
 * GameMenuManager. Update reads TouchManager.start, win and lose to start the score countdown, add
 * the round score to the total, or zero it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// A named list of enemy start positions. SpawnEnemies picks one area at random per wave and reads
/// its first StartPlayerCount points, so each list needs at least that many entries.
/// </summary>
[System.Serializable]
public class SpawnPoint
{
    public string TemplateName;
    public List<Vector2> SpawnPointss;
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Holds the wave's spawned enemies that have not yet been made fast. Each enemy picked for a
    /// speed-up is removed from the list so it cannot be picked twice.
    /// </summary>
    public List<GameObject> enemies = new List<GameObject>();
    public List<SpawnPoint> spawnAreas = new List<SpawnPoint>();
    private Team _selectedTeam;
    private LevelManager _levelManager;
    private TouchManager _touchManager;
    private GameObject _range;
    public GameObject healthStatus;
    public GameObject gameUIPanel;
    public GameObject startUIPanel;
    public UILabel healthLabel;
    public UILabel vsLabel;
    public static bool Spawn;
    /// <summary>
    /// Reduced by EnemyAIManager on contact with the player. The static value carries across
    /// reloads and is set back to 3 by the menu's reset paths.
    /// </summary>
    public static int health = 3;
    /// <summary>
    /// Raised by Finish on each win. It selects the spawn case, sets how many healthStatus children
    /// show the ball sprite, and at 5 or more makes the menu treat the match as won.
    /// </summary>
    public static int hak;
    /// <summary>
    /// Running total of round scores; each win adds tempScore once.
    /// </summary>
    public static float score;
    /// <summary>
    /// Set after the intro has played, so later loads of this scene skip straight to spawning.
    /// </summary>
    public static bool entered;
    /// <summary>
    /// Round score. It starts at 10 and drops by one per second from kickoff until the round is won
    /// or lost.
    /// </summary>
    public float tempScore;
    /// <summary>
    /// Ensures the countdown coroutine is started only once per scene load.
    /// </summary>
    private bool startScore = false;
    /// <summary>
    /// Ensures the round score is added to the total only once per scene load.
    /// </summary>
    private bool scoreAdded = false;

    /// <summary>
    /// While this is true, Update eases the camera toward the intro's pan target.
    /// </summary>
    private bool panCamera = false;
    
    private int enemyCount;
    private int spawnAreaIndex;
	// Use this for initialization
	void Start ()
	{
        tempScore = 10;
        
        _levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        _touchManager = GameObject.Find("Player").GetComponent<TouchManager>();
        _range = GameObject.Find("Range");

        _selectedTeam = _levelManager.selectedTeam;

	    

        if (hak == 0 && !entered)
        {
            // On a first entry with hak at zero, the intro plays, and spawning starts when it
            // ends.
            StartCoroutine(PlayIntro());
        }
        else
        {
            // Clears the objects tagged "Destroy" here, because the intro that would clear them is
            // skipped.
            foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Destroy"))
                Destroy(obj);

	        gameUIPanel.SetActive(true);
            StartCoroutine(SpawnEnemies());
	        
        }

	    if (GameObject.Find("Sound") == null)
	    {
	        GameObject obj = Instantiate(Resources.Load("Sound"), Vector3.zero, Quaternion.identity) as GameObject;
	        // Renamed from the "(Clone)" name that Instantiate gives, so GameObject.Find("Sound")
	        // here and in Finish finds it and no second copy is made while it exists.
	        obj.name = "Sound";
	    }
	        

	    


	}

    IEnumerator PlayIntro()
    {
        // The loop body runs once and ends at the break, so the coroutine behaves as a straight
        // sequence.
        while (true)
        {
            startUIPanel.SetActive(true);
            // The level number is the team's position in Levels plus one; for example, the third
            // team shows "LEVEL 3".
            vsLabel.text = "VS " + _levelManager.selectedTeam.TeamName.ToUpper() + " LEVEL " +
                           (_levelManager.Levels.IndexOf(_levelManager.Levels.Find(k => k.TeamName == _levelManager.selectedTeam.TeamName)) + 1);
            yield return new WaitForSeconds(2f);
            // For 3 seconds Update lerps the camera up toward y 3.36, after which the camera is
            // put back at the origin view.
            panCamera = true;
            yield return new WaitForSeconds(3f);
            panCamera = false;
            Camera.main.transform.position = new Vector3(0,0,-10);
            foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Destroy"))
                Destroy(obj);

            StartCoroutine(SpawnEnemies());
            entered = true;
            gameUIPanel.SetActive(true);
            break;
        }
    }

    IEnumerator UpdateScore()
    {
        while (true)
        {
            // The check runs before each decrement, so the countdown stops within a second of the
            // round ending. For a win 3.5 seconds after kickoff, decrements at 0, 1, 2 and 3
            // seconds leave 6, which Update adds to score.
            if (TouchManager.win || TouchManager.lose)
                break;
            tempScore--;
            yield return new WaitForSeconds(1f);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Refreshed every frame, because EnemyAIManager changes health without notifying this
        // class.
        healthLabel.text = "x" + health;

        if (TouchManager.start && !startScore)
        {
            StartCoroutine(UpdateScore());
            startScore = true;
        }

        if (TouchManager.win && !scoreAdded)
        {
            score += tempScore;
            scoreAdded = true;
        }
        

        if (TouchManager.lose)
        {
            // A lost round adds nothing: the round score is held at zero on every frame while lose
            // is set.
            tempScore = 0;
        }

        // One child of healthStatus per unit of hak switches to the ball sprite, so healthStatus
        // needs at least as many children as hak can reach.
        for (int i = 0; i < hak; i++)
        {
            healthStatus.transform.GetChild(i).GetComponent<UISprite>().spriteName = "ball";
        }

        if (panCamera)
        {
            // Each frame moves a deltaTime fraction of the remaining distance, which gives an
            // easing approach rather than a fixed-speed move.
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(0,3.36f,-10), 1.0f*Time.deltaTime);
        }
    }

    int GetEnemyCount()
    {
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Enemy"))
            enemyCount++;

        return enemyCount;
    }

    IEnumerator SpawnEnemies()
    {
        _touchManager.stat = false;

        // Waits about one frame before hiding the start panel.
        yield return new WaitForSeconds(0.0001f);

        startUIPanel.SetActive(false);
        while (true)
        {
            // Cases 0 to 4 spawn the same wave. Only case 0 also sets each enemy's speed from the
            // team and its speedValue to 0.8; the other cases keep the prefab's values. A hak
            // above 4 spawns nothing and leaves touch input as it was.
            switch (hak)
            {
                case 0:
                    // One spawn area is used per wave. StartPlayerCount must not exceed that
                    // area's point count, or the index read throws.
                    spawnAreaIndex = Random.Range(0, spawnAreas.Count);
                    for (int i = 0; i < _selectedTeam.StartPlayerCount; i++)
                    {
                        var spawn = spawnAreas[spawnAreaIndex].SpawnPointss[i];
                    
                        // The prefab is loaded by team name plus "Enemy", so each team needs a
                        // resource with that name.
                        var _enemy = Instantiate(Resources.Load(_selectedTeam.TeamName + "Enemy"), new Vector3(spawn.x, spawn.y, -1),
                            Quaternion.identity) as GameObject;

                        _enemy.transform.eulerAngles = new Vector3(0,0,-180);

                        _enemy.GetComponent<EnemyAIManager>().speed = _selectedTeam.EnemySpeed;
                        _enemy.GetComponent<EnemyAIManager>().speedValue = 0.8f;
                        enemies.Add(_enemy);

                    }

                    // FastPlayerCount must be at most the number of enemies still in the list,
                    // since each pick removes one; with an empty list the read at index 0 throws.
                    for (int i = 0; i < _selectedTeam.FastPlayerCount; i++)
                    {
                        var value = Random.Range(0, enemies.Count);
                        // A fast enemy gets five times the team speed for its attack and 1.4 times
                        // its walk speed, so 0.8 becomes 1.12 in this case.
                        enemies[value].GetComponent<EnemyAIManager>().speed = _selectedTeam.EnemySpeed*5f;
                        enemies[value].GetComponent<EnemyAIManager>().speedValue *= 1.4f;

                        var _glow = Instantiate(Resources.Load("PlayerGlow"), new Vector3(7,0,0), Quaternion.identity) as GameObject;
                        // The glow is parented to the chosen enemy so it follows it; the local
                        // position and angles then place it relative to that enemy.
                        _glow.transform.parent = enemies[value].transform;
                        _glow.transform.localPosition = new Vector3(6.7f, 0, 0);
                        _glow.transform.localEulerAngles = new Vector3(-13.15858f, 0, 0);

                        enemies.RemoveAt(value);
                        
                    }

                    // Touch input is enabled only after the whole wave exists.
                    TouchManager.touchEnabled = true;
                    break;

                case 1:
                    spawnAreaIndex = Random.Range(0, spawnAreas.Count);
                    for (int i = 0; i < _selectedTeam.StartPlayerCount; i++)
                    {
                        var spawn = spawnAreas[spawnAreaIndex].SpawnPointss[i];

                        var _enemy = Instantiate(Resources.Load(_selectedTeam.TeamName + "Enemy"), new Vector3(spawn.x, spawn.y, -1),
                            Quaternion.identity) as GameObject;

                        _enemy.transform.eulerAngles = new Vector3(0, 0, -180);
                        enemies.Add(_enemy);

                    }

                    for (int i = 0; i < _selectedTeam.FastPlayerCount; i++)
                    {
                        var value = Random.Range(0, enemies.Count);
                        enemies[value].GetComponent<EnemyAIManager>().speed = _selectedTeam.EnemySpeed * 5f;
                        enemies[value].GetComponent<EnemyAIManager>().speedValue *= 1.4f;

                        var _glow = Instantiate(Resources.Load("PlayerGlow"), new Vector3(7, 0, 0), Quaternion.identity) as GameObject;
                        _glow.transform.parent = enemies[value].transform;
                        _glow.transform.localPosition = new Vector3(6.7f, 0, 0);
                        _glow.transform.localEulerAngles = new Vector3(-13.15858f, 0, 0);

                        enemies.RemoveAt(value);

                    }

                    TouchManager.touchEnabled = true;
                    break;

                case 2:
                    spawnAreaIndex = Random.Range(0, spawnAreas.Count);
                    for (int i = 0; i < _selectedTeam.StartPlayerCount; i++)
                    {
                        var spawn = spawnAreas[spawnAreaIndex].SpawnPointss[i];

                        var _enemy = Instantiate(Resources.Load(_selectedTeam.TeamName + "Enemy"), new Vector3(spawn.x, spawn.y, -1),
                            Quaternion.identity) as GameObject;

                        _enemy.transform.eulerAngles = new Vector3(0, 0, -180);
                        enemies.Add(_enemy);

                    }

                    for (int i = 0; i < _selectedTeam.FastPlayerCount; i++)
                    {
                        var value = Random.Range(0, enemies.Count);
                        enemies[value].GetComponent<EnemyAIManager>().speed = _selectedTeam.EnemySpeed * 5f;
                        enemies[value].GetComponent<EnemyAIManager>().speedValue *= 1.4f;

                        var _glow = Instantiate(Resources.Load("PlayerGlow"), new Vector3(7, 0, 0), Quaternion.identity) as GameObject;
                        _glow.transform.parent = enemies[value].transform;
                        _glow.transform.localPosition = new Vector3(6.7f, 0, 0);
                        _glow.transform.localEulerAngles = new Vector3(-13.15858f, 0, 0);

                        enemies.RemoveAt(value);

                    }

                    TouchManager.touchEnabled = true;
                    break;

                case 3:
                    spawnAreaIndex = Random.Range(0, spawnAreas.Count);
                    for (int i = 0; i < _selectedTeam.StartPlayerCount; i++)
                    {
                        var spawn = spawnAreas[spawnAreaIndex].SpawnPointss[i];

                        var _enemy = Instantiate(Resources.Load(_selectedTeam.TeamName + "Enemy"), new Vector3(spawn.x, spawn.y, -1),
                            Quaternion.identity) as GameObject;

                        _enemy.transform.eulerAngles = new Vector3(0, 0, -180);
                        enemies.Add(_enemy);

                    }

                    for (int i = 0; i < _selectedTeam.FastPlayerCount; i++)
                    {
                        var value = Random.Range(0, enemies.Count);
                        enemies[value].GetComponent<EnemyAIManager>().speed = _selectedTeam.EnemySpeed * 5f;
                        enemies[value].GetComponent<EnemyAIManager>().speedValue *= 1.4f;

                        var _glow = Instantiate(Resources.Load("PlayerGlow"), new Vector3(7, 0, 0), Quaternion.identity) as GameObject;
                        _glow.transform.parent = enemies[value].transform;
                        _glow.transform.localPosition = new Vector3(6.7f, 0, 0);
                        _glow.transform.localEulerAngles = new Vector3(-13.15858f, 0, 0);

                        enemies.RemoveAt(value);

                    }

                    TouchManager.touchEnabled = true;
                    break;

                case 4:
                    spawnAreaIndex = Random.Range(0, spawnAreas.Count);
                    for (int i = 0; i < _selectedTeam.StartPlayerCount; i++)
                    {
                        var spawn = spawnAreas[spawnAreaIndex].SpawnPointss[i];

                        var _enemy = Instantiate(Resources.Load(_selectedTeam.TeamName + "Enemy"), new Vector3(spawn.x, spawn.y, -1),
                            Quaternion.identity) as GameObject;

                        _enemy.transform.eulerAngles = new Vector3(0, 0, -180);
                        enemies.Add(_enemy);

                    }

                    for (int i = 0; i < _selectedTeam.FastPlayerCount; i++)
                    {
                        var value = Random.Range(0, enemies.Count);
                        enemies[value].GetComponent<EnemyAIManager>().speed = _selectedTeam.EnemySpeed * 5f;
                        enemies[value].GetComponent<EnemyAIManager>().speedValue *= 1.4f;

                        var _glow = Instantiate(Resources.Load("PlayerGlow"), new Vector3(7, 0, 0), Quaternion.identity) as GameObject;
                        _glow.transform.parent = enemies[value].transform;
                        _glow.transform.localPosition = new Vector3(6.7f, 0, 0);
                        _glow.transform.localEulerAngles = new Vector3(-13.15858f, 0, 0);

                        enemies.RemoveAt(value);

                    }

                    TouchManager.touchEnabled = true;
                    break;

        }
                
            // The while loop also runs only once.
            break;

        }
    }
}
