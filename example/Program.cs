// The start: builds the game's scene outside Unity, loads it and runs the commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GooglePlayGames;
using SoldeFen.Network;

public static class Program
{
    static string[] last = new string[0];

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        string server = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--server")
                server = args[++i].TrimEnd('/');
        }
        if (server != null)
        {
            BaseController.Address = server + "/";
            SimChat.ServerUrl = server;
            PlayGamesPlatform.ServerUrl = server;
        }

        Scene.Build(server);
        Engine.Load();
        for (int i = 0; i < 3; i++)
            Engine.Frame();
        PrintScreen(true);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            if (line == "quit")
                break;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("exception: " + e);
            }
            if (line == "screen")
                PrintScreen(true);
            else
                PrintScreen(false);
        }
    }

    static void Run(string line)
    {
        string[] a = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        GameObject go = a.Length > 1 ? Find(a[1]) : null;
        if (a.Length > 1 && go == null && a[0] != "wait")
        {
            Console.WriteLine("no object: " + a[1]);
            return;
        }
        switch (a[0])
        {
            case "wait":
                Engine.Run(Num(a[1]));
                break;
            case "screen":
                break;
            case "click":
                Button b = go.GetComponent<Button>();
                Toggle t = go.GetComponent<Toggle>();
                if (b != null && b.interactable && b.isActiveAndEnabled)
                    b.onClick.Invoke();
                else if (t != null && t.interactable && t.isActiveAndEnabled)
                    t.isOn = !t.isOn;
                else
                    Console.WriteLine("not clickable: " + a[1]);
                break;
            case "type":
                InputField f = go.GetComponent<InputField>();
                f.text = a.Length > 2 ? a[2] : string.Empty;
                f.onEndEdit.Invoke(f.text);
                break;
            case "tap":
                Vector2 pos = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
                if (go != null)
                {
                    Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
                    pos = new Vector2(p.x, p.y);
                }
                Input.SetTouch(pos);
                Engine.Frame();
                break;
            case "drag":
                string[] d = a[2].Split(' ');
                // A touch drags only what it hits: an object with a drag trigger, active in the hierarchy.
                if (go.activeInHierarchy && Scene.Drags.ContainsKey(go))
                    Drag(go, Num(d[0]), Num(d[1]));
                else
                    Console.WriteLine("not draggable: " + a[1]);
                break;
            case "scroll":
                ScrollRect r = go.GetComponent<ScrollRect>();
                if (r.isActiveAndEnabled)
                    r.horizontalNormalizedPosition = Num(a[2]);
                else
                    Console.WriteLine("not scrollable: " + a[1]);
                break;
            default:
                Console.WriteLine("unknown command: " + a[0]);
                break;
        }
    }

    // The scene's drag trigger: drag events in steps of at most 5 units, a frame apart, then the end event.
    static void Drag(GameObject go, float dx, float dy)
    {
        var handlers = Scene.Drags[go];
        int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 5f));
        for (int i = 0; i < steps; i++)
        {
            handlers[0](new PointerEventData(EventSystem.current) { delta = new Vector2(dx / steps, dy / steps) });
            Engine.Frame();
        }
        handlers[1](new PointerEventData(EventSystem.current));
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // An object by its full path from the root, inactive ones too.
    static GameObject Find(string path)
    {
        int slash = path.IndexOf('/');
        string root = slash < 0 ? path : path.Substring(0, slash);
        foreach (GameObject r in Scene.Roots)
        {
            if (r.name != root)
                continue;
            Transform t = slash < 0 ? r.transform : r.transform.Find(path.Substring(slash + 1));
            if (t != null)
                return t.gameObject;
        }
        return null;
    }

    // The whole screen dump, or the lines that changed ("+ " new or changed, "- " gone), then "> done".
    static void PrintScreen(bool all)
    {
        string[] now = Engine.Dump().Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        if (all)
        {
            foreach (string l in now)
                Console.WriteLine(l);
        }
        else
        {
            var before = new HashSet<string>(last);
            var after = new HashSet<string>(now);
            var paths = new HashSet<string>();
            foreach (string l in now)
                paths.Add(PathOf(l));
            foreach (string l in last)
                if (!after.Contains(l) && !paths.Contains(PathOf(l)))
                    Console.WriteLine("- " + l);
            foreach (string l in now)
                if (!before.Contains(l))
                    Console.WriteLine("+ " + l);
        }
        last = now;
        Console.WriteLine("> done");
    }

    static string PathOf(string line)
    {
        int i = line.IndexOf(" : ");
        return i < 0 ? line : line.Substring(0, i);
    }
}
