// The start: plays the host's part and no more. Builds the first scene (or a demo scene named on the command line),
// runs the licence server stand-in, then runs frames in real time and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        var phone = new Phone();
        phone.Attach();
        Scenes.Register();
        string scene = args.Length > 0 ? args[0] : "init";
        if (scene == "init") Host.LoadScene("init");
        else Scenes.BuildDemo(scene, args.Skip(1));
        Host.RunFrames(1); // a scene that a demo loads (GotoScene sceneName=init) is built by the first frame's end
        LicenceServer server = null;
        if (YQMessageReceiver.Instance != null) server = LicenceServer.Start(new Uri(YQMessageReceiver.Instance.hostUrl).Port);

        var lines = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            string line;
            if (!lines.TryTake(out line)) { Host.RunFrames(1); continue; }
            if (!Run(line.Trim(), phone)) break;
        }
        if (server != null) server.Stop();
        Environment.Exit(0);
    }

    /// <summary>One command; false on quit.</summary>
    static bool Run(string line, Phone phone)
    {
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1] : "";
        bool ok = true;
        switch (words[0])
        {
            case "quit": return false;
            case "wait": Host.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return true;
            case "screen": Console.Write(Host.ScreenText()); return true;
            case "click": ok = Host.Tap(rest); break;
            case "gui": ok = Host.PressGui(rest); break;
            case "code": ok = phone.TypeCode(rest); break;
            case "cards":
                try { Host.CameraPicture = CardMarks.Paint(rest); }
                catch (FormatException e) { Console.WriteLine(e.Message); ok = false; }
                break;
            case "drag":
                string[] d = rest.Split(' ');
                ok = d.Length == 2 && Host.Drag(d[0], float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine("commands: click <path> | cards A:red B:blue | wait <seconds> | screen | code <text> | gui <text> | drag <path> <0..1> | quit");
                return true;
        }
        if (!ok) Console.WriteLine("nothing to do: " + line);
        Host.RunSeconds(0.1f);
        return true;
    }
}
