/*
 * Animation event hook that fades to the scene named by SceneName.Load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// アニメーションのイベント
/// </summary>
public class AnimetionEvent : MonoBehaviour
{
    public void TitleScene()
    {
        SceneChange.FadeCanvasGroup(SceneName.Load.ToString());
    }
}
