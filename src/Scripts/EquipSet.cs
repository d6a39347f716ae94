/*
 * Loads the saved look and equipment into the player's data and then applies each piece to the
 * player. CharactorSetInitialize copies the saved head, face, body, glove, accessory and shoes
 * IDs, hair color and ball ID into PlayerParameter, so it should run before AllItemSet. AllItemSet
 * then passes each slot to ItemSet. ItemSet applies gloves, accessories, shoes and balls using
 * their saved level.
 */
#region アイテム装備化のスクリプト
using UnityEngine;

/// <summary>
/// アイテムを装備品に代入するクラス
/// </summary>
public class EquipSet : MonoBehaviour 
{
	#region セーブデータと装備番号のセット処理
	/// <summary>
	/// セーブデータと装備番号のセット処理
	/// </summary>
	public static void CharactorSetInitialize()
	{
		// The array needs at least six elements, or the writes below throw
		// IndexOutOfRangeException.
		int[] idSave = PlayerParameter.MyCharacterID;
		idSave [0] = SaveData.CharacterHeadID;
		idSave [1] = SaveData.CharacterFaceID;
		idSave [2] = SaveData.CharacterBodyID;
		idSave [3] = SaveData.GloveID;
		idSave [4] = SaveData.AccessoryID;
		idSave [5] = SaveData.ShoesID;
		PlayerParameter.MyCharacterID = idSave;

		PlayerParameter.MyHearColor = SaveData.HearColorNumber;
		PlayerParameter.MyBallID = SaveData.BallID;
    }
	#endregion

	#region アイテムのセット処理
	/// <summary>
	/// アイテムのセット処理
	/// </summary>
	public static void AllItemSet()
	{
		int[] characterID = PlayerParameter.MyCharacterID;
		for(int i = 0; i < characterID.Length; i ++)
		{
			// The slot index is cast straight to ItemType, so the array order stands for the
			// ItemType order; ItemSet does nothing for slots that are not equipment or a ball.
			ItemSet((ItemType)i, characterID [i]);
		}
		ItemSet (ItemType.Ball, PlayerParameter.MyBallID);
	}

	/// <summary>
	/// アイテムセット
	/// </summary>
	/// <param name="setItemType">使用したアイテムの種類</param>
	/// <param name="itemId">使用したアイテムのID</param>
	public static void ItemSet(ItemType setItemType, int itemId)
	{
		//装備しているかのチェック
		bool equipCheck = false;
		//ボールであるかのチェック
		bool ballCheck = false;
		if (setItemType == ItemType.Glove || setItemType == ItemType.Accessory || setItemType == ItemType.Shoes) 
		{
			equipCheck = true;
		} else if (setItemType == ItemType.Ball) 
		{
			ballCheck = true;
		}
		int itemLevel = 0;
		if (equipCheck) 
		{
			itemLevel = SaveData.EquipmentLevelLoad (itemId);
			// A saved level of 0 or below becomes 1, e.g. 0 → 1.
			if (itemLevel <= 0) 
			{
				itemLevel = 1;
			}
			PlayerSetting.EquipmentSet (itemId, itemLevel);
		} else if (ballCheck) 
		{
			itemLevel = SaveData.BallLevelLoad (itemId);
			if (itemLevel <= 0) 
			{
				itemLevel = 1;
			}
			PlayerSetting.BallSet (itemId, itemLevel);
		}

	}
	#endregion

}
#endregion
