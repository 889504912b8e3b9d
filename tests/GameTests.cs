/*
 * Drives the game end to end through text commands. Game.Start resets the static fields that
 * outlive a scene, sends Console output to a fresh StringWriter and boots the engine. Each test
 * then feeds click, touch, wait, key and release lines to Program.Do. Results are read from the
 * Program.State() text, from the captured console text (sound, ad and page lines) and from scene
 * objects found by name or tag. Start must come before any Do or Output. Calling Start again with
 * keepPrefs acts like a relaunch that keeps the saved prefs file.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through play/'s own commands, as a player types them.</summary>
static class Game
{
    /// <summary>
    /// Created anew by each Start, so Output holds only text written since the last start; before
    /// the first Start it is null and reading Output throws.
    /// </summary>
    static StringWriter output;

    /// <summary>Starts the program as a new process would; saved prefs stay only when asked.</summary>
    public static void Start(bool keepPrefs = false)
    {
        // Removing prefs.txt makes the run start without progress or settings from earlier runs;
        // File.Delete does nothing when the file is absent.
        if (!keepPrefs)
            File.Delete("prefs.txt");
        // These statics are not reset by booting the engine, so they are put back here by hand:
        // three lives, no goals, no score, touch and enemy movement off.
        GameManager.health = 3;
        GameManager.hak = 0;
        GameManager.score = 0;
        GameManager.entered = false;
        TouchManager.start = TouchManager.win = TouchManager.lose = TouchManager.touchEnabled = false;
        EnemyAIManager.stop = false;
        // The writer must be in place before Boot, since sound, ad and page events reach the tests
        // only through console output.
        output = new StringWriter();
        System.Console.SetOut(output);
        Engine.Boot();
    }

    public static string Output
    {
        get { return output.ToString(); }
    }

    public static string State
    {
        // Judging by the asserted strings, the state text lists each UI element's name followed by
        // its quoted text, so tests search it with Contains.
        get { return Program.State(); }
    }

    public static void Do(params string[] lines)
    {
        // Lines run in order, so a wait only advances time after the commands listed before it.
        foreach (string line in lines)
            Program.Do(line);
    }

    /// <summary>Picks a team from the main menu and sits through its intro.</summary>
    public static void Pick(string team)
    {
        // 5.2 seconds covers the first-attempt intro: IntroPlaysOnTheFirstAttemptOnly needs 1 + 3
        // + 1.2 seconds before the camera settles.
        Do("click Play", "click OnTeamClick " + team, "wait 5.2");
    }

    /// <summary>Runs up the left edge, past the defenders, and into the goal.</summary>
    public static void Goal()
    {
        // Positions assume a 1080 by 1920 screen, as in BackgroundFillsTheView: x 20 hugs the left
        // edge and 540 is the centre column. Each wait gives the player time to follow the finger
        // before it moves on.
        Do("wait 0.1", "touch 20 96", "wait 0.5", "touch 20 1850", "wait 1", "touch 540 1850", "wait 0.5", "release");
    }

    /// <summary>Stands still until a defender comes.</summary>
    public static void Lose()
    {
        // Eight seconds at the centre gives a defender time to reach the player, which costs one
        // life.
        Do("wait 0.1", "touch 540 96", "wait 8", "release");
    }

    public static void FiveGoals()
    {
        for (int i = 0; i < 5; i++)
        {
            // Pick already leaves the first attempt ready, so only the later attempts need the
            // result screen's TryAgain.
            if (i > 0)
                Do("click TryAgain");
            Goal();
        }
    }

    public static GameObject[] Enemies()
    {
        // Any object with the Enemy tag counts, and the engine does not guarantee the order of the
        // returned array.
        return GameObject.FindGameObjectsWithTag("Enemy");
    }

    public static Vector3 Player()
    {
        return GameObject.Find("Player").transform.position;
    }

    public static string Sprite(string name, int child)
    {
        // Throws if the named object or the child index is missing.
        return GameObject.Find(name).transform.GetChild(child).GetComponent<UISprite>().spriteName;
    }
}

/// <summary>
/// Every test begins with Game.Start so statics, output and prefs from an earlier test do not carry
/// over.
/// </summary>
public class GameTests
{
    [Fact]
    public void MainMenuButtons()
    {
        Game.Start();
        Game.Do("click Play");
        Assert.Contains("title \"CHOOSE A TEAM\"", Game.State);
        Game.Do("click BackToMainMenu");
        Assert.Contains("title \"PLAY\"", Game.State);
        // Exit comes after OpenURL so that both the page line and the quit flag can be checked in
        // one run.
        Game.Do("click OpenURL", "click Exit");
        Assert.Contains("page: window.open('http://www.obnora.example','Obnora Studios')", Game.Output);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LockedTeamIsIgnoredAndTheFirstLoadsTheLevel()
    {
        Game.Start();
        // In a fresh run Eagles is locked, so the click leaves the menu loaded; Lions loads Level.
        Game.Do("click Play", "click OnTeamClick Eagles");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Game.Do("click OnTeamClick Lions");
        Assert.Equal("Level", Application.loadedLevelName);
    }

    [Fact]
    public void BeatenTeamIsUnlockedInTheMenuAfterARestart()
    {
        Game.Start();
        Game.Pick("Lions");
        // Five goals against Lions unlock Eagles in the running game. The keepPrefs restart then
        // shows the unlock was written to the file, while Wolves stays locked.
        Game.FiveGoals();
        Game.Do("click TryAgain", "click MainMenu");
        Game.Pick("Eagles");
        Assert.Equal("Level", Application.loadedLevelName);

        Game.Start(keepPrefs: true);
        Game.Do("click Play", "click OnTeamClick Wolves");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Game.Do("click OnTeamClick Eagles", "wait 1");
        // Levels count from 1 in team order, so Eagles, the second team, is level 2.
        Assert.Contains("vsLabel \"VS EAGLES LEVEL 2\"", Game.State);
    }

    [Fact]
    public void IntroPlaysOnTheFirstAttemptOnly()
    {
        Game.Start();
        Game.Do("click Play", "click OnTeamClick Lions", "wait 1");
        Assert.Contains("vsLabel \"VS LIONS LEVEL 1\"", Game.State);
        // Three seconds in, the camera is still above its play position and the Destroy-tagged
        // intro object exists. Another 1.2 seconds ends the intro.
        Game.Do("wait 3");
        Assert.True(Camera.main.transform.position.y > 1f);
        Assert.NotNull(GameObject.FindWithTag("Destroy"));
        Game.Do("wait 1.2");
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Null(GameObject.FindWithTag("Destroy"));
        Assert.Contains("healthLabel \"x3\"", Game.State);

        Game.Goal();
        // A second attempt against the same team skips the intro, so 0.1 seconds is enough for
        // three defenders to be placed.
        Game.Do("click TryAgain", "wait 0.1");
        Assert.DoesNotContain("vsLabel", Game.State);
        Assert.Equal(3, Game.Enemies().Length);
    }

    [Fact]
    public void DefendersSpawnFromOneLayoutWithTheFastOnesGlowing()
    {
        Game.Start();
        Game.Pick("Lions");
        GameObject[] enemies = Game.Enemies();
        Assert.Equal(3, enemies.Length);
        Assert.All(enemies, e => Assert.Equal("LionsEnemy(Clone)", e.name));
        Assert.All(enemies, e => Assert.Equal(-180f, e.transform.eulerAngles.z));
        var layouts = GameObject.Find("GameManager").GetComponent<GameManager>().spawnAreas;
        // Every defender must stand, on x and y, on one of the first three points of a single
        // layout, so points taken from two different layouts fail.
        Assert.Contains(layouts, l => enemies.All(e => l.SpawnPointss.Take(3).Any(p => p.x == e.transform.position.x && p.y == e.transform.position.y)));
        // Exactly one defender has a PlayerGlow child. Its speedValue is 0.8 × 1.4 = 1.12,
        // compared to four decimal places.
        EnemyAIManager fast = Assert.Single(enemies, e => e.transform.Find("PlayerGlow(Clone)") != null).GetComponent<EnemyAIManager>();
        Assert.Equal(5f, fast.speed);
        Assert.Equal(0.8f * 1.4f, fast.speedValue, 4);
        Assert.True(TouchManager.touchEnabled);
    }

    [Fact]
    public void FirstTouchStartsPlayAndThePlayerFollows()
    {
        Game.Start();
        Game.Pick("Lions");
        Vector3 enemy = Game.Enemies()[0].transform.position;
        Game.Do("wait 1");
        // Before the first touch nothing moves, even after a second.
        Assert.False(TouchManager.start);
        Assert.Equal(enemy, Game.Enemies()[0].transform.position);

        Game.Do("touch 20 96", "wait 0.5");
        Assert.True(TouchManager.start);
        // After half a second of touching x 20, the player's x lies between -2.8 and -2.6. The
        // first defender moves only down in y and keeps its x.
        Assert.InRange(Game.Player().x, -2.8f, -2.6f);
        Assert.Equal(enemy.x, Game.Enemies()[0].transform.position.x, 4);
        Assert.True(Game.Enemies()[0].transform.position.y < enemy.y);
    }

    [Fact]
    public void DefendersCatchThePlayerForOneLifeThenFreeze()
    {
        Game.Start();
        Game.Pick("Lions");
        Game.Do("touch 540 96", "wait 8");
        // Eight seconds bring exactly one punch sound, so a catch costs one life and no further
        // catches follow.
        Assert.Single(Regex.Matches(Game.Output, "sound: punch"));
        Assert.Equal(2, GameManager.health);
        Assert.True(TouchManager.lose);
        Assert.True(EnemyAIManager.stop);
        // Positions captured after the catch must be unchanged a second later, with every defender
        // kinematic.
        Vector3[] frozen = Game.Enemies().Select(e => e.transform.position).ToArray();
        Game.Do("wait 1");
        Assert.Equal(frozen, Game.Enemies().Select(e => e.transform.position));
        Assert.All(Game.Enemies(), e => Assert.True(e.GetComponent<Rigidbody>().isKinematic));
    }

    [Fact]
    public void GoalWinsTheAttemptAndReleasesThePlayer()
    {
        Game.Start();
        Game.Pick("Lions");
        Game.Goal();
        // The crowd sound is printed on the line directly before the ball hit.
        Assert.Contains("sound: crowd\nsound: football_hit", Game.Output);
        Assert.Equal(1, GameManager.hak);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Green(Clone)");
        Assert.False(TouchManager.touchEnabled);
        // With touch disabled after a goal, a new touch leaves the player where it was.
        Vector3 at = Game.Player();
        Game.Do("touch 540 96", "wait 0.5");
        Assert.Equal(at, Game.Player());
    }

    [Fact]
    public void AttemptPointsDropEachSecondAndCountOnceForAWin()
    {
        Game.Start();
        Game.Pick("Lions");
        Game.Goal();
        // The win adds 8 points. The total is still 8 after two more seconds, so the win's points
        // are counted only once.
        Assert.Equal(8f, GameManager.score);
        Game.Do("wait 2");
        Assert.Equal(8f, GameManager.score);

        Game.Do("click TryAgain", "wait 0.1");
        // After one win the health row shows a ball in its first slot and noBall in its second.
        Assert.Equal("ball", Game.Sprite("healthStatus", 0));
        Assert.Equal("noBall", Game.Sprite("healthStatus", 1));
        // A lost attempt adds nothing to score, zeroes tempScore and takes the health label from
        // x3 to x2.
        Game.Lose();
        Assert.Equal(8f, GameManager.score);
        Assert.Equal(0f, GameObject.Find("GameManager").GetComponent<GameManager>().tempScore);
        Assert.Contains("healthLabel \"x2\"", Game.State);
    }

    [Fact]
    public void PauseFreezesAndContinueCountsDown()
    {
        Game.Start();
        Game.Pick("Lions");
        // Pause right after the first touch freezes the defenders from the start of play.
        Game.Do("touch 540 96", "click Pause");
        Vector3 enemy = Game.Enemies()[0].transform.position;
        Game.Do("wait 1");
        Assert.Equal(enemy, Game.Enemies()[0].transform.position);
        Assert.Contains("title \"PAUSED\"", Game.State);

        // Within 1.5 seconds of Continue the count-down shows 3. It then moves through 2, 1 and
        // GO! one second apart, after which time runs at normal speed and the defenders move.
        Game.Do("click Continue", "wait 1.5");
        Assert.DoesNotContain("PAUSED", Game.State);
        foreach (string count in new[] { "3", "2", "1", "GO!" })
        {
            Assert.Contains("countDownLabel \"" + count + "\"", Game.State);
            Game.Do("wait 1");
        }
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(enemy, Game.Enemies()[0].transform.position);
    }

    [Fact]
    public void SoundStaysOffAfterARestart()
    {
        Game.Start();
        Game.Pick("Lions");
        // The short wait lets the button sprite update before it is read.
        Game.Do("click SoundClick", "wait 0.1");
        Assert.Equal("soundOff", Game.Sprite("soundButton", 0));
        Assert.Equal(0f, AudioListener.volume);

        // The relaunch keeps prefs, so the goal still scores (hak reaches 1) but prints no sound
        // line.
        Game.Start(keepPrefs: true);
        Game.Pick("Lions");
        Game.Goal();
        Assert.Equal(1, GameManager.hak);
        Assert.DoesNotContain("sound:", Game.Output);
    }

    [Fact]
    public void RestartAndMainMenuResetTheRun()
    {
        Game.Start();
        Game.Pick("Lions");
        Game.Goal();
        // Restart replays the intro. The 1 second already waited plus 4.2 makes the 5.2 that Pick
        // uses.
        Game.Do("click Restart", "wait 1");
        Assert.Equal((3, 0, 0f), (GameManager.health, GameManager.hak, GameManager.score));
        Assert.Contains("vsLabel \"VS LIONS LEVEL 1\"", Game.State);
        Game.Do("wait 4.2");
        Game.Goal();
        Game.Do("click MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal((3, 0, 0f), (GameManager.health, GameManager.hak, GameManager.score));
    }

    [Fact]
    public void NoLivesLeftSendsTheRunBackToTheFirstTeam()
    {
        Game.Start();
        Game.Pick("Lions");
        Game.Goal();
        // The goal leaves health at 3, and three losses bring it to 0. The button still reads TRY
        // AGAIN, and clicking it shows an ad and returns to the menu with the run reset to Lions.
        for (int i = 0; i < 3; i++)
        {
            Game.Do("click TryAgain");
            Game.Lose();
        }
        Assert.Contains("buttonLabel \"TRY AGAIN\"", Game.State);
        Game.Do("click TryAgain");
        Assert.Contains("ad: an interstitial would show", Game.Output);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal((3, 0f), (GameManager.health, GameManager.score));
        Assert.Equal("Lions", GameObject.Find("LevelManager").GetComponent<LevelManager>().selectedTeam.TeamName);
    }

    [Fact]
    public void FiveGoalsMoveToTheNextTeam()
    {
        Game.Start();
        Game.Pick("Lions");
        Game.FiveGoals();
        Assert.Contains("buttonLabel \"NEXT MATCH\"", Game.State);
        // After five wins the same TryAgain button moves on to Eagles, after an ad.
        Game.Do("click TryAgain", "wait 1");
        Assert.Contains("ad: an interstitial would show", Game.Output);
        Assert.Contains("vsLabel \"VS EAGLES LEVEL 2\"", Game.State);
    }

    [Fact]
    public void FiveGoalsOnTheLastTeamWinTheCup()
    {
        Game.Start();
        // Setting Teams needs a booted game. The keepPrefs restart then reads Eagles and Wolves as
        // unlocked.
        EncryptedPlayerPrefs.SetString("Teams", "Eagles,Wolves,");
        Game.Start(keepPrefs: true);
        Game.Pick("Wolves");
        Game.FiveGoals();
        // The extra second lets the cup animation appear before the state is read.
        Game.Do("wait 1");
        Assert.Contains("buttonLabel \"congratulation!\"", Game.State);
        Assert.NotNull(GameObject.Find("cup_animasyon(Clone)"));
        Game.Do("click TryAgain");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LevelManagerKeepsTheTeamAndQuitsOnEscape()
    {
        Game.Start();
        // A freshly booted run holds two prefs keys.
        Assert.Equal(2, EncryptedPlayerPrefs.keys.Length);
        LevelManager kept = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        Game.Do("click Play", "click OnTeamClick Lions");
        Assert.Equal("Level", Application.loadedLevelName);
        // The LevelManager created at boot survives loading Level and a return to the menu, and no
        // second copy is ever made.
        Assert.Same(kept, GameObject.Find("LevelManager").GetComponent<LevelManager>());
        Assert.Equal("Lions", kept.selectedTeam.TeamName);
        Game.Do("click MainMenu", "click Play", "click OnTeamClick Lions");
        Assert.Same(kept, Assert.Single(Object.FindObjectsOfType<LevelManager>()));
        Game.Do("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BackgroundFillsTheView()
    {
        Game.Start();
        Game.Do("click Play", "click OnTeamClick Lions");
        Vector3 scale = GameObject.Find("bckgr2").transform.localScale;
        // On 1080 by 1920: x = (10 × 1080 / 1920 + 0.01) / 4 + 0.006 = (5.625 + 0.01) / 4 + 0.006
        // = 1.41475. y = 10 / 8 − 0.03 = 1.22. Both are compared to four decimal places.
        Assert.Equal((10f * 1080 / 1920 + 0.01f) / 4f + 0.006f, scale.x, 4);
        Assert.Equal(10f / 8f - 0.03f, scale.y, 4);
    }

    /// <summary>
    /// An empty subclass that only exercises the SingletonComponent base.
    /// </summary>
    class Coach : SingletonComponent<Coach>
    {
    }

    [Fact]
    public void SingletonIsClearedOnlyByItsOwnDestroy()
    {
        Game.Start();
        Coach first = new GameObject("first").AddComponent<Coach>();
        Assert.Same(first, Coach.Instance);
        // Each new component takes over Instance. Destroying the older one keeps the newer; only
        // destroying the current holder sets Instance back to null.
        Coach second = new GameObject("second").AddComponent<Coach>();
        Assert.Same(second, Coach.Instance);
        Object.Destroy(first.gameObject);
        Assert.Same(second, Coach.Instance);
        Object.Destroy(second.gameObject);
        Assert.Null(Coach.Instance);
    }
}
