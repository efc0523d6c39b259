/*
 * Level-select asset with one LevelSetup per entry, giving sprites, year texts, flags and a custom
 * index for each level.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelSelectFile", menuName = "Level/LevelSelectData", order = 12)]
public class LevelSelectData : ScriptableObject
{
    public List<LevelSetup> levels;
}

[System.Serializable]
public class LevelSetup
{
    public Sprite inActiveYearSprite;
    public Sprite activeYearSprite;
    public Sprite smallSprite;
    public Sprite largeSprite;
    public string yearTextDetail;
    public string yearTextLevel;
    /// <summary>
    /// Header and description are hidden in the inspector but are still serialized with the asset.
    /// </summary>
    [HideInInspector]
    public string headerText;
    [HideInInspector]
    public string description;

    public bool comingSoon;
    public bool comingSoon2;
    public int customLevelIndex;
}
