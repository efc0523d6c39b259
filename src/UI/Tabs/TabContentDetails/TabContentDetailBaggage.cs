/*
 * Detail view for a baggage vehicle that adds nothing to TabContentDetailVehicle.
 */
namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailBaggage : TabContentDetailVehicle
    {
       
    }
}
