/*
 * Offers the vehicles of one type for the action strip's selected button. Open first maps vehicles
 * to the picker's buttons by index, using the selected button's vehicle type, then refreshes them,
 * then runs the base opening. On every GUI event the buttons refresh, and the picker closes itself
 * once the active airplane starts handling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.SidePanel.AirplaneSidePanel {
    public class AirplaneOptionPicker : sp_optionPicker {

        public AirplaneActionStrip airplaneActionStrip {
            get {
                return (AirplaneActionStrip)actionStrip;
            }
        }

        private void OnGUI() {
            RefreshButtons();
        }
        
        public void RefreshButtons () {
            if (Airplane.ActiveAirplane) {
                // Every entry of btnsList must be an AirplaneOptionPickerButton, or the cast
                // throws.
                btnsList.ConvertAll(x => (AirplaneOptionPickerButton)x).ForEach(x => x.RefreshButton());

                // Checked after the refresh, so the buttons are updated even on the event where
                // the picker closes.
                if(Airplane.ActiveAirplane.airplaneController.isHandling) {
                    Close(true);
                }
            }
        }

        /// <summary>
        /// Needs the strip's active button set and of type AirplaneActionStripButton; vehicles are
        /// assigned before the refresh so buttons refresh with their new vehicles.
        /// </summary>
        public override void Open() {
            //Assigning target to buttons
            AssignVehiclesToButtons(((AirplaneActionStripButton)actionStrip.activeActionStripButton).vehicleType);

            //refreshing
            RefreshButtons();
            base.Open();
        }

        void AssignVehiclesToButtons (VehiclesManager.VehicleType vehicleType) {
            List<VehicleController> vehiclesList = new List<VehicleController>();
            // Any type other than the three listed leaves the list empty, so every button gets a
            // null vehicle.
            switch (vehicleType) {
                case VehiclesManager.VehicleType.Baggage:
                vehiclesList = VehiclesManager.instance.baggageVehiclesList;
                    break;
                case VehiclesManager.VehicleType.Stairs:
                vehiclesList = VehiclesManager.instance.stairsVehiclesList;
                    break;
                case VehiclesManager.VehicleType.Fuel:
                vehiclesList = VehiclesManager.instance.fuelVehiclesList;
                    break;
                default:
                    break;
            }

            // Buttons pair with vehicles by index and surplus buttons get null; with 4 buttons and
            // 2 fuel vehicles, buttons 0 and 1 get vehicles and 2 and 3 get null. Vehicles past
            // the button count get no button.
            for(int i = 0; i < btnsList.Count; i++) {
                if(i < vehiclesList.Count) {
                    ((AirplaneOptionPickerButton)btnsList[i]).vehicle = vehiclesList[i];
                } else {
                    ((AirplaneOptionPickerButton)btnsList[i]).vehicle = null;
                }
            }
        }
    }

}
