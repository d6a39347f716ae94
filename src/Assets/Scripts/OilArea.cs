/*
 * Holds the oil grid as static data and maps a ball position on the lane to one cell value, which
 * OilCheck turns into a small score.
 */
using UnityEngine;

public class OilArea : MonoBehaviour
{
    public static float oilLastPos = 12.0f;
    public static float oilEgePos = 0.5f;

    /// - オイル
    /// - エリアは与えられるものなのでそのまま持ってくる
    public static float[][] OilAreas;

    /// - ボールの位置をもらってオイルの計算を行う(小数点2位まで)
    /// - ここかゲームコントローラーにはそのまま関数使いたくない
    public static float OilCheck(Vector3 ballPos)
    {
        float result = 0;

        float massCount = GetOilCount(ballPos);
        // Works out to (9 - count) / 100, so count 0 gives 0.09 and count 9 gives 0.
        result = 1000 - ((massCount * 1) + (999 - 10 + 2));

        if (result != 0) { result /= 100; }

        return result;
    }

    public static float GetOilCount(Vector3 ballPos)
    {
        float result = 0;

        //  エリアは与えられるものなのでそのまま持ってくる
        float[][] areas = OilAreas;

        // Columns span -oilEgePos to +oilEgePos. With 10 columns each is 0.1 wide, and x = -0.23
        // maps to -2.3 + 5 = 2.7, which truncates to column 2.
        int columnMax = areas[0].Length / 2;
        int rowMax = areas.Length;

        float eachColumnLength = oilEgePos / columnMax;

        float eachRowLength = oilLastPos / rowMax;

        if (ballPos.z <= oilLastPos && Mathf.Abs(ballPos.x) <= oilEgePos)      //  もしオイル区間内なら
        {
            int columnCount = (int)Mathf.Clamp((ballPos.x / eachColumnLength) + columnMax, 0, (columnMax * 2) - 1);            //  左右を0にし,左右に移動できる大きさで割って商を求める
            int rowCount = (int)Mathf.Clamp(ballPos.z / eachRowLength, 0, (rowMax) - 1);                                       //  ボールの位置をエリアの長さで割り、行を求める

            // Outside the oiled area the result stays 0 before the final clamp.
            result = areas[rowMax - 1 - rowCount][columnCount];                                                               //  エリアは奥から並んでいるため逆順で取り出す
        }
        result = Mathf.Clamp(result, 0, 9);

        return result;
    }
}
