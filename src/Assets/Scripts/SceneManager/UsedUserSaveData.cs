/*
 * Moves save data between the static SaveData class and two parallel string lists that JsonUtility
 * can serialize. Save reads, by reflection, every public static int, float or string property with
 * a public setter. It also reads level and experience for each character, equipment and ball id.
 * Each value is stored as invariant-culture text. Load overwrites the lists from JSON and writes
 * each entry back, either to the property of the same name or through a SaveData method named
 * after the key's letters plus Record. UsedUserSaveData holds one lazily created shared
 * UserSaveData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 引き継ぎでサーバーに送るセーブデータ
/// </summary>
public class UsedUserSaveData
{
    private static UsedUserSaveData instance;
    public static UsedUserSaveData Instance => instance ?? (instance = new UsedUserSaveData());

    public UserSaveData userSaveData = new UserSaveData();
}

[Serializable]
public class UserSaveData
{
    public List<string> keys = new List<string>();
    public List<string> values = new List<string>();

    /// <summary>SaveDataの今の値(数値・文字列と各アイテムのレベル・経験値)を取り込む</summary>
    public void Save()
    {
        keys.Clear();
        values.Clear();
        foreach (var property in typeof(SaveData).GetProperties(BindingFlags.Public | BindingFlags.Static))
        {
            // Skips read-only properties and those with a non-public setter, so only values that
            // Load can write back are saved.
            if (property.SetMethod == null || !property.SetMethod.IsPublic) continue;
            if (property.PropertyType != typeof(int) && property.PropertyType != typeof(float) && property.PropertyType != typeof(string)) continue;
            Add(property.Name, property.GetValue(null));
        }
        // Ids run from 1 to the master table length; with 3 characters this adds CharacterLevel1
        // to CharacterLevel3 and CharacterExp1 to CharacterExp3.
        for (int id = 1; id <= MstDatas.CharacterMsts.Length; id++)
        {
            Add("CharacterLevel" + id, SaveData.CharacterLevelLoad(id));
            Add("CharacterExp" + id, SaveData.CharacterExpLoad(id));
        }
        for (int id = 1; id <= MstDatas.EquipmentsMsts.Length; id++)
        {
            Add("EquipmentLevel" + id, SaveData.EquipmentLevelLoad(id));
            Add("EquipmentExp" + id, SaveData.EquipmentExpLoad(id));
        }
        for (int id = 1; id <= MstDatas.BallMsts.Length; id++)
        {
            Add("BallLevel" + id, SaveData.BallLevelLoad(id));
            Add("BallExp" + id, SaveData.BallExpLoad(id));
        }
    }

    private void Add(string key, object value)
    {
        keys.Add(key);
        // Invariant culture keeps a float such as 1.5 as "1.5" even on a device whose locale uses
        // a decimal comma, so Load parses it back the same way.
        values.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    /// <summary>引き継いだデータ(ToJSONの形)をSaveDataに書き戻す、端末の通信用IDはそのまま</summary>
    public void Load(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
        // The shorter of the two lists bounds the loop, so a key or value without a partner is
        // ignored.
        for (int i = 0; i < keys.Count && i < values.Count; i++)
        {
            var property = typeof(SaveData).GetProperty(keys[i], BindingFlags.Public | BindingFlags.Static);
            if (property != null)
            {
                // Generated ids are saved but never restored, so the device keeps its own ids.
                if (property.Name != nameof(SaveData.GenerateId) && property.Name != nameof(SaveData.OldGenerateId))
                    property.SetValue(null, Convert.ChangeType(values[i], property.PropertyType, CultureInfo.InvariantCulture));
                continue;
            }
            // Strips trailing digits: "BallExp12" gives "BallExp", calls BallExpRecord(12, value
            // as int); if no such method exists, the null-conditional skips the call and its
            // arguments.
            string name = keys[i].TrimEnd("0123456789".ToCharArray());
            typeof(SaveData).GetMethod(name + "Record", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { int.Parse(keys[i].Substring(name.Length)), int.Parse(values[i]) });
        }
    }

    public string ToJSON()
    {
        return JsonUtility.ToJson(this);
    }
}
