/*
 * Vehicle-panel option picker that adds nothing to sp_optionPicker.
 */
using UI.SidePanel.VehicleSidePanel;

namespace UI.SidePanel.VehicleSidePanel
{
    public class vehicleOptionPicker : sp_optionPicker
    {


    }
}
