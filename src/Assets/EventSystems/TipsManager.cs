/*
 * Shows rotating tips on a fading panel. The static tip list starts with built-in entries, and
 * GetTips can replace it with a list from the server. While the timer runs, Update fades the tip
 * in. After that it fades the tip out, and when alpha reaches zero, Change draws another active
 * tip at random, avoiding the previous one where it can, and resets the timer and alpha.
 * NextTipsButton ends the timer early to start the fade-out.
 */
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using JALNEDOR;
using CF.Json;

public class TipsManager : MonoBehaviour
{
	[SerializeField]
	CanvasGroup tipsCanvasGroup;

	//枠画像
	[SerializeField]
	Image frameImage;

	//ティップスのタイトル
	[SerializeField]
	Text titleText;

	//ティップスの本文
	[SerializeField]
	Text messageText;

	//マスター情報(通信前の初期値)
	public static List<TipsMaster> TipsMasterList = new List<TipsMaster> {
		new TipsMaster(1, 1, 0, "7.8", "Tips", "開始時に払ったコインは賞金になります。\n勝つと相手の分まで両方獲得できます。", "Tips", "The coins paid at the start are prize money. If you win you can win both parties."),
		new TipsMaster(2, 1, 0, "11", "Tips", "装備を変更するとステータスが変わります。\n装備アイテムにはレベルがあり、\nレベルを上げるほど強くなります。", "Tips", "Changing the equipment will change the status. Equipment items have levels, and as you raise the level it gets stronger."),
		new TipsMaster(3, 1, 0, "10.2", "ステータス", "パワーはボールを投げる強さです。\nより速いボールを上げるためには、\nパワーを上げる必要があります。", "Status", "Power is the strength to throw the ball. In order to raise a faster ball, it is necessary to raise the power."),
		new TipsMaster(4, 1, 0, "8.2", "ステータス", "カーブはボールにかかる回転の強さです。\n数値が高いほどボールの軌道が曲がります。", "Status", "The curve is the strength of rotation on the ball. The higher the number the more the ball's trajectory turns."),
		new TipsMaster(5, 1, 0, "8.4", "ステータス", "コントロールを上げると、\n投球時のタイミングゲージの速さが\n遅くなっていきます。", "Status", "As you raise the control, the timing gauge speed will slow down as you pitch."),
		new TipsMaster(6, 1, 0, "10.6", "ステータス", "ボールごとに重さがあります。\n重いほどピンを倒す力が強くなりますが、\nボールの速さは落ちてしまいます。", "Status", "Each ball has its weight. The heavier the stronger the force to beat the pin, the lower the speed of the ball."),
		new TipsMaster(7, 1, 0, "10.4", "Tips", "対戦中にボールの変更ができます。\n画面上部のボールをタップして下さい。\n制限時間には注意して下さい。", "Tips", "You can change the ball during the match. Please tap the ball at the top of the screen. Please pay attention to the time limit."),
		new TipsMaster(8, 1, 0, "7.8", "Tips", "点数が同じ場合は引き分けになります。\n賞金は山分け、トロフィーは微増します。", "Tips", "If the score is the same, it will be a draw. The prize money is divided, the trophy increases slightly."),
		new TipsMaster(9, 1, 0, "7", "Tips", "勝敗が確定するほど点差がつくと、\nその時点でリザルト画面に進みます。", "Tips", "As soon as the winner / loser is confirmed, the point difference will be established, and you will proceed to the result screen at that point."),
		new TipsMaster(10, 1, 0, "8", "注意", "アプリやデータを改造しないで下さい。\n対戦禁止などの処置をすることがあります。", "Note", "Please do not modify applications and data. We may take measures such as banning matches."),
	};

	//表示時間
	float showTimer = 10;

	//前のID
	int oldId = -1;

	void OnEnable ()
	{
		// The frame starts transparent, and Update raises its alpha by 4 per second, so it is
		// fully visible after about 0.25 seconds.
		frameImage.color = Color.clear;
		Change ();
	}

	void Update ()
	{
		// The countdown uses unscaled time, but the fades use scaled deltaTime. With timeScale 0,
		// the timer still runs out but alpha does not change.
		showTimer -= Time.unscaledDeltaTime;
		if (showTimer > 0) {
			tipsCanvasGroup.alpha += Time.deltaTime * 2;
		} else {
			tipsCanvasGroup.alpha -= Time.deltaTime * 2;
			// A new tip is chosen only once the old one has fully faded out.
			if (tipsCanvasGroup.alpha <= 0) {
				Change ();
			}
		}

		frameImage.color = new Color (1, 1, 1, frameImage.color.a + Time.deltaTime * 4);
	}

