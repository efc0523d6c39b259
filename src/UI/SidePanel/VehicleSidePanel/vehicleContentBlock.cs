/*
 * Shows and enables the special and primary action buttons for the active vehicle. While the panel
 * still records another vehicle, OnGUI only chooses which buttons are visible. On later GUI
 * events, it sets whether the visible buttons are interactable from level rules and vehicle state.
 * The two callbacks run the special action or toggle the airplane highlighting for handling.
 */
using UI.SidePanel.VehicleSidePanel;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.VehicleSidePanel
{
    public class vehicleContentBlock : sp_contentBlock
    {
        [SerializeField]
        Button ButtonOne;

        [SerializeField]
        Button ButtonTwo;

        [SerializeField]
        Image ButtonOneImg;

        [SerializeField]
        Image ButtonTwoImg;

        VehicleSidePanel _vehicleSidePanel;

        protected override void Awake()
        {
            base.Awake();
            _vehicleSidePanel = (VehicleSidePanel)_sidePanel;
        }

        private void Start()
        {
           
        }

        private void OnGUI()
        {
            // In the frame the vehicle changes, every GUI event takes this branch. Interactable
            // flags are set only from the next frame on.
            if (VehicleController.ActiveVehicle && _vehicleSidePanel.LastVehicle != VehicleController.ActiveVehicle)
            {


                if (VehicleController.ActiveVehicle.hasSpecialAction)
                {
                    ButtonOne.gameObject.SetActive(true);
                    ButtonOneImg.sprite = VehicleController.ActiveVehicle.specialActionBtnBg;
                }
                else
                {
                    ButtonOne.gameObject.SetActive(false);
                }

                if (VehicleController.ActiveVehicle.hasPrimaryAction)
                {
                    ButtonTwo.gameObject.SetActive(true);
                }
                else
                {
                    ButtonTwo.gameObject.SetActive(false);
                }

            }
            else if (VehicleController.ActiveVehicle)
            {
                // On levels 4, 6 and 9, the stopAllAirplaneActions flag disables this button
                // whatever the vehicle's state. Otherwise it follows specialActionCanBeExecuted.
                if (VehicleController.ActiveVehicle.hasSpecialAction)
                {
					if((GameManager.instance.IsLevel(4) 
						|| GameManager.instance.IsLevel(6)
						|| GameManager.instance.IsLevel(9))
						&& ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions)
					{
						ButtonOne.interactable = false;
					}
					else if(VehicleController.ActiveVehicle.specialActionCanBeExecuted)
					{
						ButtonOne.interactable = true;
					}
					else
					{
						ButtonOne.interactable = false;
					}
                }

                if (VehicleController.ActiveVehicle.hasPrimaryAction)
                {
					if((GameManager.instance.IsLevel(4)
						|| GameManager.instance.IsLevel(6)
						|| GameManager.instance.IsLevel(9))
						&& ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions)
					{
						ButtonTwo.interactable = false;
					}
					else if(GameManager.instance.IsLevel(6) && !(VehicleController.ActiveVehicle is StairVehicle))
					{
						// On level 6, only a StairVehicle can use the primary action. This rule is
						// checked after the stop flag.
						ButtonTwo.interactable = false;
					}
					else if (VehicleController.ActiveVehicle.primaryActionCanBeExecuted && VehicleController.ActiveVehicle.GetAirplanesToHandle(VehicleController.ActiveVehicle.HandlingCondition).Count > 0)
                    {
                        // Reached only when the primary action can run and GetAirplanesToHandle
                        // returns at least one airplane for the vehicle's HandlingCondition.
                        ButtonTwo.interactable = true;
                    }
                    else
                    {
                        ButtonTwo.interactable = false;
                    }
                }

            }
        }


        public void ButtonOneCallback()
        {
            if (VehicleController.ActiveVehicle && VehicleController.ActiveVehicle.hasSpecialAction)
            {
                VehicleController.ActiveVehicle.SpecialAction();
            }
        }

        /// <summary>
        /// Acts as a toggle. While airplanes are highlighted, a press clears them. Otherwise it
        /// asks the vehicle for waiting planes and moves the camera to the gate.
        /// </summary>
        public void ButtonTwoCallback()
        {
            if (VehicleController.ActiveVehicle)
            {
                if(AirportManager.instance.airplanesHighlightedForHandlingByVehicle)
                {
                    AirportManager.instance.DeselectAllPlanes();
                }
                else
                {
                    VehicleController.ActiveVehicle.GetPlanesWaitingForHandling(null);
                    CameraTargetFollower.instance.FocusOnGate();
                }
            }
        }
    }
}
