/*
 * Hangar detail that shows the captured capacity against the current max capacity, recomputed on
 * each GUI event through SetUpgradeStats.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailHangar : TabContentDetailBuilding
    {
        public Text currentText;
        public Text maxText;

        private void OnGUI()
        {
            SetUpgradeStats();
        }

        public override void SetUpgradeStats()
        {
            currentText.text = AirportManager.instance.hangar.GetCapturedCapacity().ToString();
            maxText.text = AirportManager.instance.hangar.currentMaxCapacity.ToString();
        }
    }
}
