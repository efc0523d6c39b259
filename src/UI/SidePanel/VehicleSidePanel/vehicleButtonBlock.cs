/*
 * Draws the upgrade price and button for the active vehicle. It redraws only while the panel's
 * recorded level differs from the vehicle's level. PurchaseVehicle upgrades the active vehicle,
 * which lets the next mismatch redraw it.
 */
using UI.SidePanel.VehicleSidePanel;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.VehicleSidePanel
{
    public class vehicleButtonBlock : sp_buttonBlock
    {
        VehicleSidePanel _vehicleSidePanel;

        [SerializeField]
        Text _price;

        [SerializeField]
        Button _upgradeButton;

        [SerializeField]
        Image _upgradeButtonImg;

        [SerializeField]
        Text _text;

        protected override void Awake()
        {
            base.Awake();
            _vehicleSidePanel = (VehicleSidePanel)_sidePanel;
        }

        private void OnGUI()
        {
            // The check is against the panel's recorded level, which is written at the end of the
            // frame. Redraws therefore happen for the GUI events in the frame a level change is
            // seen, and then stop.
            if (VehicleController.ActiveVehicle && _vehicleSidePanel.vehicleLevel != VehicleController.ActiveVehicle.level)
            {
                // Below max level, the button shows the price and is clickable. At max level, it
                // shows "MAX", uses a smaller font and turns non-interactable.
                if (!VehicleController.ActiveVehicle.MaxLevel())
                {
                    _price.text = "$ " + VehicleController.ActiveVehicle.GetPrice();
                    _text.color = Color.white;
                    _price.fontSize = 18;
                    _upgradeButton.interactable = true;
                    _upgradeButtonImg.color = new Color32(178, 237, 71, 255);
                }
                else
                {
                    _price.text = "MAX";
                    _price.fontSize = 14;
                    _text.color = Color.white;
                    _upgradeButtonImg.color = new Color(0, 0, 0, 1);

                    _upgradeButton.interactable = false;
                }
            }
        }

        public void PurchaseVehicle()
        {
            if (VehicleController.ActiveVehicle)
            {
                VehicleController.ActiveVehicle.UpgradeVehicle();
            }
        }
    }
}
