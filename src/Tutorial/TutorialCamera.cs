/*
 * Fills in its Animator and Camera from the same object when none is assigned, and passes the end
 * of the camera move on to the TutorialManager in the scene, if one is found.
 */
using UnityEngine;

/// <summary>
/// チュートリアル開始時のカメラ演出 (クリップ終端のイベントでCameraMoveEndが呼ばれる)
/// </summary>
public class TutorialCamera : MonoBehaviour
{
	public Animator animator;
	public Camera camera;

	void Awake()
	{
		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}
		if(camera == null)
		{
			camera = GetComponent<Camera>();
		}
	}

	public void CameraMoveEnd()
	{
		TutorialManager tutorialManager = FindObjectOfType<TutorialManager>();
		if(tutorialManager != null)
		{
			tutorialManager.CameraMoveEnd();
		}
	}
}
