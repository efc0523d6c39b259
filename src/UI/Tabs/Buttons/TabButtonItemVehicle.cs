/*
 * Tab list button for a vehicle. It builds and refreshes level stars from the vehicle and upgrades
 * it. After an upgrade, it pushes the new icon, stats, stars and next price into the tab's detail
 * view.
 */
using UI.Tabs.TabContentDetails;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.Buttons
{
    public class TabButtonItemVehicle : TabButtonItem
    {
        #region VehicleController
        [HideInInspector]
        public VehicleController vehicle;
        #endregion

        #region TabButtonPurchase
        [HideInInspector]
        public TabButtonPurchaseVehicle purchaseButton;
        #endregion

        #region Methods
        /// <summary>
        /// Each call adds maxLevel disabled stars and then colors the first level ones.
        /// </summary>
        public override void GenerateStars(Image starPrefab)
        {
            for (int i = 0; i < vehicle.maxLevel; i++)
            {
                Image star = Instantiate(starPrefab, starsHorizontalLG.transform);
                starsList.Add(star);
                star.color = tabContent.managementModal.startDisableColor;
            }

            for (int i = 0; i < vehicle.level; i++)
            {
                ActivateStar(i);
            }
        }

        /// <summary>
        /// Nothing changes unless CanUpgrade is true. The level is read after the upgrade, so the
        /// star for the new level is colored.
        /// </summary>
        public void UpgradeVehicle()
        {
            if (vehicle.CanUpgrade())
            {
                vehicle.UpgradeVehicle();
                ActivateStar(vehicle.level - 1);
                iconImage.sprite = vehicle.activeRender;
                tabContent.tabContentDetail.SetUpgradeStats();
                tabContent.tabContentDetail.ShowStars(vehicle.level, vehicle.maxLevel);
                // A negative next price makes the upgrade button show "MAX" and disables it.
                tabContent.tabContentDetail.upgradeButton.SetButton(vehicle.GetNextUpgradePrice());
            }
        }

        /// <summary>
        /// Disables all stars, then recolors each index below both maxLevel and level.
        /// </summary>
        public override void RefreshStars()
        {
            base.RefreshStars();

            for (int i = 0; i < vehicle.maxLevel; i++)
            {
                if(i < vehicle.level)
                {
                    ActivateStar(i);
                }
            }
        }

        public void RefreshIcon()
        {
            iconImage.sprite = vehicle.activeRender;
        }

        /// <summary>
        /// Redraws the icon and stars from the vehicle's current render and level.
        /// </summary>
        public override void RefreshButton()
        {
            RefreshIcon();
            RefreshStars();
        }
        #endregion
    }
}
