/*
 * Vehicle tab for stair vehicles. It makes one button for each entry in the manager's stairs list,
 * and each purchase button shows the stair vehicle buy price.
 */
using UI.Modals;
using UI.Tabs.Buttons;

using UnityEngine;

namespace UI.Tabs.TabContents
{
    public class TabContentStair : TabContentVehicle
    {
        public override void GenerateButtonsRow()
        {
            foreach (var vehicle in VehiclesManager.instance.stairsVehiclesList)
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
            // Puts the stair vehicle price after a dollar sign, so a price of 200 reads "$ 200".
            purchaseButton.priceText.text = "$ " + DataManager.instance.LevelData.VariablesData.stairVehicleBuyPrice.ToString();

            return purchaseButton;
        }
    }
}
