// The host: does the Unity player's part (Unity is not here). It builds each scene's objects (Scenes.cs),
// runs the frame loop of the engine stand-in and passes the player's commands (one a line) to the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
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
                case "tap":
                    var target = Find(words[1]);
                    if (Covered(target)) throw new InvalidOperationException(words[1] + " is covered");
                    foreach (var handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(null);
                    break;
                case "tilt":
                    foreach (var name in words.Skip(1)) Find(name).transform.rotation = Quaternion.Euler(90, 0, 0);
                    break;
                case "scene": if (words.Length > 1) UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]);
                    output.WriteLine(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); break;
                case "pause": StandIn.ApplicationPause(words[1] != "off"); break;
                case "device": Device(output); break;
                case "quit": Quit = true; break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
        }
        // the game quit: the host ends, showing what the device was left with
        if (StandIn.QuitRequested && !Quit)
        {
            Quit = true;
            Device(output);
        }
    }

    static void Device(TextWriter output)
    {
        output.WriteLine("url: " + StandIn.LastOpenedUrl);
        foreach (var n in DeviceNotifications.Pending) output.WriteLine("notification " + n.id + " in " + n.delaySeconds + "s: " + n.title + " / " + n.message);
    }

    /// <summary>What a control's persistent listener does: calls a public method of the scene's active instance, when an active control calls it.</summary>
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
        if (!Listeners().Any(listener => Calls(listener.Method, method))) throw new InvalidOperationException("no active control calls " + target);
        var values = method.GetParameters().Select((p, i) => args[i] == "null" && !p.ParameterType.IsValueType ? null : p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var result = method.Invoke(instance, values);
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)(object)instance).StartCoroutine(routine);
        else if (result != null) output.WriteLine(result);
    }

    /// <summary>The listeners of the scene's active controls: what a tap, a pick or a typed text runs.</summary>
    static IEnumerable<Delegate> Listeners() => StandIn.SceneObjects.Where(g => g.activeInHierarchy && !Covered(g)).SelectMany(g => g.GetComponents<Component>()).SelectMany(c => c switch
    {
        Button b => b.onClick.Listeners,
        InputField f => f.onValueChanged.Listeners.Concat<Delegate>(f.onEndEdit.Listeners),
        Dropdown d => d.onValueChanged.Listeners,
        EventTrigger t => t.triggers.SelectMany(e => e.callback.Listeners),
        _ => new Delegate[0]
    });

    /// <summary>A button under its cover (an active child "Cover", which the scene lays over a button that can't be pressed) takes no tap.</summary>
    static bool Covered(GameObject go) => go.transform.Find("Cover") is Transform cover && cover.gameObject.activeSelf;

    /// <summary>Whether a listener is the method or, a scene's lambda, calls it (a persistent call with its argument).</summary>
    static bool Calls(MethodInfo listener, MethodInfo method)
    {
        bool Same(MethodInfo m) => m != null && m.GetBaseDefinition().Module == method.GetBaseDefinition().Module && m.GetBaseDefinition().MetadataToken == method.GetBaseDefinition().MetadataToken;
        if (listener.Module != typeof(HostApp).Module) return Same(listener);
        var il = listener.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
        for (int i = 0; i + 4 < il.Length; i++)
        {
            if (il[i] != 0x28 && il[i] != 0x6F) continue; // call, callvirt
            try
            {
                if (Same(listener.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)) as MethodInfo)) return true;
            }
            catch (ArgumentException) { }
        }
        return false;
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
        var go = Find(path);
        var dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            var option = dropdown.options.FindIndex(o => o.text == text);
            dropdown.value = option >= 0 ? option : int.Parse(text);
            return;
        }
        var field = go.GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    /// <summary>The active object at a path; PATH#N is the N-th of those (rows cloned from one template share a name).</summary>
    static GameObject Find(string path)
    {
        var hash = path.LastIndexOf('#');
        var n = hash > 0 ? int.Parse(path.Substring(hash + 1)) : 1;
        if (hash > 0) path = path.Substring(0, hash);
        var go = StandIn.SceneObjects.Where(g => g.activeInHierarchy && (Path(g.transform) == path || Path(g.transform).EndsWith("/" + path))).Skip(n - 1).FirstOrDefault();
        return go ?? throw new InvalidOperationException("no object " + path + (n > 1 ? "#" + n : ""));
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
