/*
 * Serializable save records: global settings plus per-level results keyed by an int, and a
 * per-level record whose private fields are exposed through properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveData
{
    public Translator.Lang lang = Translator.Lang.en;
    public bool muteMusic = false;
    /// <summary>
    /// A new SaveData starts with no level entries and reachedLevel 1.
    /// </summary>
    public Dictionary<int, LevelSaveData> levels = new Dictionary<int, LevelSaveData>();
    public int reachedLevel = 1;
}

[Serializable]
public class LevelSaveData
{
    private int money, stars, airplanesCount;

    public LevelSaveData(int money, int stars, int airplanesCount) 
    { 
        this.money = money;
        this.stars = stars;
        this.airplanesCount = airplanesCount;
    }

    /// <summary>
    /// Score reads and writes the money field; there is no separate score value.
    /// </summary>
    public int Score { get {return money;} set { money = value; } }
    public int Stars { get { return stars; } set { stars = value; } }
    public int AirplanesCount { get {return airplanesCount;} set { airplanesCount = value; } }

}
