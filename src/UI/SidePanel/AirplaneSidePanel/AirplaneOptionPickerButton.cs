/*
 * Drives one option button in the airplane side panel from a single vehicle. Assigning vehicle
 * writes the price label and calls RefreshButton. RefreshButton works out the vehicle's state,
 * shows exactly one of five state objects, sets the state icon, render and level stars, and then
 * asks the airplane action strip to refresh its buttons. SendVehicle and PurchaseVehicle act on
 * the vehicle and then run the same refresh. Awake must fill the button array before the first
 * refresh, or no state object is shown or hidden.
 */
using System.Collections.Generic;
using UI.SidePanel.AirplaneSidePanel;
using UI.SidePanel.VehicleSidePanel;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel
{
    public class AirplaneOptionPickerButton : sp_optionPickerButton
    {
        VehicleController _vehicle;
        [SerializeField]
        RectTransform _normalButton;
        [SerializeField]
        RectTransform _buyButton;
        [SerializeField]
        RectTransform _workingState;
        [SerializeField]
        RectTransform _inactiveState;
        [SerializeField]
        RectTransform _notAvailableState;
        [SerializeField]
        Text _purchaseValue;

        [SerializeField]
        Image _stateIcon;

        [SerializeField]
        List<Image> _stars = new List<Image>(3);


        /// <summary>
        /// Awake fills these five slots with the serialized state objects, and the activeBtn setter
        /// walks them to show one and hide the rest.
        /// </summary>
        RectTransform[] _btns = new RectTransform[5];
        RectTransform _activeBtn;


        /// <summary>
        /// Assigning null skips the price label, and RefreshButton then shows the inactive state.
        /// </summary>
        public VehicleController vehicle
        {
            get
            {
                return _vehicle;
            }
            set
            {
                _vehicle = value;
                if (_vehicle)
                {
                    _purchaseValue.text = _vehicle.GetPrice().ToString() + " $";
                }
                VehicleChange();
            }
        }

        /// <summary>
        /// Null slots are skipped. If the setter runs before Awake fills the array, every slot is
        /// null and nothing changes.
        /// </summary>
        RectTransform activeBtn
        {
            get
            {
                return _activeBtn;
            }
            set
            {
                _activeBtn = value;
                foreach (RectTransform btn in _btns)
                {
                    if (btn)
                    {
                        if (btn != _activeBtn)
                        {
                            btn.gameObject.SetActive(false);
                        }
                        else
                        {
                            btn.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is a direct cast, so it throws InvalidCastException if the picker's action strip is
        /// not an AirplaneActionStrip. RefreshButton reads it on every call, so assigning a vehicle
        /// needs the strip to be reachable.
        /// </summary>
        public AirplaneActionStrip airplaneActionStrip
        {
            get
            {
                return (AirplaneActionStrip)optionPicker.actionStrip;
            }
        }

        private void Awake()
        {
            _btns[0] = _workingState;
            _btns[1] = _buyButton;
            _btns[2] = _normalButton;
            _btns[3] = _inactiveState;
            _btns[4] = _notAvailableState;
        }


        /// <summary>
        /// Hands the current vehicle to Airplane.ActiveAirplane, redraws this button for the new
        /// state, and closes the strip.
        /// </summary>
        public void SendVehicle()
        {
            vehicle.StartHandle(Airplane.ActiveAirplane, false);
            RefreshButton();
            airplaneActionStrip.Close();
        }

        public void PurchaseVehicle()
        {
            vehicle.PurchaseVehicle();
            RefreshButton();
        }


        /// <summary>
        /// The checks run in priority order. An unspawned vehicle always shows the buy button, even
        /// when it is busy. Next comes the working state when an airplane is assigned or the
        /// primary action cannot run, then the not-available state, and only after that the normal
        /// button.
        /// </summary>
        public void RefreshButton()
        {
            if(vehicle)
            {
                if(!vehicle.spawned) activeBtn = _buyButton;
                else if (vehicle.airplane || !vehicle.primaryActionCanBeExecuted) activeBtn = _workingState;
                else if (!vehicle.primaryActionAvailable) activeBtn = _notAvailableState;
                else activeBtn = _normalButton;

                _stateIcon.sprite = _vehicle.specialActionStateIcon;
                
                ChangeIcons(_vehicle.activeRender);
                ChangeStars(_vehicle.level, _vehicle.maxLevel);
            }
            else
            {
                activeBtn = _inactiveState;
            }
            airplaneActionStrip.RefreshButtons();
        }

        void VehicleChange()
        {
            RefreshButton();
        }

        /// <summary>
        /// Stars below level are white, stars past maxLevel are hidden, and the rest are dimmed.
        /// For example, level 1 with maxLevel 2 over three stars gives white, dimmed, hidden.
        /// </summary>
        void ChangeStars(int level, int maxLevel)
        {
            for (int i = 0; i < _stars.Count; i++)
            {
                if(level > i)
                {
                    _stars[i].gameObject.SetActive(true);
                    _stars[i].color = Color.white;
                }
                else if(i >= maxLevel)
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