	//ティップスをチェンジする
	public void Change()
	{
		//一度リセットして空にしておく
		titleText.text = string.Empty;
		messageText.text = string.Empty;

		//対象リストに入っていて、かつ有効なのはどれかを調べる
		var checkList = new List<TipsMaster>();
		for (int i = 0; i < TipsMasterList.Count; i++) {
			// Skips the previous tip while some other active tip exists. If ids 3 and 5 are active
			// and oldId is 3, only 5 is a candidate. If only 3 is active, it can show again.
			if (oldId == TipsMasterList [i].id && TipsMasterList.Exists (t => t.id != oldId && t.active != 0)) {
				continue;
			}
			// An active value of 0 marks a disabled tip.
			if (TipsMasterList [i].active == 0) {
				continue;
			}

			checkList.Add (TipsMasterList [i]);
		}

		//有効なTipsがない場合
		if (checkList.Count == 0) {
			// With no active tips, the texts stay empty and neither the timer nor alpha is reset,
			// so Update calls Change again on every frame while alpha is zero.
			return;
		}

		//有効な中から次に表示するTipsを抽選する
		var master = checkList [Random.Range (0, checkList.Count)];

		//Tips変更
		oldId = master.id;
		titleText.text = master.title;
		messageText.text = master.message;

		//英語圏の場合は表示を変更する
		if(Language.NowLanguage != Language.LanguageType.Japanese) {
			titleText.text = master.title_en;
			messageText.text = master.message_en;
		}

		// The tip stays fully shown for time_count seconds. Alpha goes back to 0 so that Update
		// fades the new tip in.
		showTimer = master.time_count;
		tipsCanvasGroup.alpha = 0;
	}

	public void NextTipsButton()
	{
		if (showTimer > 0) {
			// With the timer at zero, the next Update starts the fade-out, and when it ends,
			// Change picks the next tip.
			showTimer = 0;
		}
	}

	/// <summary>
	/// Tipsの情報を通信する
	/// </summary>
	public static IEnumerator GetTips()
	{
		// Set by either the success or the failure callback. The coroutine then yields one frame
		// at a time until it is true, so a caller that yields on GetTips waits for the response.
		bool loadClear = false;

		var controller = new JsonController<TipsJson>(
			Url.Tips("GetTips"),
			(json) => {

				loadClear = true;

				// A null or empty server list keeps the current tips.
				if(json.TipsList == null || json.TipsList.Count == 0) {
					return;
				}

				// Replaces the whole list. Null entries are skipped, and disabled entries are kept
				// but filtered out later by Change.
				TipsMasterList = new List<TipsMaster>();
				var list = json.TipsList;
				for(var i = 0; i < list.Count; i++) {
					if(list[i] == null) {
						continue;
					}

					var d = list[i];
					TipsMasterList.Add(new TipsMaster(d.id, d.active, d.target, d.time_count, d.title, d.message, d.title_en, d.message_en));
				}
			},
			() => {
				loadClear = true;
				Debug.Log("Tips取得の失敗");
			}
		);

		while(!loadClear) {
			yield return null;
		}
	}

	public class TipsMaster
	{
		/// <summary>
		/// メッセージID
		/// </summary>
		public int id;

		/// <summary>
		/// 有効かどうか 0:無効
		/// </summary>
		public int active;

		/// <summary>
		/// 対象機種
		/// </summary>
		public int target;

		/// <summary>
		/// 表示時間
		/// </summary>
		public float time_count;

		/// <summary>
		/// タイトル
		/// </summary>
		public string title;

		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;

		/// <summary>
		/// タイトル(英語圏)
		/// </summary>
		public string title_en;

		/// <summary>
		/// メッセージ(英語圏)
		/// </summary>
		public string message_en;

		public TipsMaster(int id, int active, int target, string time_count, string title, string message, string title_en, string message_en)
		{
			this.id =  id;
			this.active = active;
			this.target = target;
			this.title = title;
			this.message = message;
			this.title_en = title_en;
			this.message_en = message_en;

			// Defaults to 10 seconds. The parse uses the invariant culture, so "7.8" gives 7.8 on
			// every device locale, and text that cannot be parsed keeps 10.
			this.time_count = 10;
			float count;
			if (float.TryParse(time_count, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out count)) {
				this.time_count = count;
			}
		}
	}
}
