using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine for one test: its own persistentDataPath, and the data folder (src/Assets) or a copy of it.
public sealed class World : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Data;
    public readonly string Temp;

    public World(bool copyData = false)
    {
        Temp = Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Temp);
        Data = Path.Combine(Root, "src", "Assets");
        if (copyData)
        {
            string copy = Path.Combine(Temp, "Assets");
            Copy(Data, copy);
            Data = copy;
        }
        Application.dataPath = Data;
        Application.persistentDataPath = Path.Combine(Temp, "persistent");
        Directory.CreateDirectory(Application.persistentDataPath);
        Engine.Reset();
        Debug.Lines.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Temp, true); } catch (IOException) { }
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
