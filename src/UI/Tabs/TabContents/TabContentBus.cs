/*
 * Vehicle tab for buses. It makes one button for each entry in the manager's bus list, and each
 * purchase button shows the bus buy price.
 */
using UI.Modals;
using UI.Tabs.Buttons;

using UnityEngine;

namespace UI.Tabs.TabContents
{
    public class TabContentBus : TabContentVehicle
    {
        public override void GenerateButtonsRow()
        {
            foreach (var vehicle in VehiclesManager.instance.busesList)
            {
                GenerateItemButton(vehicle);
            }
        }

        public override TabButtonPurchase GeneratePurchaseButton(VehicleController vehicle)
        {
            //Instantiate button
            TabButtonPurchaseVehicle purchaseButton = Instantiate((TabButtonPurchaseVehicle)managementModal.purchaseButtonPrefab, horizontalLG.transform);
            purchaseButton.vehicle = vehicle;

            //Add listener
            purchaseButton.button.onClick.AddListener(() =>
            {
                PurchaseItem(purchaseButton);
            });
            // Puts the bus buy price after a dollar sign, so a price of 300 reads "$ 300".
            purchaseButton.priceText.text = "$ " + DataManager.instance.LevelData.VariablesData.busVehicleBuyPrice.ToString();

            return purchaseButton;
        }

    }
}
