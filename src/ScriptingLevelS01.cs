/*
 * Level script that puts one icon per allowed airplane in the status bar. Each FillIcon call turns
 * the next icon red and plays an error sound; when the count reaches airplaneLimit it ends the
 * level through EndOfLevelSpecial.
 */
using UI.Canvas.GameUI;
using UI.Modals;
using UnityEngine;
using UnityEngine.UI;

public class ScriptingLevelS01 : LevelScripting
{
    public int airplaneLimit = 3;

    public Image airplaneIcon;

    private UnityEngine.UI.Image[] icons;
    private int currentFill = 0;

    private void Awake()
    {
        GameUICanvas.instance.statusBar.ShowAirplanesCount();
        GameUICanvas.instance.statusBar.HideAirplanes();

        InitIcons();
    }

    private void InitIcons()
    {
        icons = new Image[airplaneLimit];

        for (int i = 0; i < airplaneLimit; i++)
            icons[i] = Instantiate(airplaneIcon, GameUICanvas.instance.statusBar.airplaneIconsWrapper);
    }

    public void FillIcon()
    {
        // Post-increment colours icons[0] first; with the default limit of 3, the third call ends
        // the level.
        icons[currentFill++].color = Color.red;
        AudioManager.instance.PlayErrorSound();

        if (currentFill >= airplaneLimit)
            GameManager.instance.EndOfLevelSpecial(-1, true);
    }
}
