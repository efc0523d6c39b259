/*
 * Shows three status icons for the active airplane, for people, baggage and fuel, each visible
 * only while the matching controller flag is true and rechecked on every GUI event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class AirplaneContentBlock : sp_contentBlock {
        [SerializeField]
        private Image people;
        [SerializeField]
        private Image baggage;
        [SerializeField]
        private Image fuel;

        /// <summary>
        /// Icons start hidden, so nothing shows before an airplane becomes active.
        /// </summary>
        protected override void Awake () {
            people.enabled = false;
            baggage.enabled = false;
            fuel.enabled = false;
        }

        private void OnGUI() {
            // With no active airplane the icons keep whatever state they last had.
            if (Airplane.ActiveAirplane) {
                if (Airplane.ActiveAirplane.airplaneController.isPersonsIn) {
                    people.enabled = true;
                } else {
                    people.enabled = false;
                }

                if (Airplane.ActiveAirplane.airplaneController.isBaggageIn) {
                    baggage.enabled = true;
                } else {
                    baggage.enabled = false;
                }

                if (Airplane.ActiveAirplane.airplaneController.isFueledUp) {
                    fuel.enabled = true;
                } else {
                    fuel.enabled = false;
                }
            }
        }
    }

}
