/*
 * Baggage-in button: busy while loading runs unfinished, done once baggage is in, and given the
 * normal look only after baggage is out. On level 6 it never gets the done or normal look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class BaggageInActionStripButton : AirplaneActionStripButton {
        public override bool IsVehicleHandling() {
            if(Airplane.ActiveAirplane.airplaneController.isBaggageInInProgress && !Airplane.ActiveAirplane.airplaneController.isBaggageIn) {
                return true;
            } else {
               return false;
            }
        }

        public override void RefreshButton() {
            if(GameManager.instance.IsLevel(6)) {
                RefreshButton(false, false);
            } else {
                RefreshButton(Airplane.ActiveAirplane.airplaneController.isBaggageIn, Airplane.ActiveAirplane.airplaneController.isBaggageOut);
            }
        }
    }
}
