/*
 * Reads a scene name from the arguments, applies the app and screen settings, loads the scene
 * through PlayerLoop, then hands each line of standard input to Run. Run turns a command into
 * values on the static Input, GUILayout and button tables, runs frames while they are set, then
 * clears the one-frame flags. Each command therefore starts from the state the one before it left.
 */
using System;
using UnityEngine;

/// <summary>
/// The start: sets the player settings, loads the golf (the default) or terrain scene and plays it
/// from commands typed one a line, until the input ends or the game quits.
/// </summary>
public static class Game
{
    const string Usage = "usage: click NAME | down X Y | drag X Y | up X Y | key S|P FRAMES | axis NAME VALUE | gui LABEL | wait SECONDS | show";

    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "golf";
        if (scene != "golf" && scene != "terrain")
        {
            Console.WriteLine("usage: dotnet run --project src -- [golf|terrain]");
            return;
        }
        Open(scene);
        string line;
        // Stops at the end of input, or once a frame has cleared PlayerLoop.running.
        while (PlayerLoop.running && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Settings()
    {
        Application.identifier = Scenes.AppId;
        Screen.width = 1920;
        Screen.height = 1080;
    }

    public static void Open(string scene)
    {
        Settings();
        PlayerLoop.Load(scene == "terrain" ? Scenes.Terrain : Scenes.Golf);
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : string.Empty;
        float first = 0, second = 0;
        // first is read here only for two-word lines, and second only for three-word lines; the
        // mouse commands parse words[1] in their own test, and "key S 3" gives two with second 3.
        bool one = words.Length == 2 && float.TryParse(words[1], out first);
        bool two = words.Length == 3 && float.TryParse(words[2], out second);
        if (command == "click" && words.Length == 2)
        {
            Click(words[1]);
        }
        else if ((command == "down" || command == "drag" || command == "up") && two && float.TryParse(words[1], out first))
        {
            // down and drag keep the button held and up releases it; the press and release flags
            // last one frame, so "down 5 5" then "drag 9 5" gives a press, then a held move.
            Input.mousePosition = new Vector3(first, second);
            Input.mouseDown = command == "down";
            Input.mouseUp = command == "up";
            Input.mouseHeld = command != "up";
            Frames(1);
            Input.mouseDown = Input.mouseUp = false;
        }
        else if (command == "key" && two && Enum.TryParse(words[1], out KeyCode key) && Enum.IsDefined(key))
        {
            // Enum.TryParse also accepts digits such as "7", so the IsDefined test in the
            // condition rejects numbers that name no key; the key stays down for the whole number
            // of frames, so "key S 2.9" gives 2.
            Input.keys.Add(key);
            Frames((int)second);
            Input.keys.Remove(key);
        }
        else if (command == "axis" && two)
        {
            Input.axes[words[1]] = second;
        }
        else if (command == "gui" && words.Length > 1)
        {
            // Takes the rest of the line so a label may hold spaces: "gui Play Again" gives "Play
            // Again".
            string label = line.Substring(line.IndexOf(command) + command.Length).Trim();
            GUILayout.clicked = label;
            Frames(1);
            // A clicked value still set after the frame is reported as no such button.
            Console.WriteLine(GUILayout.clicked == null ? "gui " + label + ": clicked" : "gui " + label + ": no such button");
            GUILayout.clicked = null;
        }
        else if (command == "wait" && one)
        {
            // Seconds become whole frames: with a deltaTime of 0.02, "wait 1" runs 50 frames, and
            // "wait 0.01" rounds 0.5 to even and runs none.
            Frames((int)MathF.Round(first / Time.deltaTime));
        }
        else if (command == "show" && words.Length == 1)
        {
            Console.Write(PlayerLoop.Show());
        }
        else if (words.Length > 0)
        {
            Console.WriteLine(Usage);
        }
    }

    static void Click(string name)
    {
        // target is called at click time, so an object made after load can take the click, as long
        // as it is active through its whole hierarchy.
        if (!Scenes.buttons.TryGetValue(name, out (Func<GameObject> target, Action onClick) button))
        {
            Console.WriteLine("click " + name + ": no such button");
        }
        else if (!button.target().activeInHierarchy)
        {
            Console.WriteLine("click " + name + ": the button is not active, nothing happens");
        }
        else
        {
            button.onClick();
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && PlayerLoop.running; i++)
        {
            PlayerLoop.Frame();
        }
    }
}
