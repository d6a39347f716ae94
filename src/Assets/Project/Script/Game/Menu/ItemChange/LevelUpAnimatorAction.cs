/*
 * Passes a call on to LevelUpPerformance.LevelUpText so the level figure can be changed from the
 * object that holds the animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpAnimatorAction : MonoBehaviour
{
    //レベルアップのメイン部分
    [SerializeField]
    private LevelUpPerformance levelUpPerformance;

    //レベルアップのテキストを暗転中に書き換えるアニメーション
    public void LevelUpTextAction()
    {
        levelUpPerformance.LevelUpText();
    }
}
