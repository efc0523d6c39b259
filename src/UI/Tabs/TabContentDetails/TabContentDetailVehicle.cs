/*
 * Detail view for a vehicle. It holds the vehicle, a focus button area and an action label, and
 * shows its speed limit with one decimal, for example 1.5 as "1.5x".
 */
using UI.Canvas.GameUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailVehicle : TabContentDetail
    {
        #region VehicleController
        [HideInInspector]
        public VehicleController vehicle;
        #endregion

        #region FocusVehicle
        public RectTransform focusVehicleButtonWrapper;
        #endregion

        #region Acction
        public Text actionText;
        #endregion

        #region Methods
        public override void SetUpgradeStats()
        {
            upgradeStatsText.text = vehicle.speedLimit.ToString("0.0") + "x";
        }
        #endregion
    }
}
