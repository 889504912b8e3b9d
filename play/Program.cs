// The start program: the host's part of the engine. Loads "MainMenu", then reads typed commands, one
// a line, and runs frames at 60 a second until the end of input or Application.Quit. After each
// command it prints the scene, the active labels, lives, goals, score and the player's position.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Engine.Boot();
        Console.WriteLine(State());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
            Console.WriteLine(State());
        }
    }

    /// <summary>click METHOD [ARG], touch X Y, release, key NAME or wait SECONDS; each runs at least one frame.</summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "click":
                Click(words[1], words.Skip(2).ToArray());
                break;
            case "touch":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Input.held = true;
                break;
            case "release":
                Input.held = false;
                break;
            case "key":
                Input.key = Enum.Parse<KeyCode>(words[1]);
                break;
            case "wait":
                for (int i = 0; i < float.Parse(words[1]) * 60 && !Engine.quit; i++)
                    Engine.Frame();
                return;
            default:
                Console.WriteLine("commands: click METHOD [ARG], touch X Y, release, key NAME, wait SECONDS");
                return;
        }
        Engine.Frame();
        Input.key = null;
    }

    /// <summary>A button: the public METHOD of the first active component that has it.</summary>
    static void Click(string method, object[] args)
    {
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (m == null)
                continue;
            try
            {
                m.Invoke(b, args);
            }
            catch (Exception e)
            {
                Console.WriteLine("error in " + method + ": " + (e.InnerException ?? e).Message);
            }
            return;
        }
        Console.WriteLine("no button calls " + method);
    }

    public static string State()
    {
        var labels = Object.FindObjectsOfType<UILabel>().Where(l => l.text != "").Select(l => l.name + " \"" + l.text + "\"");
        GameObject player = GameObject.Find("Player");
        return "[" + Application.loadedLevelName + "] " + string.Join(", ", labels) + " | lives " + GameManager.health +
               ", goals " + GameManager.hak + ", score " + GameManager.score + (player == null ? "" : " | player " + player.transform.position);
    }
}
