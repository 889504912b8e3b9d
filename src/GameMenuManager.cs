/*
 * Handles the in-match menu: pause, resume with a countdown, restart, the sound toggle, and the
 * button that leads to the next match, a retry or the main menu. GameManager, TouchManager and
 * EnemyAIManager keep their state in static fields that survive scene loads, so each path that
 * leaves the scene resets them first. Progress is saved through EncryptedPlayerPrefs, with "Teams"
 * as a comma-separated list of reached team names read by MenuManager and "Sound" stored as 1 or
 * -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMenuManager : MonoBehaviour
{
    private GameManager _gameManager;
    private LevelManager _levelManager;
    public GameObject menuPanel;
    public UILabel buttonLabel;
    public UILabel countDownLabel;
    public GameObject soundButton;

    private string teams;
    public int tempIndex;
    private bool finish;
    /// <summary>
    /// A positive value means sound is on and a negative value means muted; only 1 and -1 are ever
    /// stored.
    /// </summary>
    private float sound;
    // Use this for initialization
    void Start () {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        // Position of the current team in Levels; the last index marks the final match.
        tempIndex = _levelManager.Levels.IndexOf(_levelManager.selectedTeam);
	    if (EncryptedPlayerPrefs.HasKey("Teams"))
	        teams = EncryptedPlayerPrefs.GetString("Teams");
        

        if (EncryptedPlayerPrefs.HasKey("Sound"))
            sound = EncryptedPlayerPrefs.GetFloat("Sound");
        else
            sound = 1f;
    }

    // Update is called once per frame
    void Update ()
    {
	    if (GameManager.health == 0)
	        buttonLabel.text = "TRY AGAIN";

        // Applied every frame so the icon and the global volume always follow the stored setting.
        if (sound < 0f)
        {
            soundButton.transform.GetChild(0).GetComponent<UISprite>().spriteName = "soundOff";
            AudioListener.volume = 0;
        }
        else
        {
            soundButton.transform.GetChild(0).GetComponent<UISprite>().spriteName = "soundOn";
            AudioListener.volume = 1;
        }

        // Reaching a hak of 5 on the last team shows the cup once, and finish blocks repeats. On
        // earlier teams the button offers the next match instead.
        if (tempIndex + 1 == _levelManager.Levels.Count && GameManager.hak >= 5 && !finish)
        {
            Instantiate(Resources.Load("cup_animasyon"));
            Instantiate(Resources.Load("Green"));
            Invoke("ShowGreen", 0.5f);
            buttonLabel.text = "congratulation!";
            finish = true;
        }
        else if (GameManager.hak >= 5 && !finish)
            buttonLabel.text = "NEXT MATCH";
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void MainMenu()
    {
        // The time scale is reset because Pause leaves it at 0, and the value carries into the
        // loaded scene.
        Time.timeScale = 1;
        TouchManager.win = false;
        TouchManager.lose = false;
        TouchManager.start = false;
        EnemyAIManager.stop = false;
        GameManager.hak = 0;
        GameManager.entered = false;
        GameManager.score = 0;
        EnemyAIManager.stop = false;
        GameManager.health = 3;
        TouchManager.touchEnabled = false;
        Application.LoadLevel("MainMenu");
    }

    public void Pause()
    {
       Time.timeScale = 0;
       menuPanel.SetActive(true);
    }

    public void SoundClick()
    {
        if (sound < 0f)
        {
            sound = 1f;
            EncryptedPlayerPrefs.SetFloat("Sound", sound);
        }
            
        else
        {
            sound = -1f;
            EncryptedPlayerPrefs.SetFloat("Sound", sound);
        }
            
        
    }

    public void Restart()
    {
        Time.timeScale = 1;
	    GameManager.entered = false;
	    TouchManager.win = false;
	    TouchManager.lose = false;
	    TouchManager.start = false;
	    EnemyAIManager.stop = false;
	    GameManager.hak = 0;
	    GameManager.entered = false;
	    GameManager.score = 0;
        EnemyAIManager.stop = false;
        GameManager.health = 3;
	    TouchManager.touchEnabled = false;
        Application.LoadLevel(Application.loadedLevel);
    }

    public void Continue()
    {
		menuPanel.SetActive(false);
	    // WaitForSeconds counts scaled time, so at this scale each 0.000001-second wait lasts
	    // about one real second while the game stays almost frozen. The whole countdown takes
	    // about five seconds.
	    Time.timeScale = 0.000001f;
	    StartCoroutine(ContinueGame());
		
    }

	IEnumerator ContinueGame()
	{
		yield return new WaitForSeconds(0.000001f);
		countDownLabel.text = "3";

		yield return new WaitForSeconds(0.000001f);

		countDownLabel.text = "2";

		yield return new WaitForSeconds(0.000001f);

		countDownLabel.text = "1";

		yield return new WaitForSeconds(0.000001f);

		countDownLabel.text = "GO!";

		yield return new WaitForSeconds(0.000001f);

		Time.timeScale = 1;

		countDownLabel.text = string.Empty;
	}

    public void TryAgain()
    {
        TouchManager.win = false;
        TouchManager.lose = false;
        TouchManager.start = false;
        EnemyAIManager.stop = false;
	    TouchManager.touchEnabled = false;

        // A hak of 5 or more means the match was won. The game moves on to the next team in
        // Levels, or returns to the main menu after the last team.
        if (GameManager.hak >= 5)
        {
            var index = _levelManager.Levels.IndexOf(_levelManager.selectedTeam) + 1;

            if (index == _levelManager.Levels.Count)
            {
	            GameManager.hak = 0;
	            GameManager.entered = false;
                EnemyAIManager.stop = false;
                GameManager.health = 3;
	            TouchManager.touchEnabled = false;
                Application.LoadLevel("MainMenu");
            }
            else
            {
                // Appends the next team with a trailing comma, so "A," becomes "A,B,". If nothing
                // was saved, teams is null and the result is just "B,".
                teams = teams + _levelManager.Levels[index].TeamName + ",";
                EncryptedPlayerPrefs.SetString("Teams", teams);
                // LevelManager persists across loads, so the reloaded scene plays against this
                // team.
                _levelManager.selectedTeam = _levelManager.Levels[index];
                GameManager.hak = 0;
                GameManager.entered = false;
                EnemyAIManager.stop = false;
                GameManager.health = 3;
	            TouchManager.touchEnabled = false;
                AdsController.InsterstitialGoster();
                Application.LoadLevel(Application.loadedLevel);
            }
            
        }
        else if (GameManager.health == 0)
        {
            GameManager.hak = 0;
            GameManager.entered = false;
            GameManager.score = 0;
            GameManager.health = 3;
            EnemyAIManager.stop = false;
	        TouchManager.touchEnabled = false;
            // Running out of health sends the player back to the first team with all counters
            // cleared.
            _levelManager.selectedTeam = _levelManager.Levels[0];
            AdsController.InsterstitialGoster();
            Application.LoadLevel("MainMenu");
        }
        else
        {
            // A loss with health left replays the same match. hak and health keep their values, so
            // the intro is skipped when hak is above zero or entered was set.
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    void ShowGreen()
    {
        // Called 0.5 seconds after the cup appears, and adds a second "Green" effect.
        Instantiate(Resources.Load("Green"));
    }
}
