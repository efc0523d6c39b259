/*
 * Owns the airplane and vehicle side panels and keeps at most one of them open. Awake finds both
 * panels among the children. Callers go through HideSidePanel and the two toggle methods. These
 * all assign activeSidePanel, whose setter closes the previous panel and opens the new one.
 */
using UI.Canvas.GameUI;
using UI.SidePanel;
using UI.SidePanel.AirplaneSidePanel;
using UI.SidePanel.VehicleSidePanel;
using UnityEngine;

namespace UI.SidePanel
{
    public class SidePanelWrapper : CanvasChild
    {
        AirplaneSidePanel.AirplaneSidePanel _airplaneSidePanel;
        VehicleSidePanel.VehicleSidePanel _vehicleSidePanel;
        SidePanel _activeSidePanel;
       
       

        #region Accessors

        #region AirplaneSidePanel
        public AirplaneSidePanel.AirplaneSidePanel airplaneSidePanel
        {
            get
            {
                return _airplaneSidePanel;
            }
        }
        #endregion

        #region VehicleSidePanel
        public VehicleSidePanel.VehicleSidePanel vehicleSidePanel
        {
            get
            {
                return _vehicleSidePanel;
            }
        }

        #endregion


        #region ActiveSidePanel
        /// <summary>
        /// Closes with true when switching between the airplane and vehicle panels, or when hiding.
        /// Every other replacement, including assigning the panel that is already active, closes
        /// with false. The new panel is then opened.
        /// </summary>
        SidePanel activeSidePanel
        {
            get
            {
                return _activeSidePanel;
            }
            set
            {
                if(_activeSidePanel)
                {
                    if(value)
                    {
                        if((value is AirplaneSidePanel.AirplaneSidePanel && _activeSidePanel is VehicleSidePanel.VehicleSidePanel) || (_activeSidePanel is AirplaneSidePanel.AirplaneSidePanel && value is VehicleSidePanel.VehicleSidePanel))
                        {
                            _activeSidePanel.Close(true);
                        }
                        else
                        {
                            _activeSidePanel.Close(false);
                        }
                    }
                    else
                    {
                        _activeSidePanel.Close(true);
                    }
                }
                // The field is updated before Open, so the panel being opened is already the
                // active one during that call.
                _activeSidePanel = value;
                if (_activeSidePanel)
                {
                    _activeSidePanel.Open();
                }
            }
        }
        #endregion


        #endregion

        /// <summary>
        /// Each lookup takes the first matching component found in this object's hierarchy. A
        /// missing panel stays null, and assigning null only hides.
        /// </summary>
        private void Awake()
        {
            _airplaneSidePanel = GetComponentInChildren<AirplaneSidePanel.AirplaneSidePanel>();
            _vehicleSidePanel = GetComponentInChildren<VehicleSidePanel.VehicleSidePanel>();
        }


        public void HideSidePanel()
        {
            if(activeSidePanel) activeSidePanel = null;
        }

        /// <summary>
        /// This always assigns the airplane panel. When it is already active, it is closed with
        /// false and opened again rather than hidden.
        /// </summary>
        public void ToggleAirplaneSidePanel()
        {
            activeSidePanel = airplaneSidePanel;
        }
        public void ToggleVehicleSidePanel()
        {
            activeSidePanel = vehicleSidePanel;
        }
    }
}
