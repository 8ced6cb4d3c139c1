// Stand-in for Unity's player: loads Assembly-CSharp, runs the scenes of the build order and the frame loop,
// and takes typed lines on standard input in place of the screen, the mouse and the keyboard.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Player
{
    const string Usage = "commands: click PATH | type PATH TEXT | key KEY [MODIFIERS] | frames N | tree [PATH] | quit";

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Player.exe DATA_FOLDER [SCENES...]");
            return 2;
        }
        Application.dataPath = Path.GetFullPath(args[0]).TrimEnd('/', '\\');
        if (args.Length > 1) SceneManager.BuildOrder = args.Skip(1).ToArray();
        Assembly.Load("Assembly-CSharp");
        Engine.Reset();
        SceneManager.Load(SceneManager.BuildOrder[0]);
        Engine.Frames(10);
        Console.WriteLine(Usage);
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    static void Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 3);
        switch (parts[0])
        {
            case "click": UserInput.Click(Find(line.Substring(6))); Engine.Frames(1); break;
            case "type": UserInput.Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""); Engine.Frames(1); break;
            case "key":
                var keys = line.Split(' ').Skip(1).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                UserInput.Key(keys[0], keys.Skip(1).ToArray());
                break;
            case "frames": Engine.Frames(int.Parse(parts[1])); break;
            case "tree": Console.Write(UserInput.Tree(parts.Length > 1 ? Find(line.Substring(5)).transform : null)); break;
            case "quit": Engine.Quit = true; break;
            default: Console.WriteLine(Usage); break;
        }
    }

    static GameObject Find(string path)
    {
        GameObject go = UserInput.Resolve(path);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }
}
