// Stand-in for the game's Unity scenes and Resources folder, which are not among the scripts: not
// those files. Builds the scenes "MainMenu" (0) and "Level" (1), and the prefabs and clips, in code,
// with just the objects, names, tags and inspector values that the scripts look up. Art and sound
// are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    public static readonly string[] names = { "MainMenu", "Level" };
    static readonly string[] effects = { "CartoonFight", "Green", "PlayerGlow", "cup_animasyon" };
    static readonly string[] clips = { "punch", "crowd", "football_hit" };

    /// <summary>LevelManager's teams, in order: counts and speed rise.</summary>
    static List<Team> Teams()
    {
        return new List<Team>
        {
            new Team { TeamName = "Lions", LogoSpriteName = "lions", StartPlayerCount = 3, FastPlayerCount = 1, EnemySpeed = 1f },
            new Team { TeamName = "Eagles", LogoSpriteName = "eagles", StartPlayerCount = 4, FastPlayerCount = 2, EnemySpeed = 1.5f },
            new Team { TeamName = "Wolves", LogoSpriteName = "wolves", StartPlayerCount = 5, FastPlayerCount = 3, EnemySpeed = 2f },
        };
    }

    internal static void Build(int index)
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        if (index == 0)
            MainMenu();
        else
            Level();
    }

    static void MainMenu()
    {
        var levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.Levels = Teams();
        levelManager.selectedTeam = levelManager.Levels[0];
        var menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        menu.mainMenuPanel = Panel("mainMenuPanel", true);
        Label(menu.mainMenuPanel, "title", "PLAY");
        menu.levelMenuPanel = Panel("levelMenuPanel", false);
        Label(menu.levelMenuPanel, "title", "CHOOSE A TEAM");
        foreach (Team team in levelManager.Levels)
        {
            // The button is named as the team; its first child's sprite tells whether it is locked.
            GameObject button = Child(menu.levelMenuPanel, team.TeamName);
            Child(button, "logo").AddComponent<UISprite>().spriteName = team == levelManager.Levels[0] ? team.LogoSpriteName : "locked_logo";
        }
        Background("bckgr");
    }

    static void Level()
    {
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.spawnAreas = new List<SpawnPoint>
        {
            Layout("wide", -1.2f, 1f, 0f, 1.6f, 1.2f, 1f, -0.6f, 2.6f, 0.6f, 3.2f),
            Layout("narrow", 0f, 1f, -1.2f, 1.8f, 1.2f, 2.2f, -0.6f, 3f, 0.6f, 2.4f),
        };
        game.healthStatus = new GameObject("healthStatus");
        for (int i = 0; i < 5; i++)
            Child(game.healthStatus, "goal" + i).AddComponent<UISprite>().spriteName = "noBall";
        game.startUIPanel = Panel("startUIPanel", false);
        game.vsLabel = Label(game.startUIPanel, "vsLabel", "");
        game.gameUIPanel = Panel("gameUIPanel", false);
        game.healthLabel = Label(game.gameUIPanel, "healthLabel", "");

        var menu = new GameObject("GameMenuManager").AddComponent<GameMenuManager>();
        menu.buttonLabel = Label(game.gameUIPanel, "buttonLabel", "NEXT SHOT");
        menu.menuPanel = Panel("menuPanel", false);
        Label(menu.menuPanel, "title", "PAUSED");
        menu.countDownLabel = Label(null, "countDownLabel", "");
        menu.soundButton = new GameObject("soundButton");
        Child(menu.soundButton, "icon").AddComponent<UISprite>();

        var player = new GameObject("Player") { tag = "Player" };
        Box(player, 0.6f, 0.6f);
        player.AddComponent<TouchManager>().player = player.transform;
        GameObject range = Child(player, "Range");
        range.tag = "Range";
        Box(range, 2f, 2f);
        player.transform.position = new Vector3(0, -4f, 0);

        var goal = new GameObject("Goal");
        goal.transform.position = new Vector3(0, 4.6f, 0);
        Box(goal, 3f, 1f);
        goal.AddComponent<Finish>();

        new GameObject("intro") { tag = "Destroy" };
        Background("bckgr2");
    }

    /// <summary>What Resources.Load finds: the defender prefab of each team, the effects, "Sound" and the clips.</summary>
    internal static Object Asset(string path)
    {
        if (clips.Contains(path))
            return new AudioClip { name = path };
        if (!effects.Contains(path) && path != "Sound" && !Teams().Exists(t => t.TeamName + "Enemy" == path))
            return null;
        var prefab = new GameObject(path);
        if (path == "Sound")
            prefab.AddComponent<AudioSource>();
        else if (!effects.Contains(path))
        {
            prefab.tag = "Enemy";
            var enemy = prefab.AddComponent<EnemyAIManager>();
            enemy.speed = 1f;
            enemy.speedValue = 0.8f;
            prefab.AddComponent<Rigidbody>().isKinematic = true;
            prefab.AddComponent<Animator>();
            Box(prefab, 0.6f, 0.6f);
        }
        return prefab;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        return go;
    }

    static GameObject Panel(string name, bool active)
    {
        var panel = new GameObject(name);
        panel.SetActive(active);
        return panel;
    }

    static UILabel Label(GameObject parent, string name, string text)
    {
        UILabel label = Child(parent, name).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static void Box(GameObject go, float width, float height)
    {
        go.AddComponent<Collider>().size = new Vector3(width, height, 1f);
    }

    static SpawnPoint Layout(string name, params float[] xy)
    {
        return new SpawnPoint { TemplateName = name, SpawnPointss = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToList() };
    }

    static void Background(string name)
    {
        var background = new GameObject(name);
        background.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds { size = new Vector3(4f, 8f, 0f) } };
        background.AddComponent<ResizeSprite>();
    }
}
