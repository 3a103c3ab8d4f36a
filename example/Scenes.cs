// The host's part: what Unity's scenes hold, built from the project's prefabs and scripts, and the Android app that
// answers the game's calls. Public, so that tests join the classes as the program does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>The views that a demo scene shows, by scene name.</summary>
    public static readonly Dictionary<string, string> ViewScenes = new Dictionary<string, string>
    {
        { "ZenvivoShuoMingYeControl", "UI/Help" }, { "TestScrollShuoMing", "UI/Help" }
    };

    public static void Register()
    {
        Host.RegisterScene("init", BuildInit);
        Host.RegisterScene("game", BuildGame);
    }

    /// <summary>The first scene: the YQMessageReceiver object with its settings, the loading bar and the activation tips.</summary>
    public static void BuildInit()
    {
        var receiver = (GameObject)Object.Instantiate(Resources.Load("UI/YQMessageReceiver"));
        receiver.name = "YQMessageReceiver";
    }

    /// <summary>The scene that LoadingPanel loads: the engine and the game's initiator.</summary>
    public static void BuildGame()
    {
        new GameObject("YJEngine").AddComponent<YJEngine>();
        new GameObject("GameInitiator").AddComponent<GameInitiator>();
    }

    /// <summary>A demo scene: the named script's view, or an object with the script, a Plane with a Renderer where
    /// the script has a plane field, and its public fields from field=value (an Object field names an object of the
    /// scene, made when the scene has none).</summary>
    public static void BuildDemo(string script, IEnumerable<string> fields)
    {
        string view;
        if (ViewScenes.TryGetValue(script, out view))
        {
            Object.Instantiate(Resources.Load(view)).name = script;
            return;
        }
        Type type = typeof(YJEngine).Assembly.GetType(script);
        if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) throw new ArgumentException("no scene " + script);
        var go = new GameObject(script);
        go.SetActive(false);
        var component = go.AddComponent(type);
        FieldInfo plane = type.GetField("plane");
        if (plane != null)
        {
            var planeObject = new GameObject("Plane");
            planeObject.AddComponent<Renderer>();
            plane.SetValue(component, planeObject);
        }
        foreach (string pair in fields)
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            FieldInfo f = type.GetField(kv[0]);
            if (f == null || kv.Length < 2) throw new ArgumentException("no field " + pair);
            object value;
            if (typeof(Object).IsAssignableFrom(f.FieldType))
            {
                GameObject target = GameObject.Find(kv[1]) ?? new GameObject(kv[1]);
                value = f.FieldType == typeof(GameObject) ? (object)target : target.GetComponent(f.FieldType);
            }
            else value = Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture);
            f.SetValue(component, value);
        }
        go.SetActive(true);
    }
}

/// <summary>The Android app that hosts the player: answers checkActiveStatus with NotActived (nothing was ever
/// activated) and prints what the phone shows for the other calls.</summary>
public class Phone
{
    public const string DeviceId = "stand-in-device-0001";

    public bool ActivationViewOpen;
    public readonly List<string> Calls = new List<string>();

    public void Attach() { Host.AndroidHandler = Handle; }

    void Handle(string method, object[] args)
    {
        Calls.Add(method);
        switch (method)
        {
            case "checkActiveStatus":
                Host.Later(() => Receiver().SendMessage("NotActived", ""));
                break;
            case "openActiveView":
                ActivationViewOpen = true;
                Host.Output("Phone: the activation view is open; type a code with: code <text>");
                break;
            case "openHelpView":
                Host.Output("Phone: the help view is open");
                break;
            case "saveUdid":
                Host.Output("Phone: saved " + string.Join(" ", Flatten(args)));
                break;
        }
    }

    /// <summary>A code typed into the activation view, sent back as SetActiveCode; only while the view is open.</summary>
    public bool TypeCode(string code)
    {
        if (!ActivationViewOpen) return false;
        string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "code", code }, { "udid", DeviceId } });
        Receiver().SendMessage("SetActiveCode", json);
        return true;
    }

    static GameObject Receiver() { return GameObject.Find("YQMessageReceiver"); }

    static IEnumerable<object> Flatten(object[] args)
    {
        foreach (object a in args)
        {
            if (a is object[] inner) { foreach (object x in inner) yield return x; }
            else yield return a;
        }
    }
}
