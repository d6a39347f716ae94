/*
 * Animates one player's panel on the result screen. Initialize sets the icon, name and target
 * score and hides the icon and score. The caller then runs ShowTotalScore, ShowTotalScoreMove and
 * ShowWin in turn, waiting on the matching Is...End flag between them. Each stage is a coroutine
 * that scales or slides UI at a rate of speedCorrect times speed. Skip raises that speed and makes
 * every later WaitTime end at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultPlayer : MonoBehaviour
{
	[SerializeField] private Image winnerIcon;
	[SerializeField] private List<Sprite> winnerIconSpriteList;
	[SerializeField] private Text playerNameText;
	[SerializeField] private Text totalScoreText;

	public float moveLimit = 200f;
	[SerializeField] private GameObject winEffect;

	private int totalScore;
	private int nowTotalScore;

	/// <summary>
	/// At speed 1, scaling from 0 to 1 takes 0.1 s. Each 0.2 pulse step runs at a sixth of that
	/// rate, so it takes 0.12 s.
	/// </summary>
	private float speedCorrect = 10f;
	private float speed = 1.0f;

	public bool isWin;
	public bool isRight;

	private bool skip = false;

	private float waitTime;

	public bool IsShowTotalEnd
	{ get; set; }

	public bool IsShowTotalMoveEnd
	{ get; set; }

	public bool IsShowWinEnd
	{ get; set; }
	
	public void Initialize(int resultNumber, string playerName, int totalScore, bool isOnePlay = false)
	{
		// The icon index follows resultNumber as Result passes it (0 win, 1 loss, 2 draw).
		// Single-player always uses index 3 and also widens the slide to 300.
		this.winnerIcon.sprite = isOnePlay ? winnerIconSpriteList[3] : winnerIconSpriteList[resultNumber];
		this.playerNameText.text = playerName;
		// Shows the counter's current value, 0 on a fresh component, and the count-up later starts
		// from that value.
		this.totalScoreText.text = this.nowTotalScore.ToString();
		this.totalScore = totalScore;

		this.winnerIcon.gameObject.SetActive(false);
		this.totalScoreText.gameObject.SetActive(false);

		this.isWin = (resultNumber == 0);

		if (isOnePlay)
		{
			moveLimit = 300;
		}
	}

	public void ShowTotalScore()
	{
		StartCoroutine(this.ShowTotalScoreRoutine());
	}

	private IEnumerator ShowTotalScoreRoutine()
	{
		this.totalScoreText.gameObject.SetActive(true);
		float scale = 0f;
		this.totalScoreText.transform.localScale = new Vector3(scale, scale, scale);

		while (scale < 1)
		{
			scale += Time.deltaTime * this.speedCorrect * this.speed;
			if (scale > 1)
			{
				scale = 1f;
			}
			this.totalScoreText.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}
		this.totalScoreText.transform.localScale = Vector3.one;

		yield return StartCoroutine(this.WaitTime(0.5f));

		while (this.nowTotalScore < this.totalScore)
		{
			// Adds (int)speed each frame, so a score of 150 takes 150 frames normally and 15
			// frames after Skip(10).
			this.nowTotalScore += (int)this.speed;
			if (this.nowTotalScore > this.totalScore)
			{
				this.nowTotalScore = this.totalScore;
			}
			this.totalScoreText.text = this.nowTotalScore.ToString();
			yield return null;
		}

		this.totalScoreText.text = this.totalScore.ToString();

		while (scale < 1.2F)
		{
			scale += Time.deltaTime * this.speedCorrect * this.speed / 6f;
			if (scale > 1.2F)
			{
				scale = 1.2F;
			}
			this.totalScoreText.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}
		while (scale > 1)
		{
			scale -= Time.deltaTime * this.speedCorrect * this.speed / 6f;
			if (scale < 1)
			{
				scale = 1f;
			}
			this.totalScoreText.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}

		yield return StartCoroutine(this.WaitTime(0.5f));

		this.IsShowTotalEnd = true;
	}

	public void ShowTotalScoreMove()
	{
		StartCoroutine(this.ShowTotalScoreMoveRoutine());
	}

	private IEnumerator ShowTotalScoreMoveRoutine()
	{
		// isRight sets the slide direction: +1 moves right, -1 moves left.
		float vec = this.isRight ? 1 : -1;

		float nowX = 0;

		while (nowX < this.moveLimit)
		{
			// Slides at 1000 units per second times speed, so the default moveLimit of 200 takes
			// about 0.2 s, and 300 in single-player takes about 0.3 s.
			nowX += Time.deltaTime * 100 * this.speedCorrect * this.speed;
			this.totalScoreText.transform.localPosition = new Vector3(nowX * vec, this.totalScoreText.transform.localPosition.y, this.totalScoreText.transform.localPosition.z);
			yield return null;
		}

		this.IsShowTotalMoveEnd = true;
	}

	public void ShowWin()
	{
		// The effect object is turned on only for a win and off otherwise, before the icon
		// animation starts.
		WinEffect();
		StartCoroutine(this.ShowWinRoutine());
	}

	private IEnumerator ShowWinRoutine()
	{
		this.winnerIcon.gameObject.SetActive(true);
		float scale = 0f;
		this.winnerIcon.transform.localScale = new Vector3(scale, scale, scale);

		while (scale < 1)
		{
			scale += Time.deltaTime * this.speedCorrect * this.speed;
			if (scale > 1)
			{
				scale = 1f;
			}
			this.winnerIcon.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}

		this.winnerIcon.transform.localScale = Vector3.one;

		while (scale < 1.2F)
		{
			scale += Time.deltaTime * this.speedCorrect * this.speed / 6;
			if (scale > 1.2F)
			{
				scale = 1.2F;
			}
			this.winnerIcon.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}
		while (scale > 1)
		{
			scale -= Time.deltaTime * this.speedCorrect * this.speed / 6;
			if (scale < 1)
			{
				scale = 1f;
			}
			this.winnerIcon.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}

		yield return StartCoroutine(this.WaitTime(0.5f));

		this.IsShowWinEnd = true;
	}

	private void WinEffect()
	{
		// 勝利した場合
		if(isWin)
		{
			winEffect.gameObject.SetActive(true);
		}
		// 敗北・引き分けの場合
		else
		{
			winEffect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Animationの更新に依存した時間待機処理です.
	/// コルーチン内で使用してください
	/// </summary>
	/// <param name="wt">秒数</param>
	public IEnumerator WaitTime(float wt)
	{
		waitTime = wt;

		while (true)
		{
			// Unlike Result.WaitTime, this ignores speed. After Skip, the skip flag ends every
			// wait on its first frame.
			waitTime -= Time.deltaTime;
			
			if (skip || waitTime < 0) break;
			
			yield return null;
		}
	}

	public void Skip(float speed)
	{
		// The new speed applies to the count-up, scale and slide rates from their next frame.
		this.speed = speed;
		this.skip = true;
	}
}
