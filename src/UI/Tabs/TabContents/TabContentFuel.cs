/*
 * Vehicle tab for fuel vehicles. It makes one button for each entry in the manager's fuel list,
 * and each purchase button shows the fuel vehicle buy price.
 */
using UI.Modals;
using UI.Tabs.Buttons;

using UnityEngine;

namespace UI.Tabs.TabContents
{
    public class TabContentFuel : TabContentVehicle
    {
        public override void GenerateButtonsRow()
        {
            foreach (var vehicle in VehiclesManager.instance.fuelVehiclesList)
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
            // Puts the fuel vehicle price after a dollar sign, so a price of 250 reads "$ 250".
            purchaseButton.priceText.text = "$ " + DataManager.instance.LevelData.VariablesData.fuelVehicleBuyPrice.ToString();

            return purchaseButton;
        }
    }
}
