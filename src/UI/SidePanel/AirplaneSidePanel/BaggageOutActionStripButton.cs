/*
 * Baggage-out button: busy while unloading runs unfinished, done once baggage is out, otherwise
 * selectable with no precondition. On level 6 it never gets the done or normal look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class BaggageOutActionStripButton : AirplaneActionStripButton {
        public override bool IsVehicleHandling() {
            if (Airplane.ActiveAirplane.airplaneController.isBaggageOutInProgress && !Airplane.ActiveAirplane.airplaneController.isBaggageOut) {
                return true;
            } else {
                return false;
            }
        }

        public override void RefreshButton() {
            if (GameManager.instance.IsLevel(6)) {
                RefreshButton(false, false);
            } else {
                RefreshButton(Airplane.ActiveAirplane.airplaneController.isBaggageOut, true);
            }
        }
    }
}
