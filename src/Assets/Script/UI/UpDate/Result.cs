/*
 * Runs the end-of-match result screen as one coroutine. It fades in the canvas and then waits,
 * step by step, on animators and on the completion flags of the two ResultPlayer panels. After
 * that it shows coins, an optional reward box, the rate change with a counting animation, the
 * buttons and any newly unlocked lane, and finally calls SecondRateDialog. A click in Update
 * speeds up the rest by raising a speed value that is pushed into both panels and both animators.
 * In single-player mode the second panel is never initialised or waited on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
	[SerializeField] private GameController gameController;
	[SerializeField] private CanvasGroup resultCanvasGroup;
	[SerializeField] private ResultPlayer resultPlayer1;
	[SerializeField] private ResultPlayer resultPlayer2;
	[SerializeField] private Animator resultPlayerParentAnimator;

	[SerializeField] private CanvasGroup itemResultDialog;
	[SerializeField] private CanvasGroup buttonParent;
	[SerializeField] private Text resultRateText;
	[SerializeField] private Text resultPlusRateText;
	[SerializeField] private Text resultPlusRateLoseText;
	[SerializeField] private Text resultCoinText;
	[SerializeField] private Image resultBoxTypeImage;
	[SerializeField] private List<Sprite> resultBoxTypeSpriteList;
	[SerializeField] private Animator itemResultAnimator;

	[SerializeField] private GameObject scoreBoardOrignal;
	[SerializeField] private GameObject scoreBoardGeneratePosition;

	[SerializeField] private GameObject newLaneOpenDialog;
	[SerializeField] private Image newLaneOpenLogoImage;
	[SerializeField] private List<Sprite> newLaneOpenLogoSpriteList;

	[SerializeField] private List<Text> resultScoreNameText;

	[SerializeField] private SecondRateDialog secondRateDialog;

	[SerializeField] private RuntimeAnimatorController onePlayAnim1;
	[SerializeField] private RuntimeAnimatorController onePlayAnim2;
	[SerializeField] private GameObject scoreButton;
	[SerializeField] private GameObject rateParent;
	[SerializeField] private GameObject coinParent;
	[SerializeField] private GameObject pravtice;
	[SerializeField] private GameObject homeText;
	[SerializeField] private GameObject nextText;

	private string playerName1 = "Player1";
	private string playerName2 = "Player2";

	/// <summary>
	/// True from the start of the result sequence until the buttons have faded in. Only during that
	/// span does a click speed things up.
	/// </summary>
	private bool arrowSkip = false;

	private bool skip = false;

	private float speed = 1.0f;

	/// <summary>
	/// Countdown used by WaitTime. It lives in a field, so WaitTime coroutines running at the same
	/// time on this component share it.
	/// </summary>
	private float waitTime;

	private void Start()
	{
		this.resultCanvasGroup.gameObject.SetActive(false);
		this.itemResultDialog.gameObject.SetActive(false);
		this.buttonParent.gameObject.SetActive(false);
	}

	private void Update()
	{
		if(this.arrowSkip && Input.GetMouseButtonDown(0))
		{
			this.speed = 10f;
			this.resultPlayer1.Skip(this.speed);
			this.resultPlayer2.Skip(this.speed);
			this.resultPlayerParentAnimator.speed = this.speed;
			this.itemResultAnimator.speed = this.speed;
		}
	}

	/// <summary>
	/// resultNumber is 0 when player 1 won, 1 when player 2 won and 2 for a draw. player1 tells
	/// whether the local player is player 1. plusRate is treated as already included in
	/// SaveData.AllRate, because the starting rate shown is AllRate - plusRate.
	/// </summary>
	public void ResultActive(bool player1, int resultNumber, int plusPlusCoin, int plusRate, int boxId, ScoreManager scoreManager)
	{
		StartCoroutine(this.ResultActiveRoutine(player1, resultNumber, plusPlusCoin, plusRate, boxId, scoreManager));
	}
	
	private IEnumerator ResultActiveRoutine(bool player1, int resultNumber, int plusPlusCoin, int plusRate, int boxId, ScoreManager scoreManager)
	{
		if (gameController.IsOnePlay)
		{
			resultPlayerParentAnimator.runtimeAnimatorController = onePlayAnim1;
			itemResultAnimator.runtimeAnimatorController = onePlayAnim2;
			scoreButton.gameObject.SetActive(false);
			rateParent.gameObject.SetActive(false);
			coinParent.gameObject.SetActive(false);

			// Before the tutorial ends, the practice label and the next-step text replace the home
			// text, and the first box ID becomes the reward.
			if (SaveData.TutorialEnd == 0)
			{
				pravtice.gameObject.SetActive(true);

				boxId = BoxManager.BoxIDs[0];
				
				homeText.gameObject.SetActive(false);
				nextText.gameObject.SetActive(true);
			}
		}
		
		this.arrowSkip = true;

		this.GenerateScoreBoard();

		// Win is judged from the local player's side, so player1 false with resultNumber 1 counts
		// as a win.
		bool isWin = (player1 && resultNumber == 0) || (!player1 && resultNumber == 1);

		if (resultNumber == 2)
		{
			plusRate = 0;
		}

		Debug.Log("リザルト: 勝敗=" + player1 + ", タイプ=" + resultNumber + ", コイン=" + plusPlusCoin + ", レート=" + plusRate + ", 箱=" + boxId);

		int player1Score = scoreManager.AllScorePlayer1();
		int player2Score = scoreManager.AllScorePlayer2();

		int result1 = 2;
		int result2 = 2;
		// Maps resultNumber to each panel's icon index. 0 gives player 1 index 0 and player 2
		// index 1, 1 gives the reverse, and a draw sets both to 2.
		result1 = (resultNumber == 0 ? 0 : 1);
		result2 = (resultNumber == 1 ? 0 : 1);
		if (resultNumber == 2)
		{
			result1 = 2;
			result2 = 2;
		}

		this.resultPlayer1.Initialize(result1, this.playerName1, player1Score, this.gameController.IsOnePlay);

		if (!gameController.IsOnePlay)
		{
			this.resultPlayer2.Initialize(result2, this.playerName2, player2Score);
		}

		if (player1)
		{
			this.resultScoreNameText[0].text = this.playerName1;
			this.resultScoreNameText[1].text = this.playerName2;
		}
		else
		{
			// When the local player is player 2, the two name labels exchange both their parents'
			// positions and their texts. Label 0 ends up in label 1's old place showing
			// playerName2, and the other way round.
			Vector3 pos = this.resultScoreNameText[0].gameObject.transform.parent.transform.localPosition;
			this.resultScoreNameText[0].gameObject.transform.parent.transform.localPosition = this.resultScoreNameText[1].gameObject.transform.parent.transform.localPosition;
			this.resultScoreNameText[1].gameObject.transform.parent.transform.localPosition = pos;
			this.resultScoreNameText[0].text = this.playerName2;
			this.resultScoreNameText[1].text = this.playerName1;
		}

		this.resultPlusRateText.gameObject.SetActive(false);
		this.resultPlusRateLoseText.gameObject.SetActive(false);

		if (!isWin)
		{
			// From here on the rate-change label is the losing one, and the field keeps this
			// reference for the rest of the component's life.
			this.resultPlusRateText = this.resultPlusRateLoseText;
		}

		this.resultCanvasGroup.gameObject.SetActive(true);
		this.resultCanvasGroup.alpha = 0;

		while (!this.skip && this.resultCanvasGroup.alpha < 1)
		{
			// Fades in at 2 alpha per second of unscaled time, about half a second, and a click
			// does not shorten it.
			this.resultCanvasGroup.alpha += Time.unscaledDeltaTime * 2.0f;
			yield return null;
		}
		this.resultCanvasGroup.alpha = 1;

		float nowAnimationTime = 0f;

		while (true)
		{
			nowAnimationTime = GetAnimationNormalizedTime(this.resultPlayerParentAnimator);
			if (nowAnimationTime >= 0.99f)
			{
				break;
			}
			yield return null;
		}

		this.resultPlayer1.ShowTotalScore();
		if (!gameController.IsOnePlay)
		{
			this.resultPlayer2.ShowTotalScore();
		}

		while (!this.resultPlayer1.IsShowTotalEnd || (!gameController.IsOnePlay && !this.resultPlayer2.IsShowTotalEnd))
		{
			yield return null;
		}

		this.resultPlayer1.ShowTotalScoreMove();
		if (!gameController.IsOnePlay)
		{
			this.resultPlayer2.ShowTotalScoreMove();
		}

		while (!this.resultPlayer1.IsShowTotalMoveEnd || (!gameController.IsOnePlay && !this.resultPlayer2.IsShowTotalMoveEnd))
		{
			yield return null;
		}

		SoundName.Se seName = SoundName.Se.ME_ResultWin;

		if (isWin)
		{
			seName = SoundName.Se.ME_ResultWin;
		}
		else if (resultNumber != 2)
		{
			seName = SoundName.Se.ME_ResultLose;
		}
		else
		{
			seName = SoundName.Se.ME_ResultDraw;
		}

		SoundManager.PlayMe(seName, 0.2f);

		this.gameController.ResultCharacterAnimation();
		this.resultPlayer1.ShowWin();
		if (!gameController.IsOnePlay)
		{
			this.resultPlayer2.ShowWin();
		}

		while (!this.resultPlayer1.IsShowWinEnd || (!gameController.IsOnePlay && !this.resultPlayer2.IsShowWinEnd))
		{
			yield return null;
		}


		yield return StartCoroutine(this.WaitTime(1.0f));
		this.itemResultDialog.gameObject.SetActive(true);
		this.resultCoinText.text = "+" + plusPlusCoin;

		try
		{
			// A box is shown only for a win with a non-zero boxId. Its master row is boxId - 1,
			// and an out-of-range box type falls back to sprite 0. Any exception in this lookup is
			// logged with the boxId, and the sequence carries on.
			if (isWin && boxId != 0)
			{
				int boxType = MstDatas.BoxMstList[boxId - 1].bt;

				if (boxType < 0 || boxType >= this.resultBoxTypeSpriteList.Count)
				{
					boxType = 0;
				}

				this.resultBoxTypeImage.sprite = resultBoxTypeSpriteList[boxType];
				this.resultBoxTypeImage.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				this.resultBoxTypeImage.transform.parent.gameObject.SetActive(false);
			}
		}
		catch
		{
			Debug.LogError("Result Error: Box Sprite : BoxID = " + boxId);
		}

		// Starts from the rate before this match: with AllRate 1020 and plusRate 20, the text
		// shows 1000 and later counts up to 1020.
		int nowRate = SaveData.AllRate - plusRate;
		int nowPlusRate = plusRate;

		this.resultRateText.text = nowRate.ToString();
		string plusString = isWin ? "+" : "-";

		// A draw arrives here with plusRate 0, so no change label appears and the counting below
		// is skipped.
		if (plusRate != 0)
		{
			this.resultPlusRateText.text = plusString + Mathf.Abs(nowPlusRate);
			this.resultPlusRateText.gameObject.SetActive(true);
		}
		else
		{
			this.resultPlusRateText.gameObject.SetActive(false);
		}

		nowAnimationTime = 0f;

		while (true)
		{
			nowAnimationTime = GetAnimationNormalizedTime(this.itemResultAnimator);
			if (nowAnimationTime >= 0.99f)
			{
				break;
			}
			yield return null;
		}

		yield return StartCoroutine(this.WaitTime(0.1f));

		if (plusRate != 0)
		{
			this.resultRateText.color = Color.yellow;
			if (isWin)
			{
				// Counts one point per 0.02 s of WaitTime. After a click, speed is 10, so the same
				// count runs about ten times faster.
				while (!this.skip && nowPlusRate > 0)
				{
					nowRate++;
					nowPlusRate--;
					this.resultRateText.text = nowRate.ToString();
					this.resultPlusRateText.text = plusString + Mathf.Abs(nowPlusRate);
					yield return StartCoroutine(this.WaitTime(0.02f));
				}
			}
			else
			{
				// On a loss the count runs only while the remaining change is negative. For
				// example, plusRate -15 steps down 15 times, while a positive plusRate leaves the
				// loop at once.
				while (!this.skip && nowPlusRate < 0)
				{
					nowRate--;
					nowPlusRate++;
					this.resultRateText.text = nowRate.ToString();
					this.resultPlusRateText.text = plusString + Mathf.Abs(nowPlusRate);
					yield return StartCoroutine(this.WaitTime(0.02f));
				}
			}
			this.resultRateText.text = SaveData.AllRate.ToString();
			this.resultRateText.color = Color.white;

			yield return StartCoroutine(this.WaitTime(0.3f));

			while (!this.skip && this.resultPlusRateText.color.a > 0)
			{
				Color c = this.resultPlusRateText.color;
				this.resultPlusRateText.color = new Color(c.r, c.g, c.b, c.a - Time.unscaledDeltaTime * 2.0f * this.speed);
				yield return null;
			}
			this.resultPlusRateText.color = new Color(this.resultPlusRateText.color.r, this.resultPlusRateText.color.g, this.resultPlusRateText.color.b, 0);
		}

		this.buttonParent.gameObject.SetActive(true);
		this.buttonParent.alpha = 0;
		while (!this.skip && this.buttonParent.alpha < 1)
		{
			this.buttonParent.alpha += Time.unscaledDeltaTime * 2.0f * this.speed;
			yield return null;
		}
		this.buttonParent.alpha = 1;

		this.arrowSkip = false;

		// ステージが解放されたか
		int maxStage = SaveData.StageMax;
		var stageMsts = MstDatas.StageMsts;
		// Checks only the stage after StageMax. If that stage's openRate is at most the current
		// rate, the logo at its index is shown in the unlock dialog. At the last stage nothing is
		// checked.
		if(maxStage < stageMsts.Length - 1 && stageMsts[maxStage + 1].openRate <= SaveData.AllRate)
		{
			maxStage++;
			// 新規解放されたロゴを変更
			this.newLaneOpenLogoImage.sprite = newLaneOpenLogoSpriteList[maxStage];

			// 解放されたステージを表示
			this.newLaneOpenDialog.gameObject.SetActive(true);

			Debug.Log("新規レーン開放");
		}

		this.secondRateDialog.RateCheck(isWin ? 0 : 1);
	}

	public void SetName(OnlineDto p1, OnlineDto p2)
	{
		this.playerName1 = p1.name;
		this.playerName2 = p2.name;
	}

	public float GetAnimationNormalizedTime(Animator animator)
	{
		// Returns 1 when there is no controller, so the callers' 0.99 waits end at once instead of
		// looping forever.
		if(animator.runtimeAnimatorController != null)
		{
			return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		}
		else
		{
			Debug.LogError("animator.runtimeAnimatorControlle is EMPTY");
			return 1;
		}
	}
	/// <summary>
	/// Animationの更新に依存した時間待機処理です.
	/// コルーチン内で使用してください
	/// </summary>
	/// <param name="wt">秒数</param>
	public IEnumerator WaitTime(float wt)
	{
		// Counts down scaled game time multiplied by speed, so a click shortens any wait tenfold.
		// The wait also ends at once when skip is set.
		waitTime = wt;

		while (true)
		{
			waitTime -= Time.deltaTime * speed;
			
			if (skip || waitTime < 0) break;
			
			yield return null;
		}
	}

	private void GenerateScoreBoard()
	{
		GameObjectUtility.GenerateGameObject(
			this.scoreBoardOrignal,
			this.scoreBoardGeneratePosition.gameObject.transform,
			this.scoreBoardGeneratePosition.transform.position,
			this.scoreBoardOrignal.transform.rotation,
			Vector3.one);
	}
}
