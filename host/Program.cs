// The host: does the Unity player's part (Unity is not here). It builds each scene's objects (Scenes.cs),
// runs the frame loop of the engine stand-in and passes the player's commands (one a line) to the game.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class HostApp
{
    public static bool Quit;

    public static void Main()
    {
        Boot(Environment.GetEnvironmentVariable("BOWLING_DATA"));
        string line;
        while (!Quit && (line = Console.ReadLine()) != null)
        {
            Execute(line, Console.Out);
        }
    }

    /// <summary>Starts the game as the player does: a fresh world, the scenes, then the first scene "Main".</summary>
    public static void Boot(string dataFolder)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Quit = false;
        StandIn.Reset(dataFolder);
        GameServer.GameServer.Start(int.TryParse(Environment.GetEnvironmentVariable("BOWLING_SERVER_PORT"), out var port) ? port : 8085,
            System.IO.Path.Combine(Application.persistentDataPath, "server"));
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneName.Main.ToString());
        StandIn.Frame();
    }

    public static void Execute(string line, TextWriter output)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            switch (words[0])
            {
                case "call": Call(words[1], words.Skip(2).ToArray(), output); break;
                case "frames": StandIn.Frames(int.Parse(words[1])); break;
                case "wait": StandIn.Frames((int)Math.Ceiling(float.Parse(words[1]) * 60)); break;
                case "texts": Texts(output); break;
                case "prefs":
                    foreach (var kv in PlayerPrefs.InternalAll()) output.WriteLine(kv.Key + " = " + kv.Value);
                    break;
                case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                case "mouse": Input.HostMouse(words[1], float.Parse(words[2]), float.Parse(words[3])); break;
                case "key": Input.HostKey(words[1]); break;
                case "tap": Find(words[1]).GetComponent<Button>().OnPointerClick(null); break;
                case "tilt":
                    foreach (var name in words.Skip(1)) Find(name).transform.rotation = Quaternion.Euler(90, 0, 0);
                    break;
                case "scene": if (words.Length > 1) UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]);
                    output.WriteLine(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); break;
                case "pause": StandIn.ApplicationPause(words[1] != "off"); break;
                case "device": output.WriteLine("url: " + StandIn.LastOpenedUrl);
                    foreach (var n in DeviceNotifications.Pending) output.WriteLine("notification " + n.id + " in " + n.delaySeconds + "s: " + n.title + " / " + n.message); break;
                case "quit": Quit = true; break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
        }
        if (StandIn.QuitRequested) Quit = true;
    }

    /// <summary>What a UI button's persistent listener does: calls a public method of the scene's active instance.</summary>
    static void Call(string target, string[] args, TextWriter output)
    {
        var dot = target.LastIndexOf('.');
        var type = typeof(SceneName).Assembly.GetTypes().FirstOrDefault(t => t.Name == target.Substring(0, dot) || t.FullName == target.Substring(0, dot))
            ?? throw new InvalidOperationException("no type " + target.Substring(0, dot));
        var instance = StandIn.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null)
            ?? throw new InvalidOperationException("no active " + type.Name);
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length)
            ?? throw new InvalidOperationException("no method " + target + " with " + args.Length + " arguments");
        var values = method.GetParameters().Select((p, i) => args[i] == "null" && !p.ParameterType.IsValueType ? null : p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = method.Invoke(instance, values);
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)(object)instance).StartCoroutine(routine);
        else if (result != null) output.WriteLine(result);
    }

    static void Texts(TextWriter output)
    {
        foreach (var go in StandIn.SceneObjects)
        {
            if (!go.activeInHierarchy) continue;
            foreach (var text in go.GetComponents<Text>())
            {
                if (text.enabled && !string.IsNullOrEmpty(text.text)) output.WriteLine(Path(go.transform) + ": " + text.text);
            }
        }
    }

    static void Type(string path, string text)
    {
        var field = Find(path).GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    static GameObject Find(string path)
    {
        var go = StandIn.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && (Path(g.transform) == path || Path(g.transform).EndsWith("/" + path)));
        return go ?? throw new InvalidOperationException("no object " + path);
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
