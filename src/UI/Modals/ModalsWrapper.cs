/*
 * In Awake, replaces the vehicles and buildings prefab fields with instances under this object and
 * links them back to this wrapper. ShowBGOverlay toggles the overlay that regular modals show
 * while open.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Canvas.GameUI;

namespace UI.Modals
{
    public class ModalsWrapper : CanvasChild
    {
        public GameObject bgOverlay;

        public Modal vehiclesModal;
        public Modal buildingsModal;

        void Awake()
        {
            vehiclesModal = Instantiate(vehiclesModal, transform);
            vehiclesModal.modalsWrapper = this;

            buildingsModal = Instantiate(buildingsModal, transform);
            buildingsModal.modalsWrapper = this;
        }

        public void ShowBGOverlay(bool show)
        {
            bgOverlay.SetActive(show);
        }
    }
}
