/*
 * Extends the shared action strip for airplane handling. On wake it keeps a typed copy of the
 * inherited buttons and spawns one extra hangar button under its wrapper, linked back to this
 * strip. Each GUI event and each Open refresh all of those buttons for the active airplane. The
 * strip closes itself once that airplane's handling is done.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.SidePanel.AirplaneSidePanel {

    public class AirplaneActionStrip : sp_actionStrip {
        [SerializeField]
        private Transform _hangarButtonWrapper;
        [SerializeField]
        private HangarActoinStripButton _hangarButton;

        private List<AirplaneActionStripButton> _airplaneBtnsList = new List<AirplaneActionStripButton>();

        public AirplaneOptionPicker airplaneOptionPicker {
            get {
                return (AirplaneOptionPicker)optionPicker;
            }
        }

        protected override void Awake() {
            base.Awake();
            // Every entry of the inherited _btnsList must be an AirplaneActionStripButton, or this
            // cast throws at wake.
            _btnsList.ForEach(btn => _airplaneBtnsList.Add((AirplaneActionStripButton)btn));


            /*-----Instantiating Hangar Btn-----*/
            _hangarButton = Instantiate(_hangarButton, _hangarButtonWrapper);
            // The field now holds the spawned copy, so later refreshes touch the instance; the
            // back link lets its Click close this strip.
            _hangarButton.actionStrip = this;
        }

        private void OnGUI() {
            RefreshButtons();
        }

        public void RefreshButtons () {
            // With no active airplane nothing changes; once handling is done the strip closes
            // instead of refreshing.
            if (Airplane.ActiveAirplane) {
                if(!Airplane.ActiveAirplane.airplaneController.isHandlingDone) {
                    _airplaneBtnsList.ForEach(btn => btn.RefreshButton());
                    _hangarButton.RefreshButton();
                } else {
                    Close();
                }
            }
        }


        public override void Open () {
            RefreshButtons();
            base.Open();
        }
    }

}
