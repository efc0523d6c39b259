/*
 * Vehicle detail that shows a fuel vehicle's current and max fuel, redrawn on each GUI event. The
 * direct cast throws if vehicle is not a FuelVehicle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailFuel : TabContentDetailVehicle
    {
        public Text currentText;
        public Text maxText;

        private void OnGUI()
        {
            currentText.text = ((FuelVehicle)vehicle).fuelCurrentCapacity.ToString();
            maxText.text = ((FuelVehicle)vehicle).fuelMaxCapacity.ToString();
        }
    }
}
