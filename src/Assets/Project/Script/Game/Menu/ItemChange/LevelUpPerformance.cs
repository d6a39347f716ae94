/*
 * Plays the item level-up screen. PeformanceStart records the old, new and maximum values of three
 * stats, clones the item's 3D object under this screen, shows the level one below the new one, and
 * starts two coroutines. ExpGaugeDown drains the exp gauge from full to empty over 1.5 seconds,
 * then grows the three up gauges from the old to the new values, waits, marks the show as finished
 * and closes it 20 seconds later through PeformanceEnd. TapAction is the input path: a tap before
 * the show is finished jumps every gauge and text to its final state and sets skip, so the
 * coroutine drops its waits and loops; the next tap closes the screen. Within one run,
 * PeformanceEnd does its work only once, guarded by endAction, and it destroys the clone and hides
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPerformance : MonoBehaviour
{
    //レベルアップ演出の親オブジェ
    [SerializeField]
    private Animator performanceParent;

    //レベルアップ演出のアニメーター
    [SerializeField]
    private Animator animator;

    //レベルアップアイテムの名前表示
    [SerializeField]
    private Text itemNameText;

    //レアリティアイコン
    [SerializeField]
    private Image rarityIcon;

    //レアリティアイコンの画像
    [SerializeField]
    private Sprite[] raritySprite;

    //レアリティの演出オブジェ
    [SerializeField]
    private GameObject[] rarityParticles;

    //レアリティの演出オブジェ親
    [SerializeField]
    private GameObject rarityParticleParent;

    //ゲージが回ってる時の演出オブジェ
    [SerializeField]
    private GameObject[] gaugeParticles;

    //レベル表示背景
    [SerializeField]
    Image levelImage;

    //レベル数値文字
    [SerializeField]
    Text levelText;

    //マックスレベルの時の'-'
    [SerializeField]
    Image levelMaxImage;

    //経験値ゲージ
    [SerializeField]
    Image expGauge;

    //経験値全体
    [SerializeField]
    Text expText;

    //描画用の3Dオブジェ親
    [SerializeField]
    Transform objeParent;

    //パワーゲージ
    [SerializeField]
    Image powerGauge;

    //カーブゲージ
    [SerializeField]
    Image curveGauge;

    //コントロールゲージ
    [SerializeField]
    Image controlGauge;

    //パワーゲージの加算時に表示するやつ
    [SerializeField]
    Image powerGaugeUP;

    //カーブゲージの加算時に表示するやつ
    [SerializeField]
    Image curveGaugeUp;

    //コントロールゲージの加算時に表示するやつ
    [SerializeField]
    Image controlGaugeUp;

    //上昇アイコン
    [SerializeField]
    Image powerUpIcon;

    //上昇アイコン
    [SerializeField]
    Image curveUpIcon;

    //上昇アイコン
    [SerializeField]
    Image controlUpIcon;

    //アイテムの3Dオブジェをクローンして記録しておく。
    Transform cloneObje;

    //アイテムレベルアップに使った量
    int useExp;

    //経験値表示コルーチン格納用
    IEnumerator gaugeDownCoroutine;

    //タッチしてスキップ機能用
    bool skip;
    //次のタッチで終了できるようにするやつ
    bool performanceEnd;

    //前のデータ、パワー
    float oldPower;
    //前のデータ、カーブ
    float oldCurve;
    //前のデータ、コントロール
    float oldControl;
    //後のデータ、パワー
    float power;
    //後のデータ、カーブ
    float curve;
    //後のデータ、コントロール

    float control;
    //最大値、パワー
    float powerMax;
    //最大値、カーブ
    float curveMax;
    //最大値、コントロール
    float controlMax;

    //演出のアニメーション終了
    bool endAction;
    //レベルのやつ
    int level;
    //スキップした時にSEを片方止める
    bool skipSoundPlay;

    /// <summary>
    /// level is the level after the raise, and rarity must be a valid index into raritySprite. The
    /// three up flags only switch the arrow icons; the gauge motion comes from the numeric values
    /// alone.
    /// </summary>
    public void PeformanceStart(string itemName, int rarity,int level, Transform insObje, int useExp,
        float oldPower, float power, float powerMax, float oldCurve, float curve, float curveMax,
        float oldControl, float control, float controlMax, bool powerUp, bool curveUp, bool controlUp)
    {

        //アニメーションの自動再生を消して
        performanceParent.enabled = false;
        //終了チェックを未完了にして
        endAction = false;
        //スキップのチェックも未チェックにして
        skip = false;
        //パフォーマンスのチェックも未チェックにして
        performanceEnd = false;
        //使用経験値を記録
        this.useExp = useExp;
        //レベル表示を表示させて、マックスの表示を消して
        levelImage.gameObject.SetActive(true);
        levelText.gameObject.SetActive(true);
        levelMaxImage.gameObject.SetActive(false);
        //名前の表示を変更して
        itemNameText.text = itemName.ToString();
        //１レベルダウンした状態から上げるからマイナスしてる
        levelText.text = (level - 1).ToString();
        // The gauge effect at index 1 is lit during the drain; every gauge effect is switched off
        // after the drain or on a skip.
        gaugeParticles[1].SetActive(true);

        //前と後の比較を行うための記録
        this.oldPower = oldPower;
        this.oldCurve = oldCurve;
        this.oldControl = oldControl;
        this.power = power;
        this.curve = curve;
        this.control = control;
        this.powerMax = powerMax;
        this.curveMax = curveMax;
        this.controlMax = controlMax;


        // Stored for LevelUpText, which runs later, either from the animator relay or on a skip.
        this.level = level;

        //レアリティの表示
        rarityIcon.sprite = raritySprite[rarity];

        //レアリティの表示演出を切り替えて（同時にアクティブしてるやつがあったから）
        for (int i = 0; i < rarityParticles.Length; i++)
        {
            // Only the effect whose index equals rarity stays active; all the others are switched
            // off.
            rarityParticles[i].SetActive(rarity == i);
        }
        

        //強化画面で使用しているアイテム本体をコピーして
        cloneObje = Instantiate(insObje);

        //そのアイテム本体にスケールを合わせつつ、親として登録して
        cloneObje.SetParent(objeParent);
        // Reset after parenting so the clone sits at the origin of objeParent at unit scale,
        // whatever transform the source had.
        cloneObje.localScale = Vector3.one;
        cloneObje.localPosition = Vector3.zero;

        //ゲージ表示を前に表示していた値に調整
        GaugeAction.GaugeFilAamout(oldPower, powerMax, powerGauge);
        GaugeAction.GaugeFilAamout(oldCurve, curveMax, curveGauge);
        GaugeAction.GaugeFilAamout(oldControl, controlMax, controlGauge);

        // The up gauges start equal to the base gauges. Only they move in the second loop of
        // ExpGaugeDown, so the gap between the two gauges shows the change.
        GaugeAction.GaugeFilAamout(oldPower, powerMax, powerGaugeUP);
        GaugeAction.GaugeFilAamout(oldCurve, curveMax, curveGaugeUp);
        GaugeAction.GaugeFilAamout(oldControl, controlMax, controlGaugeUp);

        //パラメーターが上がるか下がるかを記録
        powerUpIcon.gameObject.SetActive(powerUp);
        curveUpIcon.gameObject.SetActive(curveUp);
        controlUpIcon.gameObject.SetActive(controlUp);

        //ゲージは満タンからただ下がるだけなので、前のゲージの情報もこの時は不要
        expGauge.fillAmount = 1;
        // For example, with useExp 300 the text starts at "300/300" and counts down to "0/300".
        expText.text = useExp.ToString() + "/" + useExp.ToString();
       //アニメバグるから先に表示状態にしている
        this.gameObject.SetActive(true);

        levelMaxImage.gameObject.SetActive(false);


        //演出でレベルアップの音が鳴る
        SoundManager.PlaySe(SoundName.Se.SE_levelup);

        //Se終了する時間を掛けておいて
        skipSoundPlay = true;
        // SkipSeOff clears skipSoundPlay after 5 seconds. Only a skip inside that window swaps the
        // level-up sound for the second one.
        StartCoroutine(SkipSeOff());

        //そのうえでコルーチン実行
        gaugeDownCoroutine = ExpGaugeDown();
        // Kept in a field so PeformanceEnd can stop this coroutine if the screen closes while it
        // is still running.
        StartCoroutine(gaugeDownCoroutine);

        
    }

    /// <summary>
    /// 経験値を次第に減らすための。多分演出といっていい
    /// </summary>
    IEnumerator ExpGaugeDown()
    {
        //スキップモードに入ってたらキャンセルさせる
        if (!skip)
        {
            // Two-second pause before the drain, unless a skip has already happened.
            yield return new WaitForSeconds(2f);
        }

        //最大値を1.5秒に
        float maxTime = 1.5f;
        //このタイムにマックスタイムの値を入れて、ちょっとずつ減らしていく
        float timeCheck = maxTime;

        //タイムアウトのルーチン対策
        int timeOutCheck = 0;
        //タイムチェックが０まで下がるころにはスキップしていたら強制終了
        while (timeCheck >= 0)
        {
            // The 1000-frame cap bounds the loop. A skip breaks out at once and leaves the final
            // values to ExpGaugeSkip.
            if (timeOutCheck >= 1000 || skip)
            {
                break;
            }

            //毎フレームデルタを引いて、減ったのを割合に直す
            timeCheck -= Time.deltaTime;
            float parcent = 0;
            // Fraction of time left: 0.75 s remaining out of 1.5 gives 0.5, so with useExp 300 the
            // text reads "150/300". The floor at 0 stops the last frame from going negative.
            parcent = timeCheck / maxTime;
            if (parcent < 0)
            {
                parcent = 0;
            }
            //経験値の表示に反映
            expText.text = ((int)(useExp * parcent)).ToString() + "/" + useExp.ToString();

            parcent = Mathf.Clamp(parcent, 0, 1);
            GaugeAction.GaugeFilAamout(timeCheck, maxTime, expGauge);

            yield return null;
            timeOutCheck++;
        }

        //スキップでこの待ちはすっ飛ばす
        if (!skip)
        {
            // Half-second pause between the drain and the stat growth, unless skipped.
            yield return new WaitForSeconds(0.5f);
        }

        //ゲージがループするエフェクトを非表示にして
        for (int i = 0; i < gaugeParticles.Length; i++)
        {
            gaugeParticles[i].SetActive(false);
        }

        //ゲージが増えてくだけだからタイムに値は入れずに、そのままループを始めてる
        timeOutCheck = 0;
        // Second phase: it counts up from 0 to 1.5 seconds to grow the stat gauges.
        timeCheck = 0;
        while (timeCheck <= maxTime)
        {
            if (timeOutCheck >= 1000 || skip)
            {
                break;
            }

            //毎フレームデルタを加えて、増えた量を割合に直す
            timeCheck += Time.deltaTime;
            float parcent = 0;
            parcent = timeCheck / maxTime;
            parcent = Mathf.Clamp(parcent, 0, 1);

            //（後の値の現在の割合）*（現在の時間割合）
            GaugeAction.GaugeFilAamout(oldPower +(power - oldPower) * parcent, powerMax, powerGaugeUP);
            GaugeAction.GaugeFilAamout(oldCurve + (curve - oldCurve) * parcent, curveMax, curveGaugeUp);
            GaugeAction.GaugeFilAamout(oldControl + (control - oldControl) * parcent, controlMax, controlGaugeUp);

            yield return null;
            timeOutCheck++;
        }

        //スキップでこの待ちはすっ飛ばす
        if (!skip)
        {
            // Four-second hold on the result, unless skipped.
            yield return new WaitForSeconds(4f);
        }
        //演出が終わって、スキップ不要な時間に入ったことを結果を書き出して
        performanceEnd = true;

        //しばらく待ってから演出を自動で終了させる
        yield return new WaitForSeconds(20f);
        // Once performanceEnd is set, a tap closes the screen at once; without a tap, it closes by
        // itself after 20 seconds.
        StartCoroutine(PeformanceEnd());
    }

    /// <summary>
    /// スキップした時に連続でSeが鳴ると五月蠅いので、時間を開けてるだけ
    /// </summary>
    /// <returns></returns>
    IEnumerator SkipSeOff()
    {
        // After this point, a skip no longer swaps the sounds.
        yield return new WaitForSeconds(5f);
        skipSoundPlay = false;
    }

    /// <summary>
    /// タッチした時とかにゲージ演出をスキップする
    /// </summary>
    void ExpGaugeSkip()
    {
        // Puts the exp display straight into its end state, "0/useExp" with an empty gauge, and
        // shows the rarity effect parent.
        expText.text = "0/" + useExp.ToString();
        expGauge.fillAmount = 0;

        rarityParticleParent.SetActive(true);

        //ゲージがループするエフェクトを非表示にして
        for (int i = 0; i < gaugeParticles.Length; i++)
        {
            gaugeParticles[i].SetActive(false);
        }
    }

    //ゲージの量をスキップした時に表示を同じようにする
    void StatusGaugeSkip()
    {
        // Jumps the up gauges to the new values that the second loop would have reached.
        GaugeAction.GaugeFilAamout(power, powerMax, powerGaugeUP);
        GaugeAction.GaugeFilAamout(curve, curveMax, curveGaugeUp);
        GaugeAction.GaugeFilAamout(control, controlMax, controlGaugeUp);
    }

    /// <summary>
    /// 演出をしてから、演出オブジェの非表示まで
    /// </summary>
    IEnumerator PeformanceEnd()
    {
        //演出終了したら何も行わないように調整しておく
        if (endAction)
        {
            // endAction makes later calls, whether from a tap or from the 20-second timer, return
            // at once after the first one.
            yield break;
        }

        //レアリティの演出を非表示にして
        for (int i = 0; i < rarityParticles.Length; i++)
        {
            rarityParticles[i].SetActive(false);
        }

        //終了の動作に入ったのでアクションを返して
        endAction = true;

        // The parent animator is enabled only to play the close animation from its start. It is
        // disabled again half a second later.
        performanceParent.enabled = true;
        performanceParent.Play("Performance Close", 0, 0f);

        yield return new WaitForSeconds(0.5f);
        performanceParent.enabled = false;

        //経験値表示中ならコルーチンを止める
        StopCoroutine(gaugeDownCoroutine);

        // Only the clone from this run is destroyed; the source object passed to PeformanceStart
        // is left alone.
        if (cloneObje != null)
        {
            //クローンしたオブジェを消す
            Destroy(cloneObje.gameObject);
        }
        //演出用のオブジェを非表示
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 暗転中にレベルの表示を変更
    /// </summary>
    public void LevelUpText()
    {
        //マックスレベルならマックス表示、以外は普通に表示
        if (level >= MstDatas.MaxLevel)
        {
            // At or above MstDatas.MaxLevel the number is replaced by the max image. Otherwise the
            // stored new level is shown, for example 4 after the start displayed 3.
            levelImage.gameObject.SetActive(false);
            levelText.gameObject.SetActive(false);
            levelMaxImage.gameObject.SetActive(true);
        }
        else
        {
            levelImage.gameObject.SetActive(true);
            levelText.gameObject.SetActive(true);
            levelMaxImage.gameObject.SetActive(false);

            levelText.text = (level).ToString();
        }
    }


    /// <summary>
    /// 演出がスキップ可能なチェックに入ったときに
    /// </summary>
    public void TapAction()
    {
        // A tap before the show is finished skips to the end state and marks it as finished. Any
        // tap after that, including the second tap after a skip, closes the screen.
        if (!performanceEnd)
        {
            if (skip)
            {
                return;
            }
            // Jumps the level-up animation on layer 0 to normalized time 1, its last frame.
            animator.Play("Item Levelup", 0, 1);
            ExpGaugeSkip();
            LevelUpText();
            // Set so that ExpGaugeDown, on its next frame, breaks out of its loops and skips its
            // remaining waits.
            skip = true;
            StatusGaugeSkip();
            performanceEnd = true;
            if (skipSoundPlay)
            {
                // Within the first 5 seconds, the level-up sound that is playing is cut and the
                // second one is played. Clearing skipSoundPlay keeps this from repeating.
                SoundManager.StopSe(SoundName.Se.SE_levelup.ToString());
                SoundManager.PlaySe(SoundName.Se.SE_levelup2);
                skipSoundPlay = false;
            }
        }
        else
        {
            StartCoroutine(PeformanceEnd());
        }
    }
}
