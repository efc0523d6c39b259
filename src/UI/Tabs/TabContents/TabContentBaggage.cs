/*
 * Vehicle tab for baggage vehicles. It makes one button for each entry in the manager's baggage
 * list, and each purchase button shows the baggage buy price.
 */
using UI.Modals;
using UI.Tabs.Buttons;

using UnityEngine;

namespace UI.Tabs.TabContents
{
    public class TabContentBaggage : TabContentVehicle
    {
        public override void GenerateButtonsRow()
        {
            foreach (var vehicle in VehiclesManager.instance.baggageVehiclesList)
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
            // Puts the configured buy price after a dollar sign, so a price of 500 reads "$ 500".
            purchaseButton.priceText.text = "$ " + DataManager.instance.LevelData.VariablesData.baggageVehicleBuyPrice.ToString();

            return purchaseButton;
        }

    }
}
