/*
 * Bus banner that adds a capacity line to the parent's star shading. A spawned bus shows current
 * over max, such as "3 / 10"; a bus not yet spawned shows a dash over max.
 */
using UnityEngine.UI;

public class ActiveBusVehicleBanner : ActiveVehicleParentBanner
{
    public Text CapText;

    protected override void OnGUI()
    {
        base.OnGUI();

        if (VehicleController.ActiveVehicle)
        {
            if (VehicleController.ActiveVehicle.spawned)
            {
                // The active vehicle must be a BusController while this banner runs, or the cast
                // throws.
                BusController bc = ((BusController)VehicleController.ActiveVehicle);

                CapText.text = bc.currentCapacity.ToString() + " / " + bc.maxCapacity.ToString();
            }
            else
            {
                CapText.text = "- / " + ((BusController)VehicleController.ActiveVehicle).maxCapacity.ToString();
            }
        }
    }
}
