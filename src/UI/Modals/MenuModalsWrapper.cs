/*
 * Holds the in-game menu modals. Awake replaces each prefab field with an instance under this
 * object and links the modals back to this wrapper. It also creates a music button, places it in
 * its in-game position and starts it hidden. ShowBGOverlay toggles the background overlay and the
 * music button together.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Modals;
using UI.Canvas.GameUI;

namespace UI.Modals
{
    public class MenuModalsWrapper : CanvasChild
    {
        public GameObject bgOverlay;

        public LevelEndModal endLevelModal;
        public MenuModal menuModal;
        public AudioButton musicButton;

        void Awake()
        {
            endLevelModal = Instantiate(endLevelModal, transform);
            endLevelModal.menuModalsWrapper = this;

            menuModal = Instantiate(menuModal, transform);
            menuModal.menuModalsWrapper = this;

            musicButton = Instantiate(musicButton, transform);
            musicButton.SetIngamePosition();
            musicButton.gameObject.SetActive(false);
        }

        public void ShowBGOverlay(bool show)
        {
            bgOverlay.SetActive(show);
            musicButton.gameObject.SetActive(show);
        }
    }
}
