/*
 * Hangar button with its own look order: always inactive on levels 6 and 8, then done, then
 * working while the trip runs, then normal only if the airplane may go and the airport's hangar is
 * free. A click sends the active airplane to the hangar and closes the strip; with no active
 * airplane it does nothing.
 */
using UnityEngine;

namespace UI.SidePanel.AirplaneSidePanel {
    public class HangarActoinStripButton : AirplaneActionStripButton {
        public override void RefreshButton() {
            if(GameManager.instance.IsLevel(6) || GameManager.instance.IsLevel(8)) {
                InActiveLook();
            } else if(Airplane.ActiveAirplane.airplaneController.isHangarDone) {
                DoneLook();
            } else if (Airplane.ActiveAirplane.airplaneController.isHangarInProgress) {
                WorkingLook();
            } else if (Airplane.ActiveAirplane.airplaneController.canGoHangar && AirportManager.instance.hangar.IsFree()) {
                NormalLook();
            } else {
                InActiveLook();
            }
        }

        public override void Click() {
            if(Airplane.ActiveAirplane) {
                Airplane.ActiveAirplane.SendToHangar();
                actionStrip.Close();
            }
        }
    }
}
