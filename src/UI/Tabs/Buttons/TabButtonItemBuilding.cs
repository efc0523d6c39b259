/*
 * Tab list button for a building. It builds one star per building level slot and upgrades the
 * building in place, then asks the buildings tab to reload its detail view.
 */
using UI.Tabs.TabContentDetails;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.Buttons
{
    public class TabButtonItemBuilding : TabButtonItem
    {
        #region Building
        [HideInInspector]
        public Building building;
        #endregion

        #region Methods
        /// <summary>
        /// Each call adds maxLevel new stars, all disabled, then colors the first level ones. For
        /// example, maxLevel 3 and level 1 gives one normal star and two disabled stars.
        /// </summary>
        public override void GenerateStars(Image starPrefab)
        {
            for (int i = 0; i < building.maxLevel; i++)
            {
                Image star = Instantiate(starPrefab, starsHorizontalLG.transform);
                starsList.Add(star);
                star.color = tabContent.managementModal.startDisableColor;
            }

            for (int i = 0; i < building.level; i++)
            {
                ActivateStar(i);
            }
        }

        /// <summary>
        /// Does nothing unless CanUpgrade is true. The star index is read after the upgrade, so
        /// reaching level 2 colors index 1.
        /// </summary>
        public void UpgradeBuilding()
        {
            if (building.CanUpgrade())
            {
                building.UpgradeBuilding();
                ActivateStar(building.level - 1);
                ((TabContentBuildings)tabContent).ReloadDetail(building);
            }
        }
        #endregion
    }
}
