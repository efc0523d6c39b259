/*
 * Purchase button tied to the vehicle it buys.
 */
using UnityEngine;

namespace UI.Tabs.Buttons
{
    public class TabButtonPurchaseVehicle : TabButtonPurchase
    {
        #region VehicleController
        [HideInInspector]
        public VehicleController vehicle;
        #endregion
    }
}
