/*
 * Vehicle detail for a bus that shows current and max capacity.
 */
namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailBus : TabContentDetailVehicle
    {
        public UnityEngine.UI.Text currentText;
        public UnityEngine.UI.Text maxText;

        /// <summary>
        /// This redraws on each GUI event. The direct cast throws if vehicle is not a
        /// BusController.
        /// </summary>
        private void OnGUI()
        {
            currentText.text = ((BusController)vehicle).currentCapacity.ToString();
            maxText.text = ((BusController)vehicle).maxCapacity.ToString();
        }

        public override void SetUpgradeStats()
        {
        }
    }
}
