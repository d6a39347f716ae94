/*
 * Runs a scene change as a coroutine that calls ISceneLoadEvent steps around the load. Each public
 * entry point wraps a scene load in a delegate and hands it to Run. On first use, Run creates one
 * persistent runner object and starts LoadRoutine on it. LoadRoutine calls LoadFirst, or LoadStart
 * plus a fade-out poll, then loads, polls idle and fade-in, and finally calls LoadEnd. The static
 * isLoading flag is shared by every call and rejects new requests until the running change reaches
 * its end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン遷移の演出イベント
/// </summary>
public interface ISceneLoadEvent
{
    void LoadFirst();
    void LoadStart();
    bool LoadEffectOut();
    bool LoadEffectIdle();
    bool LoadEffectIn();
    void LoadEnd();
}

/// <summary>
/// 演出付きのシーン遷移 (開始 → フェードアウト → ロード → 間 → フェードイン → 終了)
/// </summary>
public static class SceneLoader
{
    /// <summary>
    /// Sits on a GameObject kept across scene loads, so a coroutine started on it outlives the
    /// scene it replaces.
    /// </summary>
    private static Runner runner = null;

    /// <summary>
    /// Set by Run and cleared by LoadRoutine just before LoadEnd; while it is true, further
    /// requests are dropped.
    /// </summary>
    private static bool isLoading = false;

    public static void FirstScene(int sceneBuildIndex, ISceneLoadEvent loadEvent)
    {
        // The synchronous load gives null, so the yield on it in LoadRoutine only waits one frame.
        Run(() => { SceneManager.LoadScene(sceneBuildIndex); return null; }, loadEvent, true);
    }

    public static void FirstScene(string sceneName, ISceneLoadEvent loadEvent)
    {
        Run(() => { SceneManager.LoadScene(sceneName); return null; }, loadEvent, true);
    }

    public static void ChangeScene(int sceneBuildIndex, ISceneLoadEvent loadEvent)
    {
        Run(() => { SceneManager.LoadScene(sceneBuildIndex); return null; }, loadEvent, false);
    }

    public static void ChangeScene(string sceneName, ISceneLoadEvent loadEvent)
    {
        Run(() => { SceneManager.LoadScene(sceneName); return null; }, loadEvent, false);
    }

    public static void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent loadEvent)
    {
        Run(() => SceneManager.LoadSceneAsync(sceneBuildIndex), loadEvent, false);
    }

    public static void ChangeSceneAsync(string sceneName, ISceneLoadEvent loadEvent)
    {
        Run(() => SceneManager.LoadSceneAsync(sceneName), loadEvent, false);
    }

    private static void Run(System.Func<AsyncOperation> load, ISceneLoadEvent loadEvent, bool first)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("SceneLoader");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
            // Reset together with a new runner, so a flag left true by a routine whose runner
            // object was destroyed cannot block every later change.
            isLoading = false;
        }
        //遷移中は受け付けない
        if (isLoading)
        {
            // A rejected request destroys the effect's GameObject when the event is a component,
            // so the unused effect object does not stay in the scene.
            if (loadEvent is Component c) Object.Destroy(c.gameObject);
            return;
        }
        isLoading = true;
        runner.StartCoroutine(LoadRoutine(load, loadEvent, first));
    }

    private static IEnumerator LoadRoutine(System.Func<AsyncOperation> load, ISceneLoadEvent loadEvent, bool first)
    {
        if (first)
        {
            loadEvent.LoadFirst();
        }
        else
        {
            loadEvent.LoadStart();
            while (!loadEvent.LoadEffectOut()) yield return null;
        }

        // An async load waits here until its AsyncOperation is done; the following null yield
        // gives the new scene one frame before the idle and fade-in polls begin.
        yield return load();
        yield return null;

        while (!loadEvent.LoadEffectIdle()) yield return null;
        while (!loadEvent.LoadEffectIn()) yield return null;

        // Cleared before LoadEnd, so a scene change requested from inside LoadEnd is accepted.
        isLoading = false;
        loadEvent.LoadEnd();
    }

    private class Runner : MonoBehaviour
    {
    }
}
