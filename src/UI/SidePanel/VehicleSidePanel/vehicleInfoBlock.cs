/*
 * Shows the active vehicle's render, level stars, special-action caption and current action text.
 * When the panel still records another vehicle, it rebuilds the render, the stars and the
 * caption's visibility and icon. Otherwise it updates the caption text and action text on each GUI
 * event, and the render and stars only while the recorded level differs.
 */
using UI.SidePanel.VehicleSidePanel;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.VehicleSidePanel
{
    public class vehicleInfoBlock : sp_infoBlock
    {
        [SerializeField]
        Image _vehicleRender;
        [SerializeField]
        System.Collections.Generic.List<Image> _stars;
        [SerializeField]
        Text _state;
        [SerializeField]
        Image _icon;
        [SerializeField]
        Text _cap;

        VehicleSidePanel _vehicleSidePanel;

        protected override void Awake()
        {
            base.Awake();
            _vehicleSidePanel = (VehicleSidePanel)_sidePanel;
        }

        private void OnGUI()
        {
            if (VehicleController.ActiveVehicle)
            {
                // This is the first branch taken for a new vehicle. The caption text itself is
                // filled only from the next frame, in the else branch.
                if (VehicleController.ActiveVehicle && _vehicleSidePanel.LastVehicle != VehicleController.ActiveVehicle)
                {
                    _vehicleRender.sprite = VehicleController.ActiveVehicle.activeRender;
                    ChangeStars(VehicleController.ActiveVehicle.level, VehicleController.ActiveVehicle.maxLevel);

                    if (VehicleController.ActiveVehicle.hasSpecialAction)
                    {
                        _cap.gameObject.SetActive(true);
                        _icon.sprite = VehicleController.ActiveVehicle.specialActionIcon;
                    }
                    else
                    {
                        _cap.gameObject.SetActive(false);
                    }
                }
                else if (VehicleController.ActiveVehicle)
                {
                    if (VehicleController.ActiveVehicle.hasSpecialAction)
                    {
                        _cap.text = VehicleController.ActiveVehicle.specialActionString;
                    }

                    // The recorded level is -1 right after a vehicle change and lags one frame
                    // after an upgrade. Either way it redraws the render and stars for the new
                    // level.
                    if (_vehicleSidePanel.vehicleLevel != VehicleController.ActiveVehicle.level)
                    {
                        _vehicleRender.sprite = VehicleController.ActiveVehicle.activeRender;
                        ChangeStars(VehicleController.ActiveVehicle.level, VehicleController.ActiveVehicle.maxLevel);
                    }
                    // Unlike the other fields, this is rewritten on every GUI event.
                    _state.text = VehicleController.ActiveVehicle.GetAction();



                }

            }
        }

        /// <summary>
        /// Same rule as the airplane option button. For example, level 2 with maxLevel 3 over five
        /// stars gives white, white, dimmed, hidden, hidden.
        /// </summary>
        void ChangeStars(int level, int maxLevel)
        {
            for (int i = 0; i < _stars.Count; i++)
            {
                if (level > i)
                {
                    _stars[i].gameObject.SetActive(true);
                    _stars[i].color = Color.white;
                }
                else if (i >= maxLevel)
                {
                    _stars[i].gameObject.SetActive(false);
                }
                else
                {
                    _stars[i].gameObject.SetActive(true);
                    _stars[i].color = new Color(0.5f,0.5f,0.5f, 0.6f);
                }
            }
        }
    }
}
