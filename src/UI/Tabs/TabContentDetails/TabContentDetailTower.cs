/*
 * Tower detail whose stats show airplane speed with one decimal, for example 2 as "2.0x".
 */
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailTower : TabContentDetailBuilding
    {
        public override void SetUpgradeStats()
        {
            upgradeStatsText.text = AirportManager.instance.tower.airplanesSpeed.ToString("0.0") + "x";
        }
    }
}
