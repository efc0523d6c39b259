/*
 * Detail view for a stair vehicle that adds nothing to TabContentDetailVehicle.
 */
namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailStair : TabContentDetailVehicle
    {
       
    }
}
