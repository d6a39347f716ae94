/*
 * On enable, waits one frame and then waits on layer 0 of the animator. It then fires the
 * registered events, deactivates the optional extra object and finally deactivates its own
 * GameObject. Enabling the object again runs the whole sequence again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
///アニメーション終了後に非アクティブ
/// </summary>
public class AnimEndInActive : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private GameObject activeOffObj = null;

    public UnityEngine.Events.UnityEvent m_events = new UnityEngine.Events.UnityEvent();

    private void OnEnable()
    {
        StartCoroutine(ActiveAnim());
    }

    private IEnumerator ActiveAnim()
    {
        yield return null;
        yield return new WaitForAnimation(animator, 0);

        // 登録されているイベント関数を実行する
        if (this.m_events != null)
        {
            this.m_events.Invoke();
        }
        if(activeOffObj != null)
        {
            activeOffObj.SetActive(false);
        }
        gameObject.transform.gameObject.SetActive(false);
    }
}
