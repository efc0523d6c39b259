/*
 * Vehicle-panel action strip that adds nothing to sp_actionStrip.
 */
using UI.SidePanel.VehicleSidePanel;
using UnityEngine.UI;

namespace UI.SidePanel.VehicleSidePanel
{
    public class vehicleActionStrip : sp_actionStrip
    {


    }
}
