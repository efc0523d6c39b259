/*
 * Base for airplane action-strip buttons: subclasses report whether their own vehicle is working
 * and pass a done flag and a condition to RefreshButton, which picks one look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class AirplaneActionStripButton : sp_actionStripButton {
        public VehiclesManager.VehicleType vehicleType;

        public virtual bool IsVehicleHandling() { return false; }
        public virtual void RefreshButton() {
        }

        /// <summary>
        /// Checks run in priority order: done beats all; while any handling runs, only the working
        /// vehicle's button looks busy; then selection, a hangar trip and cond decide. Example:
        /// done false, no handling, not selected, no hangar trip, cond false gives InActiveLook.
        /// </summary>
        public virtual void RefreshButton(bool done, bool cond = true) {
            if (done) {
                DoneLook();
            } else if (Airplane.ActiveAirplane.airplaneController.isHandling) {
                if (IsVehicleHandling()) {
                    WorkingLook();
                } else {
                    InActiveLook();
                }
            } else if (actionStrip.activeActionStripButton == this) {
                ActiveLook();
            } else if (Airplane.ActiveAirplane.airplaneController.isHangarInProgress) {
                InActiveLook();
            } else if (cond) {
                NormalLook();
            } else {
                InActiveLook();
            }
        }
    }
}
