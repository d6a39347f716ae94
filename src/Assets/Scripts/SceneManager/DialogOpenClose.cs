/*
 * Opens and closes a dialog through its Animator states, deactivating it only after the close
 * animation has run; without an Animator or controller, closing deactivates it at once.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ダイアログの開閉 (Animatorの"Open"/"Close"を再生、閉じ終わったら非アクティブ)
/// </summary>
public class DialogOpenClose : MonoBehaviour
{
    private const string OpenStateName = "Open";
    private const string CloseStateName = "Close";

    private Coroutine closeCoroutine = null;

    public void Open()
    {
        // A pending close is stopped so it cannot deactivate the dialog that was just reopened.
        if (closeCoroutine != null)
        {
            StopCoroutine(closeCoroutine);
            closeCoroutine = null;
        }
        gameObject.SetActive(true);
        PlayState(OpenStateName);
    }

    public void Close()
    {
        // Coroutines cannot start on an inactive object, so such a dialog is simply deactivated.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }
        if (closeCoroutine == null)
        {
            closeCoroutine = StartCoroutine(CloseRoutine());
        }
    }

    private IEnumerator CloseRoutine()
    {
        Animator animator = PlayState(CloseStateName);
        if (animator != null)
        {
            // One frame lets the Animator enter the Close state before WaitForAnimation watches
            // layer 0.
            yield return null;
            yield return new WaitForAnimation(animator, 0);
        }
        closeCoroutine = null;
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Deactivation stops this object's coroutines, so the handle is cleared for the next
        // Close.
        closeCoroutine = null;
    }

    private Animator PlayState(string stateName)
    {
        Animator animator = GetComponent<Animator>();
        if (animator == null || animator.runtimeAnimatorController == null)
        {
            return null;
        }
        animator.Play(stateName, 0, 0f);
        return animator;
    }
}
