// Stand-in for the Unity player: the start. Creates the start object carrying Index, runs the frame loop and takes typed commands on stdin.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    private static Type sStart;
    private static bool sPace;

    /// <summary>
    /// Settings: stubs/Player/player.ini, then key=value arguments. Commands, one a line:
    /// frames N | click PATH | type PATH TEXT | submit PATH | tap X Y | screen | quit. Each command is followed by one frame.
    /// </summary>
    public static int Main(string[] args)
    {
        string root = FindRoot();
        Dictionary<string, string> settings = ReadSettings(Path.Combine(root, "stubs/Player/player.ini"), args);

        Engine.DataFolder = FullPath(root, Get(settings, "data", "Game/Data"));
        Engine.ResourcesFolder = FullPath(root, Get(settings, "resources", "Game/Resources"));
        string prefs = Get(settings, "prefs", string.Empty);
        Engine.PrefsFile = prefs.Length > 0 ? FullPath(root, prefs) : Path.Combine(Path.GetTempPath(), "slg-player-prefs.txt");
        sPace = Get(settings, "pace", "1") != "0";

        string start = Get(settings, "start", "Index");
        sStart = Assembly.Load("Game").GetType(start);
        if (sStart == null)
        {
            Console.WriteLine("No behaviour " + start + " in the Game assembly.");
            return 1;
        }
        Console.WriteLine("Player: data " + Engine.DataFolder + ", prefs " + Engine.PrefsFile);

        // A scene load (SceneManager.LoadScene) empties the scene; the scene holds the start object again.
        Engine.SceneLoader = delegate(string scene) { CreateStart(); };
        CreateStart();
        RunFrames(1);

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!Command(line)) break;
        }
        PlayerPrefs.Save();
        return 0;
    }

    // The scene: its one object carries the start behaviour and is the UI's root (UIRoot), which the
    // game's screens and popups are put under, seen by the UI's camera (UICamera.currentCamera).
    private static void CreateStart()
    {
        GameObject go = new GameObject(sStart.Name);
        go.AddComponent<UIRoot>();
        go.AddComponent<Camera>();
        go.AddComponent<UICamera>();
        go.AddComponent(sStart);
    }

    // Runs one command; false for quit.
    private static bool Command(string line)
    {
        string[] parts = line.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "quit":
                return false;
            case "frames":
                int n;
                if (parts.Length < 2 || !int.TryParse(parts[1], out n)) Console.WriteLine("usage: frames N");
                else RunFrames(n);
                return true;
            case "screen":
                Console.Write(PlayerScreen.Print());
                break;
            case "click":
                if (parts.Length < 2) Console.WriteLine("usage: click PATH");
                else Click(parts[1]);
                break;
            case "type":
                if (parts.Length < 2) Console.WriteLine("usage: type PATH TEXT");
                else TypeText(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
                break;
            case "tap":
                // a touch on the screen at (X, Y) pixels from its bottom left, not on an object
                float x, y;
                if (parts.Length < 3 || !float.TryParse(parts[1], out x) || !float.TryParse(parts[2], out y)) Console.WriteLine("usage: tap X Y");
                else Engine.Tap(x, y);
                break;
            case "submit":
                UIInput input = parts.Length < 2 ? null : FindInput(parts[1]);
                if (input != null) input.Submit();
                break;
            default:
                Console.WriteLine("commands: frames N, click PATH, type PATH TEXT, submit PATH, tap X Y, screen, quit");
                return true;
        }
        RunFrames(1);
        return true;
    }

    // A touch on the object: OnClick is sent to its behaviours, as NGUI's camera does.
    private static void Click(string path)
    {
        GameObject go = Engine.Find(path);
        if (go == null)
        {
            Console.WriteLine("No object at " + path);
            return;
        }
        if (!go.activeInHierarchy)
        {
            Console.WriteLine(path + " is not active");
            return;
        }
        UICamera.Notify(go, "OnClick", null);
    }

    private static void TypeText(string path, string text)
    {
        UIInput input = FindInput(path);
        if (input != null) input.value = text;
    }

    // The input at path (the Enter key goes to it with submit), or null, told
    private static UIInput FindInput(string path)
    {
        GameObject go = Engine.Find(path);
        UIInput[] inputs = go != null ? go.GetComponents<UIInput>() : new UIInput[0];
        if (inputs.Length == 0)
        {
            Console.WriteLine("No input at " + path);
            return null;
        }
        return inputs[0];
    }

    private static void RunFrames(int count)
    {
        Stopwatch watch = Stopwatch.StartNew();
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
            if (!sPace) continue;
            int wait = (int)((i + 1) * Engine.FrameTime * 1000f - watch.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
    }

    // The repository root: the folder holding SLG.sln, above the current folder or the program.
    private static string FindRoot()
    {
        foreach (string from in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "SLG.sln"))) return dir.FullName;
            }
        }
        return Directory.GetCurrentDirectory();
    }

    private static Dictionary<string, string> ReadSettings(string file, string[] args)
    {
        Dictionary<string, string> settings = new Dictionary<string, string>();
        List<string> lines = new List<string>();
        if (File.Exists(file)) lines.AddRange(File.ReadAllLines(file));
        foreach (string arg in args) lines.Add(arg.TrimStart('-'));
        foreach (string entry in lines)
        {
            string line = entry.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("#") || eq <= 0) continue;
            settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        return settings;
    }

    private static string Get(Dictionary<string, string> settings, string key, string fallback)
    {
        string value;
        return settings.TryGetValue(key, out value) ? value : fallback;
    }

    private static string FullPath(string root, string path)
    {
        return Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(root, path));
    }
}
