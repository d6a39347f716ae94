/*
 * Plays the effect shown when coins or diamonds are gained. A fixed pool of movers is cloned from
 * a template once. A start call picks the sound and particles for the currency, launches the
 * movers in small batches and blocks touches with a filter. Update drives each mover until all
 * report MoveEnd, then lifts the filter. A separate FlashStart request fades the header icon in
 * and out. The object hides itself once neither the movement nor the flash is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyGetPerformance : MonoBehaviour
{
	[SerializeField]
	CurrencyPerformanceMove currencyMoveOriginal;
	[SerializeField]
	GameObject touchFilter;

	/// <summary>
	/// True from a start call until every pooled mover reports MoveEnd; while true, further start
	/// calls are ignored.
	/// </summary>
	bool performanveMove = false;

	[SerializeField]
	int modelCount = 15;
	List<CurrencyPerformanceMove> cloneList = new List<CurrencyPerformanceMove>();

	[SerializeField]
	GameObject coinStartParticle;
	[SerializeField]
	GameObject coinEndParticle;
	[SerializeField]
	GameObject diaStartParticle;
	[SerializeField]
	GameObject diaEndParticle;

	/// <summary>
	/// The start and end particles of the currency in the current run, chosen in
	/// CurrencyGetPerformanceStart and read by Update and the flash step.
	/// </summary>
	GameObject useStartParticle;
	GameObject useEndParticle;


	[SerializeField]
	Transform activePos;

	[SerializeField]
	Transform coinMoveEndPos;
	[SerializeField]
	Transform diaMoveEndPos;

	[SerializeField]
	Image headerCoinFlash;
	[SerializeField]
	Image headerDiamondFlash;
	/// <summary>
	/// flashStart is a pending request that Update consumes; flashNow stays true from then until
	/// HeaderFlash finishes, and keeps the object from hiding in the meantime.
	/// </summary>
	Image flashImage;
	bool flashStart = false;
	bool flashNow = false;

	private void Awake()
	{
		// The template is hidden so that only the clones are ever seen; each clone is a copy of
		// it.
		currencyMoveOriginal.gameObject.SetActive(false);
		for (int i = 0; i < modelCount; i++)
		{
			CurrencyPerformanceMove creatPerformance = Instantiate(currencyMoveOriginal);
			creatPerformance.transform.SetParent(transform);
			creatPerformance.transform.localScale = Vector3.one;
			cloneList.Add(creatPerformance);
		}
	}

	private void Update()
	{
		// The request is handled here rather than in FlashStart, so it begins on the next frame;
		// useEndParticle must already be set by CurrencyGetPerformanceStart.
		if (flashStart)
		{
			flashStart = false;
			flashNow = true;

			useEndParticle.SetActive(true);

			StartCoroutine(HeaderFlash());
		}

		// Only movers that have not finished are advanced each frame; the run ends once the count
		// of finished movers equals the pool size.
		if (performanveMove)
		{
			int moveEndCount = 0;
			for (int i = 0; i < cloneList.Count; i++)
			{
				if (!cloneList[i].MoveEnd)
				{
					cloneList[i].CurrencyMoveUpdate();
				}
				else
				{
					moveEndCount++;
				}
			}
			if (moveEndCount == cloneList.Count)
			{
				performanveMove = false;
				touchFilter.SetActive(false);
			}
		}
		else
		{
			// Runs the frame after movement and flash have both ended: it hides the object and its
			// particles and resets every clone, including clones left unused in a diamond run.
			if (gameObject.activeSelf && !flashNow)
			{
				gameObject.SetActive(false);
				useStartParticle.SetActive(false);
				useEndParticle.SetActive(false);

				for (int i = 0; i < cloneList.Count; i++)
				{
					cloneList[i].MoveEndAction();
				}
			}
		}
	}

	/// <summary>
	/// Fades the header image in to 0.7 alpha over 0.15 s, holds it for 0.1 s, fades it out over
	/// 0.15 s, then waits out the rest of a 1.3 s budget. That wait is 1.3 − 0.15 − 0.1 − 0.15 =
	/// 0.9 s, after which flashNow clears.
	/// </summary>
	IEnumerator HeaderFlash()
	{
		float particleWaitTime = 1.3f;

		float maxAlpha = 0.7f;
		float timeCheck = 0f;
		float maxTime = 0.15f;

		particleWaitTime -= maxTime;
		bool flash = true;
		int timeUpCount = 0;
		while (flash)
		{
			timeCheck += Time.deltaTime;

			flashImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, maxAlpha, timeCheck / maxTime));

			if (timeCheck >= maxTime)
			{
				flash = false;
				break;
			}

			timeUpCount++;
			// Stops each fade after 1000 frames even if the elapsed time never reaches maxTime.
			if (timeUpCount >= 1000)
			{
				flash = false;
				break;
			}

			yield return null;
		}
		// Sets the exact end alpha, because the last frame's Lerp value can fall short of it.
		flashImage.color = new Color(1f, 1f, 1f, maxAlpha);

		yield return new WaitForSeconds(0.1f);
		particleWaitTime -= 0.1f;

		timeCheck = 0f;
		maxTime = 0.15f;

		particleWaitTime -= maxTime;
		flash = true;
		timeUpCount = 0;
		while (flash)
		{
			timeCheck += Time.deltaTime;
			flashImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(maxAlpha, 0f, timeCheck / maxTime));
			if (timeCheck >= maxTime)
			{
				flash = false;
				break;
			}

			timeUpCount++;
			if (timeUpCount >= 1000)
			{
				flash = false;
				break;
			}

			yield return null;
		}
		flashImage.color = new Color(1f, 1f, 1f, 0f);

		// Clamps the remaining wait to zero if the budget ever goes negative.
		if (particleWaitTime <= 0f)
		{
			particleWaitTime = 0f;
		}
		yield return new WaitForSeconds(particleWaitTime);

		flashNow = false;
	}

	/// <summary>
	/// 報酬獲得Performance再生
	/// </summary>
	/// <param name="getIsCoin">獲得報酬はコインか</param>
	public void CurrencyGetPerformanceStart(bool getIsCoin)
	{
		// Re-entry is blocked only while movers are running; a start call during a flash still
		// goes ahead.
		if (performanveMove)
		{
			return;
		}
		gameObject.SetActive(true);
		touchFilter.SetActive(true);

		// All four particles are turned off first, so none from a previous coin or diamond run
		// stays visible.
		coinStartParticle.SetActive(false);
		coinEndParticle.SetActive(false);
		diaStartParticle.SetActive(false);
		diaEndParticle.SetActive(false);

		SoundName.Se useSe = SoundName.Se.SE_getcoin;
		if (!getIsCoin)
		{
			useSe = SoundName.Se.SE_getdiamond;
			useStartParticle = diaStartParticle;
			useEndParticle = diaEndParticle;
			diaEndParticle.transform.localPosition = diaMoveEndPos.localPosition;
		}
		else
		{
			useStartParticle = coinStartParticle;
			useEndParticle = coinEndParticle;
			coinEndParticle.transform.localPosition = coinMoveEndPos.localPosition;
		}

		SoundManager.PlaySe(useSe);

		useStartParticle.transform.localPosition = activePos.localPosition;
		useStartParticle.SetActive(true);

		// The flag is set after the coroutine starts; since no mover is advanced in Update before
		// this frame ends, the order has no visible effect.
		StartCoroutine(PerformanceAction(getIsCoin));

		performanveMove = true;
	}

	IEnumerator PerformanceAction(bool getIsCoin)
	{
		// Shadows the serialized field. A coin run uses the whole pool; a diamond run uses half of
		// it, rounded down, e.g. 15 clones gives 7.
		int modelCount = cloneList.Count;
		if (!getIsCoin)
		{
			modelCount = cloneList.Count / 2;
		}

		for (int i = 0; i < modelCount; i++)
		{
			// Random.Range with ints excludes 3, so the result is 0, 1 or 2. Only a 2 waits a
			// frame, so on average about one mover in three is followed by a one-frame pause,
			// which staggers their start.
			int ragCheck = Random.Range(0, 3);
			cloneList[i].MoveEnd = false;
			cloneList[i].PerformanceStartSet(getIsCoin, this);

			if (ragCheck >= 2)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// ヘッダーフラッシュ開始
	/// </summary>
	public void FlashStart(bool isCoin)
	{
		// A second request is dropped while one is pending or a flash is playing; the image colour
		// is reset only when the request is accepted.
		if (flashStart || flashNow)
		{
			return;
		}

		if (isCoin)
		{
			flashImage = headerCoinFlash;
		}
		else
		{
			flashImage = headerDiamondFlash;
		}
		flashImage.color = new Color(1f, 1f, 1f, 0f);

		flashStart = true;
	}
}
