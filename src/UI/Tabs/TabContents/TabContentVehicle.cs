/*
 * Shared logic for tabs that list one kind of ground vehicle. Each vehicle gets an item button; a
 * vehicle that has not spawned also gets a purchase button from the subclass, and its item button
 * stays hidden. Buying through that purchase button, or finding on open that the vehicle has
 * spawned since, shows the item button and destroys the purchase button. The detail panel shows
 * the selected vehicle, with an upgrade button and a focus button that points the camera at the
 * vehicle and closes the modal.
 */
using UI.Modals;
using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;

using UnityEngine;

namespace UI.Tabs.TabContents
{
    public abstract class TabContentVehicle : TabContent
    {

        public TabButtonItemVehicle buttonItemPrefab;
        public TabButtonFocusVehicle buttonFocusVehicle;


        /// <summary>
        /// This is separate from the base parameterless GeneratePurchaseButton. Subclasses create a
        /// purchase button tied to the given vehicle and return it.
        /// </summary>
        public abstract TabButtonPurchase GeneratePurchaseButton(VehicleController vehicle);


        public virtual void GenerateItemButton(VehicleController vehicle)
        {
            //Instantiate button
            TabButtonItemVehicle button = Instantiate(buttonItemPrefab, horizontalLG.transform);
            if (!vehicle.spawned)
            {
                button.gameObject.SetActive(false);
                // The purchase button is created after the item button, so it sits right after it
                // in the row while the item button is hidden.
                button.purchaseButton = (TabButtonPurchaseVehicle)GeneratePurchaseButton(vehicle);
            }

            button.vehicle = vehicle;
            button.RefreshIcon();
            button.tabContent = this;
            button.GenerateStars(managementModal.starPrefab);
            button.ShowArrow(false);

            //Add listener
            button.button.onClick.AddListener(() =>
            {
                button.tabContent.ShowContentDetail(button);
            });

            itemButtonsList.Add(button);
        }

        public override void ShowContentDetail(TabButtonItem tabButton)
        {
            base.ShowContentDetail(tabButton);

            VehicleController v = ((TabButtonItemVehicle)tabButton).vehicle;
            ((TabContentDetailVehicle)tabContentDetail).vehicle = v;
            tabContentDetail.nameText.text = v.vehicleName;
            tabContentDetail.ShowStars(v.level, v.maxLevel);
            tabContentDetail.SetUpgradeStats();

            tabContentDetail.upgradeButton.SetButton(v.GetNextUpgradePrice());
            tabContentDetail.upgradeButton.button.onClick.RemoveAllListeners();
            tabContentDetail.upgradeButton.button.onClick.AddListener(() =>
            {
                ((TabButtonItemVehicle)tabButton).UpgradeVehicle();
            });

        }

        /// <summary>
        /// This overload takes the vehicle-typed button, so subclass listeners that pass a
        /// TabButtonPurchaseVehicle call it rather than the base PurchaseItem. Nothing happens when
        /// CanBuyVehicle returns false.
        /// </summary>
        public virtual void PurchaseItem(TabButtonPurchaseVehicle purchaseButton)
        {
            if (VehiclesManager.instance.CanBuyVehicle(purchaseButton.vehicle.vehicleType) == true)
            {
                purchaseButton.vehicle.PurchaseVehicle();
                // Relies on vehicle.index matching that vehicle's position in itemButtonsList.
                ActivateItemButton(purchaseButton.vehicle.index);
                Destroy(purchaseButton.gameObject);
            }
        }

        public override void RefreshButtonsOnOpen()
        {
            base.RefreshButtonsOnOpen();

            foreach (TabButtonItemVehicle button in itemButtonsList)
            {
                // A spawned vehicle whose item button is still hidden had its purchase button
                // showing, so the swap that PurchaseItem does is done here instead.
                if ((button.vehicle.spawned == true) && (button.gameObject.activeSelf == false))
                {
                    button.ActivateItemButton();
                    Destroy(button.purchaseButton.gameObject);
                }
                button.RefreshButton();
            }
        }

        public override void InitDetail()
        {
            base.InitDetail();
            buttonFocusVehicle = Instantiate(buttonFocusVehicle, ((TabContentDetailVehicle)tabContentDetail).focusVehicleButtonWrapper.transform);
            buttonFocusVehicle.button.onClick.AddListener(() =>
            {
                ShowVehicle();
            });
        }


        public virtual void ShowVehicle()
        {
            // Needs a selected vehicle button in activeItemButton.
            CameraTargetFollower.instance.FollowingObject = ((TabButtonItemVehicle)activeItemButton).vehicle.animModel.gameObject;
            VehicleController.ActiveVehicle = ((TabButtonItemVehicle)activeItemButton).vehicle;
            managementModal.CloseModal();
        }
    }
}
