/*
 * Drives the home-screen tutorial as a sequence of steps stored in SaveData.TutorialPlayNumber,
 * from 7 (choose the starter box) through 18 (go to the online match), ending at 19 with
 * SaveData.TutorialEnd set. Each private step method records its number and shows one guide via
 * Guidechange. Each public button handler performs the real action on the box, home or equipment
 * manager and then calls the next step. Initialize resumes a saved step, mapping some steps back
 * to the start of their segment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HomeTutorialManager : MonoBehaviour
{
    [SerializeField] private BoxManager boxManager;
    [SerializeField] private HomeManager homeManager;
    [SerializeField] private EquipmentManager equipmentManager;
    [SerializeField] private ItemInformationDialog itemInformationDialog;
    [SerializeField] private GameObject tutorialParent;
    [SerializeField] private GameObject[] tutorialGuides;
    [SerializeField] private Button registerCloseButton;
    [SerializeField] private GameObject arrowPoz;
    [SerializeField] private Button boxOpenButton;
    [SerializeField] private PartsListButton ballPartsListButton;

    public void Initialize()
    {
        // All guides, the open button and the arrow are hidden first, so only the resumed step's
        // guide shows.
        tutorialParent.SetActive(true);
        for (int i = 0; i < tutorialGuides.Length; i++)
        {
            tutorialGuides[i].SetActive(false);
        }
        boxOpenButton.gameObject.SetActive(false);
        arrowPoz.gameObject.SetActive(false);

        // Saved steps 8, 11–14 and 17 restart their segment instead of reopening the screens they
        // point at. Step 15 goes straight to the online match guide. Step 9 shows the open button
        // without the five-second wait.
        switch (SaveData.TutorialPlayNumber)
        {
            case 7:
                BoxSelectTutorial();
                break;

            case 8:
                BoxSelectTutorial();
                break;

            case 9:
                StartCoroutine(BoxOpenTutorial(true));
                break;

            case 10:
                EquipMoveTutorial();
                break;

            case 11:
                EquipMoveTutorial();
                break;

            case 12:
                EquipMoveTutorial();
                break;

            case 13:
                EquipMoveTutorial();
                break;

            case 14:
                EquipMoveTutorial();
                break;

            case 15:
                OnlineMatchTutorial();
                break;

            case 16:
                WinBoxSelectTutorial();
                break;

            case 17:
                WinBoxSelectTutorial();
                break;

            case 18:
                OnlineMatchTutorial();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初心者用ボックスの選択を話しかけてに促す
    /// </summary>
    private void BoxSelectTutorial()
    {
        // Only raises the step, so resuming at 8 keeps 8 while the box select guide is shown.
        if(SaveData.TutorialPlayNumber <7)
        {
            SaveData.TutorialPlayNumber = 7;
        }
      
        Guidechange(0);
    }

    /// <summary>
    /// 選ばれたら格納間でボックスの情報を見てもらう
    /// </summary>
    public void BoxSelect()
    {
        BoxInfomationTutorial();
    }

    /// <summary>
    /// 格納間でボックスの情報を見てもらう
    /// </summary>
    private void BoxInfomationTutorial()
    {
        SaveData.TutorialPlayNumber = 8;
        boxManager.SlotInformationCheck(0);      
        Guidechange(1);
    }

    /// <summary>
    /// ボックスをアンロック開始
    /// </summary>
    public void UnlockStart()
    {
        // On a successful unlock, the open step starts with its wait and the slot information
        // closes. On failure, the box information guide is shown again.
        boxManager.UnLockStartTutorial(() =>
        {
            StartCoroutine(BoxOpenTutorial(false));
            homeManager.SlotInformationClose(false);
        }, () =>
        {
            BoxInfomationTutorial();
        });
    }

    /// <summary>
    /// ボックス開封チュートリアル
    /// </summary>
    /// <returns></returns>
    private IEnumerator BoxOpenTutorial(bool waitSkip=false)
    {
        SaveData.TutorialPlayNumber = 9;
        Guidechange(2);
        if (!waitSkip)
        {
            yield return new WaitForSeconds(5);
        }
        boxOpenButton.gameObject.SetActive(true);
        arrowPoz.gameObject.SetActive(true);
    }

    /// <summary>
    /// 用語解説のあと装備移動チュートリアル
    /// </summary>
    public void BoxOpen()
    {
        // The callback moves to the equipment step after one second.
        boxManager.BoxOpen(0, () =>
        {
            StartCoroutine(EquipMoveTutorialWait());
        }, 0, 0);
    }

    /// <summary>
    /// 装備移動チュートリアルにかかるまで少しまつ
    /// </summary>
    /// <returns></returns>
    private IEnumerator EquipMoveTutorialWait()
    {
        yield return new WaitForSeconds(1);
        EquipMoveTutorial();
    }

    /// <summary>
    /// 装備のボタンをタップを促す
    /// </summary>
    private void EquipMoveTutorial()
    {
        // Same pattern as the box select step: only raises the step to 10, keeping saved steps
        // 11–14.
        if (SaveData.TutorialPlayNumber < 10)
        {
            SaveData.TutorialPlayNumber = 10;
        }

        Guidechange(3);
    }

    /// <summary>
    /// 装備移動ボタンを押す
    /// </summary>
    public void EquipMoveButton()
    {
        homeManager.HomeSelectAction(1, true);
        BallSelectTutorial();
    }

    /// <summary>
    /// 装備画面でボールリストを開けるように誘導
    /// </summary>
    private void BallSelectTutorial()
    {
        SaveData.TutorialPlayNumber = 11;
        Guidechange(4);
    }

    /// <summary>
    /// ボールリストボタンを押して中を表示
    /// </summary>
    public void BallListOpenButton()
    {
        ballPartsListButton.ItemListButton();
        BallItemSelectTutorial();
    }

    /// <summary>
    /// リストの中からアイテムを選ぶのを促す
    /// </summary>
    private void BallItemSelectTutorial()
    {
        SaveData.TutorialPlayNumber = 12;
        Guidechange(5);
    }

    /// <summary>
    /// 選んだと思われるボールを選択
    /// </summary>
    public void BallItemSelectButton()
    {
        // Uses the first ball node in the list regardless of which one was tapped.
        equipmentManager.GetBallNodeList[0].ItemSelectCheck();
        ItemDialogTutorial();
    }

    /// <summary>
    /// 装備中アイテムのアイテムダイアログ
    /// </summary>
    private void ItemDialogTutorial()
    {
        SaveData.TutorialPlayNumber = 13;
        Guidechange(6);
    }

    /// <summary>
    /// 装備中アイテムのアイテムダイアログを起動
    /// </summary>
    public void ItemDialogActiveButton()
    {
        // Opens the item dialog with fixed arguments and ItemType.Ball.
        equipmentManager.ItemInformationCheck(1, 2, ItemType.Ball, 1, true,0,0);
        ItemLevelUpTutorial();
    }

    /// <summary>
    /// 強化ボタン押してね促す
    /// </summary>
    private void ItemLevelUpTutorial()
    {
        SaveData.TutorialPlayNumber = 14;
        Guidechange(7);
    }

    /// <summary>
    /// 強化ボタンタップ
    /// </summary>
    public void ItemLevelUpButton()
    {
        itemInformationDialog.ItemLevelUp();
        // The next guide waits one second so the level-up result can play first.
        StartCoroutine(HomeMoveTutorialWait());
    }

    /// <summary>
    /// 評価アニメションの待ち
    /// </summary>
    /// <returns></returns>
    private IEnumerator HomeMoveTutorialWait()
    {
        yield return new WaitForSeconds(1);
        HomeMoveTutorial();
    }

    /// <summary>
    /// ホーム画面へ戻るボタンを促す
    /// </summary>
    private void HomeMoveTutorial()
    {
        SaveData.TutorialPlayNumber = 15;
        Guidechange(8);
    }

    /// <summary>
    /// ホーム画面へ戻る
    /// </summary>
    public void HomeMoveButton()
    {
        homeManager.HomeSelectAction(0, true);

      // A nonzero second box ID leads to the win box steps; otherwise the tutorial goes to the
      // online match guide.
      if (BoxManager.BoxIDs[1] != 0)
        {
            WinBoxSelectTutorial();
        }
      else
        {
            OnlineMatchTutorial();
        }
    }

    /// <summary>
    /// 勝利ボックスの確認を促す
    /// </summary>
    private void WinBoxSelectTutorial()
    {
        if(SaveData.TutorialPlayNumber<16)
        {
            SaveData.TutorialPlayNumber = 16;
        }
       
        Guidechange(9);
    }

    /// <summary>
    /// 勝利ボックスの選択をした場合
    /// </summary>
    public void WinBoxSelectButton()
    {
        WinBoxInfomationTutorial();
    }

    /// <summary>
    /// 勝利ボックスの選択したのでその情報を見てほしい
    /// </summary>
    private void WinBoxInfomationTutorial()
    {
        SaveData.TutorialPlayNumber = 17;
        boxManager.SlotInformationCheck(1);
        Guidechange(10);
    }

    /// <summary>
    /// 勝利ボックスのアンロックを開始
    /// </summary>
    public void WinUnlockStartButton()
    {
        // Same as UnlockStart but for slot 1. Success goes to the online match guide, and failure
        // repeats the win box information guide.
        boxManager.UnLockStartTutorial(() =>
        {
            OnlineMatchTutorial();
            homeManager.SlotInformationClose(false);
        },()=>
        {
            WinBoxInfomationTutorial();
        });
    }
    /// <summary>
    /// オンライン対戦に誘導
    /// </summary>
    private void OnlineMatchTutorial()
    {
        SaveData.TutorialPlayNumber = 18;
        Guidechange(11);
    }

    /// <summary>
    /// オンライン対戦に行くボタンを押して表示
    /// </summary>
    public void OnlineMatchButton()
    {
        // The tutorial is marked as ended before OnLinePlayCheck runs.
        registerCloseButton.gameObject.SetActive(false);
        TutorialEnd();
        homeManager.OnLinePlayCheck();
    }

    /// <summary>
    /// 各ガイドを変更する
    /// </summary>
    /// <param name="tutorialNumber">0:ボックス選択へ誘導 1:情報チェック 2:Uボックス開封へ</param>
    private void Guidechange(int tutorialNumber)
    {
        // Shows only the guide at tutorialNumber; a number outside the array hides all of them.
        for (int i = 0; i < tutorialGuides.Length; i++)
        {
            if (i == tutorialNumber)
            {
                tutorialGuides[i].SetActive(true);
            }
            else
            {
                tutorialGuides[i].SetActive(false);
            }
        }
    }
    private void TutorialEnd()
    {
        // Step 19 together with TutorialEnd = 1 marks completion. Initialize has no case for 19,
        // so a later call shows tutorialParent with every guide hidden.
        SaveData.TutorialPlayNumber = 19;
        SaveData.TutorialEnd = 1;
        tutorialParent.SetActive(false);
    }


}
