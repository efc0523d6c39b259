/*
 * Level script that hides the status bar's stars and airplanes in Awake.
 */
using UI.Canvas.GameUI;
using UnityEngine;

public class ScriptingLevelS02 : LevelScripting
{
    private void Awake()
    {
        GameUICanvas.instance.statusBar.HideStars();
        GameUICanvas.instance.statusBar.HideAirplanes();
    }
}
