/*
 * Shows a ball's pond value and animates three stat gauges for the player's equipment: power,
 * curve and control. Each select method reloads the four slots' stats from PlayerParameter and
 * adds up the three slots not being chosen. It then starts one coroutine that fills a base gauge
 * with that sum and slides an add gauge toward the sum plus the candidate's values. Only one gauge
 * coroutine runs at a time, and the add gauges' last targets are kept as the starting point of the
 * next slide. AllCheck draws the current totals with no candidate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//選手パラメータ表示クラス
public class PlayerStatusCheck : MonoBehaviour
{
    //============================================
    //各パーツパラメータ

    float glovePower;
    float gloveCurve;
    float gloveControl;

    float accessoryPower;
    float accessoryCurve;
    float accessoryControl;

    float shoesPower;
    float shoesCurve;
    float shoesControl;

    float ballPower;
    float ballCurve;
    float ballControl;

    //============================================
    [SerializeField]
    private Text pondText;

    [SerializeField]
    private Image powerGauge;
    [SerializeField]
    private Image curveGauge;
    [SerializeField]
    private Image controlGauge;

    [SerializeField]
    private Image powerAddGauge;
    [SerializeField]
    private Image curveAddGauge;
    [SerializeField]
    private Image controlAddGauge;

    //============================================

    IEnumerator gaugeMoveCoroutine;

    /// <summary>
    /// These hold the add-gauge fills reached when the last animation finished. A stopped run
    /// leaves them unchanged, and a value of 0 makes the next run start from the base fill.
    /// </summary>
    float oldPowerAddPercent;
    float oldCurveAddPercent;
    float oldControlAddPercent;

    //============================================
    //大源AllCheckがボール設定時の初期関数という前提のため

    public void AllCheck()
    {
        // The pond shown here comes from the currently equipped ball ID.
        PondCheck();

        //HaveStatuUpdateを読んでいないのは、MyParameterCheckでやっているから
        AllParaCheck();
    }

    //グローブ選択時のパラメータチェック処理
    public void GloveSelectParaCheck(float gloveaAddPower, float gloveAddCurve, float gloveAddControl)
    {
        // The cached slot stats must be reloaded before the sums below, otherwise the sums would
        // use values from an earlier call.
        HaveStatuUpdate();

        PondCheck();

        //記録されているステータスの備考
        float beforePower = accessoryPower + shoesPower + ballPower;
        float beforeCurve = accessoryCurve + shoesCurve + ballCurve;
        float beforeControl = accessoryControl + shoesControl + ballControl;

        // Stopping the running animation first keeps two coroutines from writing to the same
        // gauges at once.
        if (gaugeMoveCoroutine != null)
        {
            StopCoroutine(gaugeMoveCoroutine);
        }

        // The glove slot is left out of the sums, so the add gauge shows the total with the
        // candidate glove in place of the equipped one. Example: accessory 2 + shoes 3 + ball 1 =
        // 6 power, so the base fill is 6 / 15 = 0.4. A glove adding 3 moves the add gauge to 9 /
        // 15 = 0.6.
        gaugeMoveCoroutine = StatusDifferenceGaugeMove
            (beforePower,
            gloveaAddPower, 15, powerGauge, powerAddGauge,
            beforeCurve,
            gloveAddCurve, 15, curveGauge, curveAddGauge,
            beforeControl,
            gloveAddControl, 15, controlGauge, controlAddGauge);

        StartCoroutine(gaugeMoveCoroutine);
    }

    public void AcceSelectParaCheck(float acceAddPower, float acceAddCurve, float acceAddControl)
    {
        HaveStatuUpdate();

        PondCheck();

        // This follows the glove case, but the accessory slot is the one left out of the sums.
        float beforePower = glovePower + shoesPower + ballPower;
        float beforeCurve = gloveCurve + shoesCurve + ballCurve;
        float beforeControl = gloveControl + shoesControl + ballControl;

        if (gaugeMoveCoroutine != null)
        {
            StopCoroutine(gaugeMoveCoroutine);
        }

        gaugeMoveCoroutine = StatusDifferenceGaugeMove
            (beforePower,
            acceAddPower, 15, powerGauge, powerAddGauge,
            beforeCurve,
            acceAddCurve, 15, curveGauge, curveAddGauge,
            beforeControl,
            acceAddControl, 15, controlGauge, controlAddGauge);

        StartCoroutine(gaugeMoveCoroutine);
    }

    public void ShoesSelectParaCheck(float shoesAddPower, float shoesAddCurve, float shoesAddControl)
    {
        HaveStatuUpdate();

        PondCheck();

        // Here the shoes slot is the one left out of the sums.
        float beforePower = glovePower + accessoryPower + ballPower;
        float beforeCurve = gloveCurve + accessoryCurve + ballCurve;
        float beforeControl = gloveControl + accessoryControl + ballControl;

        if (gaugeMoveCoroutine != null)
        {
            StopCoroutine(gaugeMoveCoroutine);
        }

        gaugeMoveCoroutine = StatusDifferenceGaugeMove
            (beforePower,
            shoesAddPower, 15, powerGauge, powerAddGauge,
            beforeCurve,
            shoesAddCurve, 15, curveGauge, curveAddGauge,
            beforeControl,
            shoesAddControl, 15, controlGauge, controlAddGauge);

        StartCoroutine(gaugeMoveCoroutine);
    }

    public void BallSelectParaCheck(float ballAddPower, float ballAddCurve, float ballAddControl, int pond)
    {
        HaveStatuUpdate();

        // Unlike the other selectors, the pond shown comes from the candidate ball passed in, not
        // from the equipped one.
        PondSet(pond);

        float beforePower = glovePower + accessoryPower + shoesPower;
        float beforeCurve = gloveCurve + accessoryCurve + shoesCurve;
        float beforeControl = gloveControl + accessoryControl + shoesControl;

        if (gaugeMoveCoroutine != null)
        {
            StopCoroutine(gaugeMoveCoroutine);
        }

        gaugeMoveCoroutine = StatusDifferenceGaugeMove
            (beforePower,
            ballAddPower, 15, powerGauge, powerAddGauge,
            beforeCurve,
            ballAddCurve, 15, curveGauge, curveAddGauge,
            beforeControl,
            ballAddControl, 15, controlGauge, controlAddGauge);

        StartCoroutine(gaugeMoveCoroutine);
    }

    //============================================
    //Private

    private void HaveStatuUpdate()
    {
        glovePower = PlayerParameter.GlovePower;
        gloveCurve = PlayerParameter.GloveCurve;
        gloveControl = PlayerParameter.GloveControl;

        accessoryPower = PlayerParameter.AccessoryPower;
        accessoryCurve = PlayerParameter.AccessoryCurve;
        accessoryControl = PlayerParameter.AccessoryControl;

        shoesPower = PlayerParameter.ShoesPower;
        shoesCurve = PlayerParameter.ShoesCurve;
        shoesControl = PlayerParameter.ShoesControl;

        ballPower = PlayerParameter.BallPower;
        ballCurve = PlayerParameter.BallCurve;
        ballControl = PlayerParameter.BallControl;
    }

    //=============================================

    private void AllParaCheck()
    {
        // Elements 0, 1 and 2 are read as power, curve and control. With an addition of 0, the add
        // gauge settles on the same fill as the base gauge.
        float[] allCheck = PlayerParameter.MyParameterCheck;

        if (gaugeMoveCoroutine != null)
        {
            StopCoroutine(gaugeMoveCoroutine);
        }

        gaugeMoveCoroutine = StatusDifferenceGaugeMove
            (allCheck[0],
            0, 15, powerGauge, powerAddGauge,
            allCheck[1],
            0, 15, curveGauge, curveAddGauge,
            allCheck[2],
            0, 15, controlGauge, controlAddGauge);

        StartCoroutine(gaugeMoveCoroutine);
    }

    /// <summary>
    /// Takes a base value, the candidate's addition, a maximum and two gauges for each stat. The
    /// base gauges are set at once, and the add gauges slide toward their targets frame by frame.
    /// </summary>
    private IEnumerator StatusDifferenceGaugeMove
        (float powerCheckPara, float powerAddPara, float powerMaxPara, Image powerCheckGauge, Image powerAddGauge,
         float curveCheckPara, float curveAddPara, float curveMaxPara, Image curveCheckGauge, Image curveAddGauge,
         float controlCheckPara, float controlAddPara, float controlMaxPara, Image controlCheckGauge, Image controlAddGauge)
    {
        float powerCheckParcent = 0;
        powerCheckParcent = powerCheckPara / powerMaxPara;
        // Clamping keeps each fill in 0..1 even when a sum goes above the maximum or below zero.
        // For example, 18 / 15 = 1.2 is clamped to 1.
        powerCheckParcent = Mathf.Clamp(powerCheckParcent, 0, 1);

        float curveCheckParcent = 0;
        curveCheckParcent = curveCheckPara / curveMaxPara;
        curveCheckParcent = Mathf.Clamp(curveCheckParcent, 0, 1);

        float controlCheckParcent = 0;
        controlCheckParcent = controlCheckPara / controlMaxPara;
        controlCheckParcent = Mathf.Clamp(controlCheckParcent, 0, 1);

        powerCheckGauge.fillAmount = powerCheckParcent;
        curveCheckGauge.fillAmount = curveCheckParcent;
        controlCheckGauge.fillAmount = controlCheckParcent;


        // A stored start of exactly 0, as on the first run, is replaced by the base fill. The add
        // gauge then grows from the base bar instead of from empty.
        if (oldPowerAddPercent == 0)
        {
            oldPowerAddPercent = powerCheckParcent;
        }
        if (oldCurveAddPercent == 0)
        {
            oldCurveAddPercent = curveCheckParcent;
        }
        if (oldControlAddPercent == 0)
        {
            oldControlAddPercent = controlCheckParcent;
        }

        float powerAddParcent = (powerCheckPara + powerAddPara) / powerMaxPara;
        powerAddParcent = Mathf.Clamp(powerAddParcent, 0, 1);

        float curveAddParcent = (curveCheckPara + curveAddPara) / curveMaxPara;
        curveAddParcent = Mathf.Clamp(curveAddParcent, 0, 1);

        float controlAddParcent = (controlCheckPara + controlAddPara) / controlMaxPara;
        controlAddParcent = Mathf.Clamp(controlAddParcent, 0, 1);



        bool gaugeMove = true;
        float checkTime = 0;
        // The slide lasts 0.2 seconds of frame time, about 12 frames at 60 frames per second, and
        // timeParcent reaches 1 on the last of them.
        float maxCheckTime = 0.2f;
        float timeParcent = 0;

        int timeUpCount = 0;
        while (gaugeMove)
        {
            checkTime += Time.deltaTime;
            timeParcent = checkTime / maxCheckTime;

            powerAddGauge.fillAmount = Mathf.Lerp(oldPowerAddPercent, powerAddParcent, timeParcent);
            curveAddGauge.fillAmount = Mathf.Lerp(oldCurveAddPercent, curveAddParcent, timeParcent);
            controlAddGauge.fillAmount = Mathf.Lerp(oldControlAddPercent, controlAddParcent, timeParcent);

            if (timeParcent >= 1)
            {
                gaugeMove = false;
                break;
            }

            timeUpCount++;
            // After 1000 frames the loop sets the final fills and stops. This bounds the run when
            // Time.deltaTime stays at or near zero, for example while the time scale is 0.
            if (timeUpCount >= 1000)
            {
                powerAddGauge.fillAmount = powerAddParcent;
                curveAddGauge.fillAmount = curveAddParcent;
                controlAddGauge.fillAmount = controlAddParcent;

                gaugeMove = false;
                break;
            }

            yield return null;
        }

        // After the loop, the gauges are set exactly to their targets, and those targets are
        // stored as the starting point for the next run.
        powerAddGauge.fillAmount = powerAddParcent;
        curveAddGauge.fillAmount = curveAddParcent;
        controlAddGauge.fillAmount = controlAddParcent;

        oldPowerAddPercent = powerAddParcent;
        oldCurveAddPercent = curveAddParcent;
        oldControlAddPercent = controlAddParcent;
    }

    //============================================
    //Pond

    private void PondCheck()
    {
        int selectBallID = PlayerParameter.MyBallID;
        // Ball IDs start at 1 while BallMsts starts at 0, so ID 1 reads element 0.
        int pond = MstDatas.BallMsts[selectBallID - 1].pond;
        PondSet(pond);
    }

    private void PondSet(int pond)
    {
        pondText.text = pond.ToString();
    }
}
