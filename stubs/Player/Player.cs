// Stand-in for Unity's player: loads Assembly-CSharp, runs the scenes of the build order and the frame loop,
// and takes typed lines on standard input in place of the screen, the mouse and the keyboard.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Player
{
    const string Usage = "commands: click PATH | type PATH TEXT | key KEY [MODIFIERS] | hover PATH | exit PATH | drag FROM TO | mouse X Y"
        + " | down KEY | up KEY | wheel V | frames N | tree [PATH] | quit";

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

    // Each command but frames, tree and quit runs a frame after it. A PATH may hold spaces: it is the longest run of
    // words that names an object (in drag, FROM is the longest run that leaves a path for TO).
    static void Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        string text;
        switch (parts[0])
        {
            case "click":   // a press of the left button, as in Unity: down in the click's frame, up in the next
                GameObject target = Find(rest);
                Input.Press(KeyCode.Mouse0);
                UserInput.Click(target);
                Engine.Frames(1);
                Input.Release(KeyCode.Mouse0);
                break;
            case "type": UserInput.Type(Take(rest, out text), text); break;
            case "key":
                var keys = rest.Split(' ').Select(Key).ToArray();
                UserInput.Key(keys[0], keys.Skip(1).ToArray());
                break;
            case "hover": UserInput.Hover(Find(rest)); break;
            case "exit": UserInput.Exit(Find(rest)); break;
            case "drag":
                GameObject from = Take(rest, out text, to => Resolve(to) != null);
                UserInput.Drag(from, Find(text));
                break;
            case "mouse":
                string[] xy = rest.Split(' ');
                UserInput.Move(new Vector3(Number(xy[0]), Number(xy[1]), 0));
                break;
            case "down": UserInput.Down(Key(rest)); break;
            case "up": UserInput.Up(Key(rest)); break;
            case "wheel": Input.SetAxis("Mouse ScrollWheel", Number(rest)); break;
            case "frames": Engine.Frames(int.Parse(rest)); return;
            case "tree": Console.Write(UserInput.Tree(rest.Length > 0 ? Find(rest).transform : null)); return;
            case "quit": Engine.Quit = true; return;
            default: Console.WriteLine(Usage); return;
        }
        Engine.Frames(1);
    }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
    static float Number(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

    // The object named by the longest run of words from the start (for which the rest, if asked, is good), and the rest.
    static GameObject Take(string words, out string rest, Func<string, bool> restGood = null)
    {
        string[] w = words.Split(' ');
        for (int n = w.Length; n > 0; n--)
        {
            rest = string.Join(" ", w.Skip(n));
            GameObject go = Resolve(string.Join(" ", w.Take(n)));
            if (go != null && (restGood == null || restGood(rest))) return go;
        }
        throw new Exception("no object " + words);
    }

    static GameObject Find(string path)
    {
        GameObject go = Resolve(path);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }

    // As UserInput.Resolve; a name that repeats among the shown children of one parent takes [N] (from 1, as tree
    // lists them), and such a path starts at a root.
    static GameObject Resolve(string path)
    {
        if (!Regex.IsMatch(path, @"\[\d+\](/|$)")) return UserInput.Resolve(path);
        Transform t = null;
        foreach (string step in path.Trim().TrimStart('/').Split('/'))
        {
            Match m = Regex.Match(step, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : step;
            var named = (t == null ? Engine.Roots.Select(r => r.transform) : t.Cast<Transform>()).Where(c => c.name == name && c.gameObject.activeSelf);
            t = named.Skip(m.Success ? int.Parse(m.Groups[2].Value) - 1 : 0).FirstOrDefault();
            if (t == null) return null;
        }
        return t.gameObject;
    }
}
