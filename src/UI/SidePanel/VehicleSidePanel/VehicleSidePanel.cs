/*
 * Tracks which vehicle and level the panel last drew. The sibling blocks compare against these
 * values to decide when to rebuild. RefreshPanel runs on every GUI event and on Open, and it
 * starts coroutines that record the new values at the end of the frame.
 */
using System;
using System.Collections;
using UI.Canvas.GameUI;
using UI.SidePanel.VehicleSidePanel;
using UI.Tabs;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.VehicleSidePanel
{
    public class VehicleSidePanel : SidePanel
    {
        [NonSerialized]
        public VehicleController LastVehicle;
        [NonSerialized]
        public int vehicleLevel;

        protected override void Awake()
        {
            base.Awake();
        }

        private void OnGUI()
        {
            RefreshPanel();
        }

        public override void Open()
        {
            base.Open();
            RefreshPanel();
        }

        public void RefreshPanel()
        {
            if (VehicleController.ActiveVehicle)
            {
                // Recording is deferred, so for the rest of this frame the content and info blocks
                // still see LastVehicle differ from the active vehicle and run their per-vehicle
                // setup.
                if (VehicleController.ActiveVehicle && LastVehicle != VehicleController.ActiveVehicle)
                {
                    StartCoroutine(AssignLastVehicle());
                }

                if (vehicleLevel != VehicleController.ActiveVehicle.level)
                {
                   
                    StartCoroutine(AssignVehicleLevel());
                }
            }
        }

        /// <summary>
        /// This can be started several times in one frame, because OnGUI can run more than once a
        /// frame. Each run writes the same value.
        /// </summary>
        IEnumerator AssignLastVehicle()
        {
            yield return new WaitForEndOfFrame();
            LastVehicle = VehicleController.ActiveVehicle;
            // A level of -1 differs from the vehicle's level unless that level is itself -1. This
            // makes the level-driven refresh in the blocks run again until AssignVehicleLevel
            // stores the real level.
            vehicleLevel = -1;
        }

        IEnumerator AssignVehicleLevel()
        {
            yield return new WaitForEndOfFrame();
            vehicleLevel = VehicleController.ActiveVehicle.level;
        }
    }
}
