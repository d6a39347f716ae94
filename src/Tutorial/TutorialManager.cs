/*
 * Runs a five-step bowling tutorial: move the ball, aim, set power, set curve, then release with
 * timing. An intro camera animation plays first, and CameraMoveEnd lets the flow go on to a guide
 * screen that needs two taps. Each step sets its text, finger hint and effects in TutorialSet,
 * then starts a coroutine that polls the game objects every frame until its target is met. Step
 * coroutines call NextTutorial to advance, or TutorialBackAction to restart an earlier step when
 * TutorialBackCheck is raised or the gauge ball drifts away. Exit methods either load the Game
 * scene as a solo match, reload it, or mark the tutorial as skipped and return home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	[SerializeField]
	private Camera mainCamera;
	[SerializeField]
	private TutorialCamera tutorialCamera;
	[SerializeField]
	private Camera canvasCamera;
	[SerializeField]
	private GameObject score;
	[SerializeField]
	private GameObject headerInformaint;
	[SerializeField]
	private GameObject pinCheck;
	[SerializeField]
	private Ball ball;
	[SerializeField]
	private Player player;
	[SerializeField]
	private GaugeMove gaugeMove;
	[SerializeField]
	private GameObject rotationParcentCursor;
	[SerializeField]
	private GameObject rotationParcentArrow;
	[SerializeField]
	private GameObject uiParent;
	[SerializeField]
	private GameObject ballMoveCursor;
	[SerializeField]
	private InputField registerInputField;
	[SerializeField]
	private GameObject registerNameDialog;
	[SerializeField]
	private GameObject turnCheckDialog;
	[SerializeField]
	private GameObject tutorialParent;
	[SerializeField]
	private GameObject tutorialMatchingParent;
	[SerializeField]
	private GameObject textBase;
	[SerializeField]
	private Text tutorialTitleText;
	[SerializeField]
	private Text tutorialCountText;
	[SerializeField]
	private Text tutorialGuideText;
	[SerializeField]
	private GameObject tutorialStartFilter;
	/// <summary>
	/// Counts taps on the guide screen; the first tap changes the text, any later tap starts the
	/// steps.
	/// </summary>
	int tutorialStartNumber = 0;

	[SerializeField]
	private GameObject[] tutorialEffects;

	[SerializeField]
	private RectTransform[] efFingers;
	[SerializeField]
	private GameObject tapImage;

	/// <summary>
	/// Shared state for FingerMove; each step coroutine resets it before its loop.
	/// </summary>
	private float timeCheck = 0f;
	private float timeCheckMax = 2f;
	private float fingerMovePercent = 0.5f;
	private float percent = 0f;
	/// <summary>
	/// Set when a step passes, so the next TutorialActiveSet keeps the previous step's effect
	/// visible for one more second.
	/// </summary>
	private bool activeFalseWait = false;

	[SerializeField]
	private Transform ballMovePosObje;
	[SerializeField]
	private RectTransform fingerEndPosEf1;
	/// <summary>
	/// Endpoints of the finger hint's motion, in the local space of the finger's parent.
	/// </summary>
	private Vector3 fingerStartPos = Vector3.zero;
	private Vector3 fingerEndPos = Vector3.zero;

	[SerializeField]
	private Image gaugeHitImage;
	[SerializeField]
	private GameObject angleFilterParent;
	[SerializeField]
	private Transform rotationParentGauge;
	[SerializeField]
	private Animator efAngleCursor;
	[SerializeField]
	private float rotationZPoint = -10f;
	[SerializeField]
	private Transform angleCursorPosObje;
	[SerializeField]
	private RectTransform fingerEndPosEf2;

	[SerializeField]
	private GameObject powerFilter;
	[SerializeField]
	private Animator efPowerCursor;
	[SerializeField]
	private float efPowerCursorDownPos = -1.5f;

	[SerializeField]
	private GameObject curveFilter;
	[SerializeField]
	private Animator efCurveCursor;
	[SerializeField]
	private float efCurverCursorMoveXPos = -1.5f;

	[SerializeField]
	private GameObject timingMissRetry;
	[SerializeField]
	private GameObject tutorialReTryCheckDialog;

	private int cameraAnimNumber = 0;

	List<Vector3> fingersDefaultPos = new List<Vector3>();

	/// <summary>
	/// Kept true until CameraMoveEnd clears it, which ends the camera loop.
	/// </summary>
	bool moveCheck = true;
	/// <summary>
	/// Raised from outside through the property to send the current step back; TutorialSet clears
	/// it whenever a step starts.
	/// </summary>
	bool tutorialBackCheck = false;
	public bool TutorialBackCheck
	{
		get
		{
			return tutorialBackCheck;
		}
		set
		{
			tutorialBackCheck = value;
		}
	}

	/// <summary>
	/// Raised from outside through the property when the timing step succeeds.
	/// </summary>
	bool timingClearCheck = false;
	public bool TimingClearCheck
	{
		get
		{
			return timingClearCheck;
		}
		set
		{
			timingClearCheck = value;
		}
	}

	int progressNumber = 0;
	public int GetProgressNumber
	{
		get
		{
			return progressNumber;
		}
	}

	/// <summary>
	/// Index of the last step, so progressNumber runs from 0 to 4 and the counter shows five steps.
	/// </summary>
	int progressMaxNumber = 4;

	bool nextTutorial = false;

	/// <summary>
	/// Row 0 holds title keys and row 1 guide keys, each indexed by progressNumber, so both rows
	/// need at least progressMaxNumber + 1 entries.
	/// </summary>
	string[][] localizationKeyNumbers = new string[][]
{
		new string[] {"134", "135", "136", "136", "137" },
		new string[] {"138", "139", "140", "165", "141" },
};

	/// <summary>
	/// The TutorialActiveSet enumerator now running; it is kept so that TutorialSet can stop it
	/// before starting a new one.
	/// </summary>
	IEnumerator activeCoroutine = null;

	void OnEnable()
	{
		if (GameController.IsDebug)
		{
			GameController.isTutorial = true;
		}
	}

	/// <summary>
	/// Must run before the camera intro. It locks throwing, hides the game UI, and records each
	/// finger's start position so that later steps can read fingersDefaultPos.
	/// </summary>
	public void TutorialInitialize()
	{
		GameController.isTutorial = true;

		player.ThrowLock = true;

		TutorialBackCheck = false;
		TimingClearCheck = false;

		uiParent.SetActive(false);
		ballMoveCursor.SetActive(false);
		textBase.SetActive(false);
		headerInformaint.SetActive(false);
		pinCheck.SetActive(false);
		timingMissRetry.SetActive(false);
		tutorialMatchingParent.SetActive(false);

		for (int i = 0; i < efFingers.Length; i++)
		{
			fingersDefaultPos.Add(efFingers[i].localPosition);
		}

		mainCamera.gameObject.SetActive(false);
		tutorialCamera.gameObject.SetActive(true);
		// The animator stays off until CameraMove enables it after 0.5 s.
		tutorialCamera.animator.enabled = false;

		StartCoroutine(CameraMove());
	}

	void TutorialStartSet()
	{
		// Creates the enumerator without starting it, so the first StopCoroutine in TutorialSet
		// has a non-null value.
		activeCoroutine = TutorialActiveSet();
		textBase.SetActive(true);
		score.SetActive(false);
		progressNumber = 0;
		tutorialParent.SetActive(true);
		tapImage.SetActive(true);
		tutorialTitleText.gameObject.SetActive(false);
		tutorialCountText.gameObject.SetActive(false);
		tutorialGuideText.gameObject.SetActive(true);
		tutorialStartFilter.gameObject.SetActive(true);

		tutorialGuideText.text = Localization.GetText("161");
	}

	public void TutorialStartCheck()
	{
		if (tutorialStartNumber == 0)
		{
			tutorialGuideText.text = Localization.GetText("162");
			tutorialStartNumber++;
		}
		else
		{
			TutorialStart();
		}
	}

#region Camera

	IEnumerator CameraMove()
	{
		float moveTime = 0f;
		float moveStartTime = 0.5f;

		bool lookCharactor = true;
		while (moveCheck)
		{
			moveTime += Time.deltaTime;

			// Branches are checked in this order: at 3.0 s the Character layer is cleared from the
			// culling mask once, by bitwise removal; the animator was already enabled from 0.5 s
			// in the else branch.
			if (moveTime >= moveStartTime + 2.5f && lookCharactor)
			{
				tutorialCamera.camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Character"));
				lookCharactor = false;
			}
			else if (moveTime >= moveStartTime && !tutorialCamera.animator.enabled)
			{
				tutorialCamera.animator.enabled = true;
			}

			yield return null;
		}

		tutorialCamera.animator.enabled = false;
		TutorialStartSet();
	}

	public void CameraMoveEnd()
	{
		moveCheck = false;
	}

	#endregion

	public void TutorialStart()
	{
		tutorialCamera.enabled = false;
		tutorialStartFilter.gameObject.SetActive(false);
		uiParent.SetActive(true);
		ballMoveCursor.SetActive(true);

		mainCamera.gameObject.SetActive(true);
		tutorialCamera.gameObject.SetActive(false);

		tutorialTitleText.gameObject.SetActive(true);
		tutorialCountText.gameObject.SetActive(true);

		tapImage.SetActive(false);

		TutorialSet();
	}

	public void NextTutorial()
	{
		nextTutorial = false;
		// At the last step NextTutorial does not advance; it only hides the text and all effects,
		// and the exit flow takes over.
		if (progressNumber == progressMaxNumber)
		{
			textBase.SetActive(false);
			for (int i = 0; i < tutorialEffects.Length; i++)
			{
				tutorialEffects[i].SetActive(false);
			}
			return;
		}

		progressNumber++;
		TutorialSet();
	}

	public void TutorialSet()
	{
		tutorialTitleText.text = Localization.GetText(localizationKeyNumbers[0][progressNumber]);
		tutorialGuideText.text = Localization.GetText(localizationKeyNumbers[1][progressNumber]);
		// For example, progressNumber 2 shows "3/5".
		tutorialCountText.text = (progressNumber + 1).ToString() + "/" + (progressMaxNumber + 1).ToString();

		StopCoroutine(activeCoroutine);
		activeCoroutine = TutorialActiveSet();
		StartCoroutine(activeCoroutine);

		// Only the finger for the current step is shown; if efFingers has no entry for this step,
		// every finger is hidden.
		if (progressNumber >= 0 && progressNumber < efFingers.Length)
		{
			for (int i = 0; i < efFingers.Length; i++)
			{
				efFingers[i].gameObject.SetActive(i == progressNumber ? true : false);
			}
		}
		else
		{
			for (int i = 0; i < efFingers.Length; i++)
			{
				efFingers[i].gameObject.SetActive(false);
			}
		}

		tutorialBackCheck = false;

		switch (progressNumber)
		{
			case 0:
				ballMovePosObje.gameObject.SetActive(true);
				gaugeHitImage.gameObject.SetActive(false);
				StartCoroutine(BallMoveCheck());
				break;
			case 1:
				StartCoroutine(DirectonAngleCheck());
				break;
			case 2:
				StartCoroutine(PowerMoveCheck());
				break;
			case 3:
				StartCoroutine(CurveMoveCheck());
				break;
			case 4:
				StartCoroutine(TimingCheck());
				break;
			default:
				break;
		}
	}

	IEnumerator TutorialActiveSet()
	{
		// Hides every effect except those of the current and previous steps, shows the current
		// one, and after the optional one-second wait hides the previous one. tutorialEffects must
		// have an entry for every step up to progressMaxNumber.
		for (int i = 0; i < tutorialEffects.Length; i++)
		{
			if (i != progressNumber && i != progressNumber - 1)
			{
				tutorialEffects[i].SetActive(false);
			}
		}
		tutorialEffects[progressNumber].SetActive(true);

		if (activeFalseWait)
		{
			yield return new WaitForSeconds(1f);
			activeFalseWait = false;
		}

		if (progressNumber > 0)
		{
			tutorialEffects[progressNumber - 1].SetActive(false);
		}
	}

	/// <summary>
	/// Jumps straight to a given step. The running step coroutine is not stopped here; callers
	/// return right after calling it.
	/// </summary>
	public void TutorialBackAction(int backNumber)
	{
		tutorialBackCheck = false;
		nextTutorial = false;
		progressNumber = backNumber;
		TutorialSet();
	}

#region TutorialPerform

	IEnumerator BallMoveCheck()
	{
		// Step 0 records progress 1 only if the tutorial has never been finished; later steps
		// raise TutorialPlayNumber without this check.
		if (SaveData.TutorialEnd == 0 && SaveData.TutorialPlayNumber < 1)
		{
			SaveData.TutorialPlayNumber = 1;
		}

		nextTutorial = false;

		fingerStartPos = fingersDefaultPos[0];
		fingerEndPos = fingerEndPosEf1.localPosition;

		timeCheck = 0f;
		timeCheckMax = 2f;
		fingerMovePercent = 0.5f;
		percent = 0f;

		while (!nextTutorial)
		{
			// Passes when the ball's x is within 0.02 of the marker. The ball is then snapped
			// exactly onto the marker and locked, so later steps start from that x.
			if (Mathf.Abs(ball.transform.position.x - ballMovePosObje.position.x) <= 0.02f)
			{
				nextTutorial = true;
				ball.MoveLock = true;	
				ball.transform.position = new Vector3(ballMovePosObje.position.x, ball.transform.position.y, ball.transform.position.z);
				ballMovePosObje.gameObject.SetActive(false);
			}

			FingerMove();

			yield return null;
		}

		NextTutorial();
	}

	IEnumerator DirectonAngleCheck()
	{
		if (SaveData.TutorialPlayNumber < 2)
		{
			SaveData.TutorialPlayNumber = 2;
		}

		angleFilterParent.SetActive(true);
		efAngleCursor.SetBool("cursorEnd", false);
		efAngleCursor.Play("EF Cursor Start", 0, 0);
		gaugeHitImage.gameObject.SetActive(true);

		nextTutorial = false;

		// The end marker is placed under the angle cursor's parent while the cursor is rotated to
		// rotationZPoint, then placed back under the finger's parent, so the localPosition read
		// next is in the finger's space.
		fingerEndPosEf2.SetParent(angleCursorPosObje.parent);
		efAngleCursor.transform.eulerAngles = new Vector3(0f, 0f, rotationZPoint);
		fingerEndPosEf2.SetParent(efFingers[1].parent);

		fingerStartPos = fingersDefaultPos[1];
		fingerEndPos = fingerEndPosEf2.localPosition;

		timeCheck = 0f;
		timeCheckMax = 2f;
		fingerMovePercent = 0.5f;
		percent = 0f;

		while (!nextTutorial)
		{
			// eulerAngles.z is reported in [0, 360), so a negative target is mapped into that
			// range, e.g. -10 becomes 350.
			float checkPoint = rotationZPoint;
			if (rotationZPoint < 0f)
			{
				checkPoint = 360f + rotationZPoint;
			}
			if (Mathf.Abs(rotationParentGauge.eulerAngles.z - checkPoint) <= 2f)
			{
				nextTutorial = true;
				activeFalseWait = true;
				// Passes the cursor's screen position, taken through the canvas camera with z set
				// to 0, so the player aims at it, and then locks the direction.
				player.DirectionCheck(canvasCamera.WorldToScreenPoint(new Vector3(angleCursorPosObje.position.x, angleCursorPosObje.position.y, 0f)));
				player.DirectionAngleLock = true;
				efAngleCursor.SetBool("cursorEnd", true);
			}

			FingerMove();

			yield return null;
		}

		angleFilterParent.SetActive(false);

		NextTutorial();
	}

	IEnumerator PowerMoveCheck()
	{
		if (SaveData.TutorialPlayNumber < 3)
		{
			SaveData.TutorialPlayNumber = 3;
		}

		powerFilter.SetActive(true);
		efPowerCursor.SetBool("cursorEnd", false);
		efPowerCursor.Play("EF Cursor Start", 0, 0);
		nextTutorial = false;

		// Places the power target efPowerCursorDownPos units vertically from the angle cursor; the
		// default of -1.5 puts it 1.5 units below.
		efPowerCursor.transform.position = angleCursorPosObje.position + new Vector3(0f, efPowerCursorDownPos, 0f);

		fingerStartPos = fingerEndPosEf2.localPosition;
		fingerEndPos = efPowerCursor.transform.localPosition;

		timeCheck = 0f;
		timeCheckMax = 2f;
		fingerMovePercent = 0.5f;
		percent = 0f;

		while (!nextTutorial)
		{
			// The timing step turns these on, so they are hidden again every frame after a move
			// back to an earlier step.
			if (rotationParcentCursor.activeSelf)
			{
				rotationParcentCursor.SetActive(false);
			}
			if (rotationParcentArrow.activeSelf)
			{
				rotationParcentArrow.SetActive(false);
			}

			if (TutorialBackCheck)
			{
				break;
			}

			Vector3 gaugeBallPos = gaugeMove.GetBallRigid.transform.position;
			// The gauge ball must lie within 0.2 of the cursor on both axes, a square zone rather
			// than a circle.
			if (Mathf.Abs(gaugeBallPos.y - efPowerCursor.transform.position.y) <= 0.2f)
			{
				if (Mathf.Abs(gaugeBallPos.x - efPowerCursor.transform.position.x) <= 0.2f)
				{
					nextTutorial = true;
					activeFalseWait = true;
					efPowerCursor.SetBool("cursorEnd", true);
				}
			}

			FingerMove();

			yield return null;
		}

		// A back request restarts this same step through TutorialBackAction(2).
		if (TutorialBackCheck)
		{
			TutorialBackAction(2);
			powerFilter.SetActive(false);
			yield break;
		}

		powerFilter.SetActive(false);

		NextTutorial();
	}

	IEnumerator CurveMoveCheck()
	{
		if (SaveData.TutorialPlayNumber < 4)
		{
			SaveData.TutorialPlayNumber = 4;
		}

		curveFilter.SetActive(true);
		efCurveCursor.SetBool("cursorEnd", false);
		efCurveCursor.Play("EF Cursor Start", 0, 0);
		nextTutorial = false;

		// The curve target sits efCurverCursorMoveXPos units sideways from the power target.
		efCurveCursor.transform.position = efPowerCursor.transform.position + new Vector3(efCurverCursorMoveXPos, 0f, 0f);

		fingerStartPos = efPowerCursor.transform.localPosition;
		fingerEndPos = efCurveCursor.transform.localPosition;

		timeCheck = 0f;
		timeCheckMax = 2f;
		fingerMovePercent = 0.5f;
		percent = 0f;

		while (!nextTutorial)
		{
			if (rotationParcentCursor.activeSelf)
			{
				rotationParcentCursor.SetActive(false);
			}
			if (rotationParcentArrow.activeSelf)
			{
				rotationParcentArrow.SetActive(false);
			}

			if (TutorialBackCheck)
			{
				break;
			}

			Vector3 gaugeBallPos = gaugeMove.GetBallRigid.transform.position;
			if (Mathf.Abs(gaugeBallPos.y - efCurveCursor.transform.position.y) <= 0.2f)
			{
				if (Mathf.Abs(gaugeBallPos.x - efCurveCursor.transform.position.x) <= 0.2f)
				{
					nextTutorial = true;
					activeFalseWait = true;
					efCurveCursor.SetBool("cursorEnd", true);
				}
			}

			FingerMove();

			yield return null;
		}

		// A back request here returns to the power step, not to the curve step.
		if (TutorialBackCheck)
		{
			TutorialBackAction(2);
			curveFilter.SetActive(false);
			yield break;
		}

		curveFilter.SetActive(false);

		NextTutorial();
	}

	IEnumerator TimingCheck()
	{
		rotationParcentCursor.SetActive(true);
		rotationParcentArrow.SetActive(true);

		if (SaveData.TutorialPlayNumber < 5)
		{
			SaveData.TutorialPlayNumber = 5;
		}

		nextTutorial = false;

		bool backCurve = false;

		while (!nextTutorial)
		{
			if (TimingClearCheck)
			{
				nextTutorial = true;
				// On success, fixed throw values are written to the ball before the flow advances.
				ball.ThrowPower = 50.0f;
				ball.XthrowPower = 2.1f;
				ball.YTorque = 3.8f;
				break;
			}

			// On a miss the flow stops without advancing; only TimingMissRetryButton resumes it,
			// by going back to the power step.
			if (TutorialBackCheck)
			{
				tutorialGuideText.text = Localization.GetText("166");
				timingMissRetry.SetActive(true);
				break;
			}

			Vector3 gaugeBallPos = gaugeMove.GetBallRigid.transform.position;
			// If the gauge ball moves more than 1 unit from the curve target on either axis, the
			// curve step is restarted.
			if (!TimingClearCheck && (Mathf.Abs(gaugeBallPos.y - efCurveCursor.transform.position.y) > 1f || Mathf.Abs(gaugeBallPos.x - efCurveCursor.transform.position.x) > 1f))
			{
				backCurve = true;
			}
			if (backCurve)
			{
				break;
			}

			yield return null;
		}

		if (backCurve)
		{
			TutorialBackAction(3);
			yield break;
		}

		if (TutorialBackCheck)
		{
			yield break;
		}

		NextTutorial();
	}

	/// <summary>
	/// Moves the current step's finger from start to end in 1 s: percent is t / 2, and dividing by
	/// 0.5 gives t, so t = 0.5 puts it halfway. Lerp clamps its factor, so the finger then rests at
	/// the end until t reaches 2, when the cycle restarts.
	/// </summary>
	void FingerMove()
	{
		timeCheck += Time.deltaTime;

		percent = timeCheck / timeCheckMax;

		efFingers[progressNumber].localPosition = Vector3.Lerp(fingerStartPos, fingerEndPos, percent / fingerMovePercent);

		if (timeCheck >= timeCheckMax)
		{
			timeCheck = 0f;
		}
	}

	public void TimingMissRetryButton()
	{
		// Returns to the power step and hides the retry panel that TimingCheck showed.
		TutorialBackAction(2);
		timingMissRetry.SetActive(false);
	}

	#endregion

	/// <summary>
	/// Hides the game UI and the turn dialog and asks whether to retry the tutorial.
	/// </summary>
	public void TutorialEndCheck()
	{
		uiParent.SetActive(false);
		turnCheckDialog.SetActive(false);
		tutorialReTryCheckDialog.SetActive(true);
	}

	/// <summary>
	/// Leaves tutorial mode and starts a bot game in single-player mode by loading the Game scene.
	/// </summary>
	public void TutorialEnd()
	{
		tutorialReTryCheckDialog.SetActive(false);
		tutorialParent.SetActive(false);
		player.ThrowLock = false;
		GameController.isTutorial = false;
		GameController.BotStartFlg = true;
		GameController.isOnePersonPlay = true;
		TutorialMatchingStart();
	}

	void TutorialMatchingStart()
	{
		SceneChange.FadeInOut(SceneName.Game);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Reloads the Game scene without changing any tutorial flag.
	/// </summary>
	public void RetryTutorial()
	{
		SceneChange.FadeInOut(SceneName.Game);
	}

	public void NameRegistertionActive()
	{
		registerNameDialog.SetActive(true);
	}

	public void NameRegistration()
	{
		// Empty input is ignored and the dialog stays open; a name is saved and flushed to disk
		// before leaving.
		if (registerInputField.text.Length > 0)
		{
			SaveData.UserName = registerInputField.text;
			registerNameDialog.SetActive(false);
			PlayerPrefs.Save();
			TutorialEnd();
		}
	}

	public void NameRandom()
	{
		// Picks a random default name from the list for the current language.
		string[] creatNames = MstDatas.RandomDefaultName[(int)Language.NowLanguage];
		int createNameNumber = Random.Range(0, creatNames.Length);
		registerInputField.text = creatNames[createNameNumber];
	}

	public void DebugNext()
	{
		// Ends the current step's loop without meeting its target; in step 0 this skips the ball
		// snap and lock.
		nextTutorial = true;
	}

	public void TutorialSkip()
	{
		SaveData.TutorialEnd = 1;
		// Marks the tutorial as done, sets progress to 19, turns off both the tutorial and
		// single-player flags, and goes to the Home scene.
		SaveData.TutorialPlayNumber = 19;
		GameController.isTutorial = false;
		GameController.isOnePersonPlay = false;
		SceneChange.FadeInOut(SceneName.Home.ToString());
	}
}
