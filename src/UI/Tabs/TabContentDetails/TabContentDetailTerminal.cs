/*
 * Terminal detail that shows the current and max incoming capacity, rewritten on each GUI event
 * through SetUpgradeStats.
 */
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailTerminal : TabContentDetailBuilding
    {
        public Text currentText;
        public Text maxText;

        private void OnGUI()
        {
            SetUpgradeStats();
        }

        public override void SetUpgradeStats()
        {
            currentText.text = AirportManager.instance.terminal.CurrentIncomingCapacity.ToString();
            maxText.text = AirportManager.instance.terminal.MaxIncomingCapacity.ToString();
        }
    }
}
