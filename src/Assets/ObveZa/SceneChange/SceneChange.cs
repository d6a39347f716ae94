/*
 * Gives static entry points that start a scene load with a fade. Each call builds a new, inactive
 * effect object from a prefab under Resources. It passes that object, with the target scene as a
 * build index or a name, to SceneLoader. The FadeIn names go through SceneLoader.FirstScene and
 * the others through ChangeScene or ChangeSceneAsync. The FadeInOut variants use the Image-based
 * effect and the FadeCanvasGroup variants the CanvasGroup-based one.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneChange
{
    public static void FadeIn(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeIn(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInAsync(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInAsync(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(int sceneBuildIndex)
    {
        SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(string sceneName)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(SceneName sceneName)
    {
        // Sends the value's ToString text as the scene name.
        SceneLoader.ChangeScene(sceneName.ToString(), CreateSceneChangeFadeInOut());
    }

    public static void FadeInOutAsync(int sceneBuildIndex)
    {
        SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOutAsync(string sceneName)
    {
        SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeInOut());
    }

    private static SceneChangeEffect.FadeInOut CreateSceneChangeFadeInOut()
    {
        // If no prefab exists at that path, Load gives null and Instantiate throws; GetComponent
        // returns null if the prefab lacks the component.
        GameObject go = Resources.Load("SceneChangeEffect/FadeInOut") as GameObject;
        go = GameObject.Instantiate(go);
        // The object stays hidden until the effect's own LoadFirst or LoadStart activates it.
        go.SetActive(false);
        return go.GetComponent<SceneChangeEffect.FadeInOut>();
    }

    public static void FadeCanvasGroup(int sceneBuildIndex)
    {
        SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeCanvasGroup());
    }

    public static void FadeCanvasGroup(string sceneName)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeCanvasGroup());
    }
    public static void FadeCanvasGroupAsync(int sceneBuildIndex)
    {
        SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeCanvasGroup());
    }

    public static void FadeCanvasGroupAsync(string sceneName)
    {
        SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeCanvasGroup());
    }
    private static SceneChangeEffect.FadeCanvasGroup CreateSceneChangeFadeCanvasGroup()
    {
        GameObject go = Resources.Load("SceneChangeEffect/FadeCanvasGroup") as GameObject;
        go = GameObject.Instantiate(go);
        go.SetActive(false);
        return go.GetComponent<SceneChangeEffect.FadeCanvasGroup>();
    }
}
