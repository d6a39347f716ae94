/*
 * Turns an equipment or ball master entry plus a level into four stat values (power, curve,
 * control, imagination) and hands them to PlayerParameter. Each stat is kept in the master record
 * as one comma-separated string with a value per level. The methods split that string, require at
 * least MaxLevel entries, and parse the entry at level - 1. EquipmentSet gathers all four stats
 * before writing them to the glove, accessory or shoes slot picked by the item type, while BallSet
 * writes each stat as soon as it parses. Both finish with PlayerParameter.MyParameterSet so the
 * combined parameters are rebuilt.
 */
using UnityEngine;

public class PlayerSetting : MonoBehaviour
{
	/// <summary>
	/// IDs and levels are both 1-based: equipmentID 1 reads EquipmentsMsts[0], and level 1 reads
	/// the first comma-separated entry. level - 1 must fall inside each split array, or the
	/// indexing throws.
	/// </summary>
	public static void EquipmentSet(int equipmentID, int level)
	{
		int MstID = equipmentID - 1;

		//現在のレベルをstratLevel分引いたものを代入
		int nowLevel = level - 1;

		//先にどんな種類の装備かを代入しておく
		ItemType itemType = MstDatas.EquipmentsMsts[MstID].itemType;

		//各パラメータ分を代入しておく
		float power = 0;
		// Each stat starts at 0 and keeps that value when its entry is empty or does not parse, so
		// the slot then receives 0 for it.
		float curve = 0;
		float control = 0;
		float imagination = 0;

		//パワーの取得
		#region Power

		//装備名.csvの該当するパワーを抜き取って別の配列に代入する
		string[] powerData = MstDatas.EquipmentsMsts[MstID].power.Split(',');

		//配列数がMaxLevel未満ならエラー
		if(powerData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("装備パワーのデータが足りません！");
			// This return comes before any PlayerParameter write, so a short list for any of the
			// four stats leaves every slot and the combined parameters unchanged.
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(powerData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れて
			float tryParsePower = 0;
			// Example with MaxLevel 3: power "10,12,15" and level 2 give index 1, entry "12", so
			// power becomes 12. TryParse uses the current culture's number format.
			if(float.TryParse(powerData[nowLevel], out tryParsePower))
			{
				power = tryParsePower;
			}
		}

		#endregion

		//カーブの取得
		#region Curve

		//装備名.csvの該当するカーブを抜き取って別の配列に代入する
		string[] curveData = MstDatas.EquipmentsMsts[MstID].curve.Split(',');

		//配列数がmaxLevel未満ならエラー
		if(curveData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("装備カーブのデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(curveData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れて
			float tryParseCurve = 0;
			if(float.TryParse(curveData[nowLevel], out tryParseCurve))
			{
				curve = tryParseCurve;
			}
		}

		#endregion

		//コントロールの取得
		#region Control

		//装備名.csvの該当するコントロールを抜き取って別の配列に代入する
		string[] controlData = MstDatas.EquipmentsMsts[MstID].control.Split(',');

		//配列がmaxLevel未満ならエラー
		if(controlData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("装備コントロールのデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(controlData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れてあげて
			float tryParseControl = 0;
			if(float.TryParse(controlData[nowLevel], out tryParseControl))
			{
				control = tryParseControl;
			}
		}

		#endregion

		//想像線の取得
		#region Imagination

		//装備名.csvの該当する想像線を抜き取って別の配列に代入する
		string[] imaginationData = MstDatas.EquipmentsMsts[MstID].imagination.Split(',');

		//配列がmaxlevel未満ならエラー
		if(imaginationData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("装備予測線のデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(imaginationData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れてあげて
			float tryParseImagination = 0;
			if(float.TryParse(imaginationData[nowLevel], out tryParseImagination))
			{
				imagination = tryParseImagination;
			}
		}

		#endregion

		//グラブ・アクセ・シューズに分けて、データベースに飛ばす
		switch (itemType)
		{
			//装備がグラブだったら、グラブの数字を入れて
			case ItemType.Glove:
				PlayerParameter.GlovePower = power;
				PlayerParameter.GloveCurve = curve;
				PlayerParameter.GloveControl = control;
				PlayerParameter.GloveImagination = imagination;
				break;

			//装備がアクセだったらアクセの数字を入れて
			case ItemType.Accessory:
				PlayerParameter.AccessoryPower = power;
				PlayerParameter.AccessoryCurve = curve;
				PlayerParameter.AccessoryControl = control;
				PlayerParameter.AccessoryImagination = imagination;
				break;

			//装備がシューズだったらシューズの数字を入れて
			case ItemType.Shoes:
				PlayerParameter.ShoesPower = power;
				PlayerParameter.ShoesCurve = curve;
				PlayerParameter.ShoesControl = control;
				PlayerParameter.ShoesImagination = imagination;
				break;

			// Any other item type stores nothing, but MyParameterSet below still runs.
			default:
				break;
		}

		//最後に装備更新したからパラメーターを再設定して
		PlayerParameter.MyParameterSet();
	}

	/// <summary>
	/// Unlike EquipmentSet, each stat is written to PlayerParameter as soon as it parses, so an
	/// empty or unparsable entry keeps the previous ball value rather than 0. A short list for a
	/// later stat returns after the earlier stats were already written, and it skips
	/// MyParameterSet.
	/// </summary>
	public static void BallSet(int ballID, int level)
	{
		int MstID = ballID - 1;

		//現在のレベルをstratLevel分引いたものを代入
		int nowLevel = level - 1;

		//各パラメーターの代入・強化はこっちから
		#region Power

		//ボール名.csvの該当するパワーを抜き取って別の配列に代入する
		string[] powerData = MstDatas.BallMsts[MstID].power.Split(',');

		//配列数がMaxLevel未満ならエラー
		if(powerData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("ボールパワーのデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(powerData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れて
			float tryParsePower = 0;
			if(float.TryParse(powerData[nowLevel], out tryParsePower))
			{
				PlayerParameter.BallPower = tryParsePower;
			}
		}

		#endregion

		#region Curve

		//ボール名.csvの該当するカーブを抜き取って別の配列に代入する
		string[] curveData = MstDatas.BallMsts[MstID].curve.Split(',');

		//配列がMaxLevel未満ならエラー
		if(curveData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("ボールカーブのデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(curveData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れて
			float tryParseCurve = 0;
			if(float.TryParse(curveData[nowLevel], out tryParseCurve))
			{
				PlayerParameter.BallCurve = tryParseCurve;
			}
		}

		#endregion

		#region Control

		//ボール名.csvの該当するコントロールを抜き取って別の配列に代入する
		string[] controlData = MstDatas.BallMsts[MstID].control.Split(',');

		//配列がMaxLevel未満ならエラー
		if(controlData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("ボールコントロールのデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(controlData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れてあげて
			float tryParseControl = 0;
			if(float.TryParse(controlData[nowLevel], out tryParseControl))
			{
				PlayerParameter.BallControl = tryParseControl;
			}
		}

		#endregion

		#region Imagination

		//ボール名.csvの該当する想像線を抜き取って別の配列に代入する
		string[] imaginationData = MstDatas.BallMsts[MstID].imagination.Split(',');

		//配列がMaxLevel未満ならエラー
		if(imaginationData.Length < MstDatas.MaxLevel)
		{
			Debug.LogError("ボール予測線のデータが足りません！");
			return;
		}
		//配列数が足りていて、項目が空文字でなければ処理
		if(!string.IsNullOrEmpty(imaginationData[nowLevel]))
		{
			//float型に変換しようとし、成功したら入れてあげて
			float tryParseImagination = 0;
			if(float.TryParse(imaginationData[nowLevel], out tryParseImagination))
			{
				PlayerParameter.BallImagination = tryParseImagination;
			}
		}

		#endregion

		//最後にパラメーターを再設定して
		PlayerParameter.MyParameterSet();
	}
}
