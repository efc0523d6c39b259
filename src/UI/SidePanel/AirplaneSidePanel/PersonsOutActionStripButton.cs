/*
 * Deplaning button: busy while deplaning runs unfinished, done once passengers are out, otherwise
 * selectable, with no precondition and no level exception.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class PersonsOutActionStripButton : AirplaneActionStripButton {
        public override bool IsVehicleHandling() {
            if (Airplane.ActiveAirplane.airplaneController.isPersonsOutInProgress && !Airplane.ActiveAirplane.airplaneController.isPersonsOut) {
                return true;
            } else {
                return false;
            }
        }

        public override void RefreshButton() {
            RefreshButton(Airplane.ActiveAirplane.airplaneController.isPersonsOut, true);
        }
    }
}
