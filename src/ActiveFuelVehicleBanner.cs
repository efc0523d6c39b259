/*
 * Fuel vehicle banner that adds a capacity line to the parent's star shading. A spawned vehicle
 * shows current over max fuel; one not yet spawned shows a dash over max.
 */
using UnityEngine.UI;

public class ActiveFuelVehicleBanner : ActiveVehicleParentBanner
{
    public Text CapText;

    protected override void OnGUI()
    {
        base.OnGUI();

        if (VehicleController.ActiveVehicle)
        {
            if (VehicleController.ActiveVehicle.spawned)
            {
                // The active vehicle must be a FuelVehicle while this banner runs, or the cast
                // throws.
                FuelVehicle fv = ((FuelVehicle)VehicleController.ActiveVehicle);

                CapText.text = fv.fuelCurrentCapacity.ToString() + " / " + fv.fuelMaxCapacity.ToString();
            }
            else
            {
                CapText.text = "- / " + ((FuelVehicle)VehicleController.ActiveVehicle).fuelMaxCapacity.ToString();
            }
        }
    }
}
