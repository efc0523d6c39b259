/*
 * Settings page whose music and sound toggles are set from the stored settings in Awake. Setting
 * isOn runs any onValueChanged listeners already attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class globalSettingsUIMenuModal : MonoBehaviour
{
    public Toggle MusicToggle;
    public Toggle SoundsToggle;

    void Awake()
    {
        MusicToggle.isOn = globalUIManager.instance.SettingsData.Music;
        SoundsToggle.isOn = globalUIManager.instance.SettingsData.Sounds;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
