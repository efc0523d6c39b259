using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SettingsDataFile", menuName = "Data/Settings", order = 1)]
public class SettingsData : ScriptableObject
{
    /// <summary>
    ///     Player want to play with music
    /// </summary>
    public bool Music = true;

    /// <summary>
    ///     Player want to play with sounds
    /// </summary>
    public bool Sounds = true;

    public float MasterVolume;
    public float MusicVolume;
    public float SFXVolume;
}
