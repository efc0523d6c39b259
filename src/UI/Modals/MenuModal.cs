/*
 * Pause menu modal. It flags itself as a menu modal in Awake, sets Time.timeScale to 0 while open
 * and back to 1 on close. Restart and Exit first call GameManager.EndOfLevelSpecial(-2, false)
 * when level -2 is running. They then restart the scene or load the levels scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Modals;
using UI.Canvas.GameUI;

namespace UI.Modals
{
    public class MenuModal : Modal
    {
        [HideInInspector]
        public MenuModalsWrapper menuModalsWrapper;

        protected override void Awake()
        {
            base.Awake();
            menuModal = true;
        }

        public override void OpenMenuModal()
        {
            // Time stops before the open animation starts; the animation runs on unscaled time, so
            // it still plays.
            Time.timeScale = 0;
            base.OpenMenuModal();
        }

        public override void CloseMenuModal()
        {
            Time.timeScale = 1;
            base.CloseMenuModal();
        }

        public void Resume()
        {
            CloseMenuModal();
        }

        public void Restart()
        {
            if (GameManager.instance.IsLevel(-2))
                GameManager.instance.EndOfLevelSpecial(-2, false);
            localUIManager.instance.RestartSceneAsync();
        }

        public void Exit()
        {
            if (GameManager.instance.IsLevel(-2))
                GameManager.instance.EndOfLevelSpecial(-2, false);

            localUIManager.instance.LoadLevelsScene(true);
        }
    }
}
