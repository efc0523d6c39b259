/*
 * Boarding button: busy while boarding runs unfinished, done once passengers are in, and given the
 * normal look only after passengers are out. On level 6 it never gets the done or normal look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class PersonsInActionStripButton : AirplaneActionStripButton {
        public override bool IsVehicleHandling() {
            if (Airplane.ActiveAirplane.airplaneController.isPersonsInInProgress && !Airplane.ActiveAirplane.airplaneController.isPersonsIn) {
                return true;
            } else {
                return false;
            }
        }

        public override void RefreshButton () {
            if(GameManager.instance.IsLevel(6)) {
                RefreshButton(false, false);
            } else {
                RefreshButton(Airplane.ActiveAirplane.airplaneController.isPersonsIn, Airplane.ActiveAirplane.airplaneController.isPersonsOut);
            }
        }
    }
}
