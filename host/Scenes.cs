// The scenes' contents (the scene files are not here): each builder creates what the scene holds, sets the
// serialized fields the game's scripts read, and wires the buttons as their persistent listeners would.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each key is the name a scene or prefab is loaded by: the four SceneName scenes go through
    /// the logging wrapper below, ThrowTest and AdSample are registered directly and log nothing,
    /// and the two fade prefabs are built each time their resource path is requested.
    /// </summary>
    public static void Register()
    {
        Register(SceneName.Main, MainScene);
        Register(SceneName.Load, LoadScene);
        Register(SceneName.Home, HomeScene);
        Register(SceneName.Game, GameScene);
        StandIn.RegisterScene("ThrowTest", ThrowTestScene);
        StandIn.RegisterScene("AdSample", AdSampleScene);
        StandIn.RegisterPrefab("SceneChangeEffect/FadeInOut", () => Fade<SceneChangeEffect.FadeInOut>("FadeInOut"));
        StandIn.RegisterPrefab("SceneChangeEffect/FadeCanvasGroup", () => Fade<SceneChangeEffect.FadeCanvasGroup>("FadeCanvasGroup"));
    }

    /// <summary>
    /// Registers under the enum's name and writes "scene &lt;name&gt; loaded" to standard error
    /// only after the builder has returned.
    /// </summary>
    static void Register(SceneName scene, System.Action build)
    {
        StandIn.RegisterScene(scene.ToString(), () =>
        {
            build();
            System.Console.Error.WriteLine("scene " + scene + " loaded");
        });
    }

    /// <summary>
    /// Builds the fade prefab inactive, so the component's Awake waits until someone activates it,
    /// by which time speed is already 0.05.
    /// </summary>
    static GameObject Fade<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Canvas>();
        var fade = go.AddComponent<T>();
        Build.Set(fade, "speed", 0.05f);
        Build.Fill(fade);
        return go;
    }

    /// <summary>
    /// Creates a child named name under parent and gives it a Text; Button uses it for its caption.
    /// </summary>
    internal static Text Label(GameObject parent, string name, string text)
    {
        var t = Build.Add<Text>(Build.Obj(name, parent));
        t.text = text;
        return t;
    }

    /// <summary>
    /// The caption goes on a child named "Text", so callers reach it with
    /// GetComponentInChildren&lt;Text&gt;; the click is added as a runtime listener.
    /// </summary>
    internal static Button Button(GameObject parent, string name, string label, UnityEngine.Events.UnityAction click)
    {
        var b = Build.Add<Button>(Build.Obj(name, parent));
        Label(b.gameObject, "Text", label);
        b.onClick.AddListener(click);
        return b;
    }

    /// <summary>Title: MainManager (kept across scenes, with its "通信中" overlay) and the title animation whose end event moves on to "Load".</summary>
    static void MainScene()
    {
        var main = Build.Obj("MainManager");
        // Label returns the Text on the "Text" child, so transform.parent climbs back to
        // "Loading", the object that becomes loadingObject.
        Build.Add<MainManager>(main, m => Build.Set(m, "loadingObject", Label(Build.Obj("Loading", main), "Text", "通信中").transform.parent.gameObject));
        var title = Build.Obj("TitleCanvas");
        Build.Add<Canvas>(title);
        var logo = Build.Obj("Title", title);
        Build.Add<AnimetionEvent>(logo);
        var animator = Build.Add<Animator>(logo);
        // At time 1 of the "Title" clip the event "TitleScene" fires on this object, where
        // AnimetionEvent is attached.
        animator.AddEvent("Title", 1f, "TitleScene");
        animator.Play("Title");
        Label(logo, "TitleText", "Bowling Strike");
        Build.Activate();
    }

    /// <summary>Load: the gauge and percentage, tips (a tap shows the next), the update prompt and the reload dialog.</summary>
    static void LoadScene()
    {
        var canvas = Build.Obj("LoadCanvas");
        Build.Add<Canvas>(canvas);
        var load = Build.Obj("LoadManager", canvas);
        var market = Build.Obj("MarketInduction", canvas);
        var marketDialog = Build.Obj("Dialog", market, false);
        var marketInduction = market.AddComponent<MarketInduction>();
        Build.Set(marketInduction, "dialogObject", marketDialog);
        Build.Set(marketInduction, "titleSubText", Label(marketDialog, "Message", ""));
        Build.Set(marketInduction, "yesButtonText", Button(marketDialog, "YesButton", "更新する / Update", marketInduction.YesButton).GetComponentInChildren<Text>());
        Build.Set(marketInduction, "closeButton", Button(marketDialog, "CloseButton", "あとで / Later", marketInduction.NoButton).gameObject);
        Build.Add<GeneralController>(Build.Obj("GeneralController", canvas));
        var dialog = Build.Obj("ReloadDialog", canvas, false);
        Build.Add<DialogOpenClose>(dialog);
        Label(dialog, "Message", "通信に失敗しました。\nCommunication failed.");
        var manager = Build.Add<LoadManager>(load);
        // Find searches only the direct children of the LoadManager object; the percentage starts
        // at "0%".
        load.transform.Find("loadPercentText").GetComponent<Text>().text = "0%";
        // The reload dialog gets its buttons only after LoadManager exists, since their listeners
        // are that manager's ReLoad and GameEnd.
        Button(dialog, "RetryButton", "リトライ / Retry", manager.ReLoad);
        Button(dialog, "EndButton", "終了 / Quit", manager.GameEnd);
        var tips = Build.Add<TipsManager>(Build.Obj("Tips", canvas));
        // Adding a Button to the tips object makes a tap on it call NextTipsButton.
        Build.Add<Button>(tips.gameObject).onClick.AddListener(tips.NextTipsButton);
        Build.Activate();
    }
}
