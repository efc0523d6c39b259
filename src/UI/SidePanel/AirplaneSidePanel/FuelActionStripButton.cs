/*
 * Fuel button: busy while fueling runs and the airplane isn't fueled up, done once it is,
 * otherwise selectable with no precondition. On level 6 it never gets the done or normal look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class FuelActionStripButton : AirplaneActionStripButton {
        public override bool IsVehicleHandling() {
            if(Airplane.ActiveAirplane.airplaneController.isFueledUpInProgress && !Airplane.ActiveAirplane.airplaneController.isFueledUp) {
                return true;
            }
            return false;
        }

        public override void RefreshButton() {
            if (GameManager.instance.IsLevel(6)) {
                RefreshButton(false, false);
            } else {
                RefreshButton(Airplane.ActiveAirplane.airplaneController.isFueledUp, true);
            }
        }
    }
}
