/*
 * Management tab for airport buildings. It makes one item button each for the terminal and the
 * tower, and one for the hangar only when the level data defines hangar upgrades; a null building
 * gets no button. InitDetail creates a separate detail panel for each building type. Selecting a
 * button hides all three panels, picks the one that matches the building's runtime type, fills it
 * and binds its upgrade button to that building. ReloadDetail reloads stats, stars and price into
 * the matching panel without changing the selection.
 */
using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;
using UI.Modals;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.TabContents
{
    public class TabContentBuildings : TabContent
    {
        public TabButtonItemBuilding buttonItemPrefab;
        public Sprite terminalButtonIcon;
        public Sprite towerButtonIcon;
        public Sprite hangarButtonIcon;

        /// <summary>
        /// These fields hold prefabs until InitDetail replaces each one with the instance it
        /// creates under the modal's detail area.
        /// </summary>
        public TabContentDetailTerminal contentDetailTerminal;
        public TabContentDetailTower contentDetailTower;
        public TabContentDetailHangar contentDetailHangar;


        public override void GenerateButtonsRow()
        {
            GenerateItemButton(AirportManager.instance.terminal, terminalButtonIcon);
            GenerateItemButton(AirportManager.instance.tower, towerButtonIcon);

            // A level with no hangar upgrades gets no hangar button, even if a hangar exists.
            if (DataManager.instance.LevelData.UpgradesData.hangarUpgrades.Length > 0)
            {
                GenerateItemButton(AirportManager.instance.hangar, hangarButtonIcon);
            }

        }


        public virtual void GenerateItemButton(Building building, Sprite buttonIcon)
        {
            //Instantiate button
            if (building != null)
            {
                TabButtonItemBuilding button = Instantiate(buttonItemPrefab, horizontalLG.transform);
                button.building = building;
                button.iconImage.sprite = buttonIcon;
                button.tabContent = this;
                button.GenerateStars(managementModal.starPrefab);
                button.ShowArrow(false);

                //Add listener
                button.button.onClick.AddListener(() =>
                {
                    button.tabContent.ShowContentDetail(button);
                });

                // Puts the button at an index equal to the number of item buttons already made.
                // The terminal, tower and hangar therefore sit at 0, 1 and 2, ahead of any other
                // children already under the row.
                button.transform.SetSiblingIndex(itemButtonsList.Count);
                itemButtonsList.Add(button);
            }
        }


        /// <summary>
        /// Each panel is cloned once and gets its own upgrade button from the modal's prefab.
        /// ShowContentDetail and ReloadDetail use these instances, so this must run before either
        /// of them.
        /// </summary>
        public override void InitDetail()
        {
            //Terminal Content Detail
            contentDetailTerminal = Instantiate(contentDetailTerminal, managementModal.tabContentDetails.transform);
            contentDetailTerminal.tabContent = this;
            contentDetailTerminal.upgradeButton = Instantiate(managementModal.upgradeButtonPrefab, contentDetailTerminal.upgradeButtonWrapper.transform);

            //Tower Content Detail
            contentDetailTower = Instantiate(contentDetailTower, managementModal.tabContentDetails.transform);
            contentDetailTower.tabContent = this;
            contentDetailTower.upgradeButton = Instantiate(managementModal.upgradeButtonPrefab, contentDetailTower.upgradeButtonWrapper.transform);

            //Hangar Content Detail
            contentDetailHangar = Instantiate(contentDetailHangar, managementModal.tabContentDetails.transform);
            contentDetailHangar.tabContent = this;
            contentDetailHangar.upgradeButton = Instantiate(managementModal.upgradeButtonPrefab, contentDetailHangar.upgradeButtonWrapper.transform);
        }

        public override void ShowContentDetail(TabButtonItem tabButton)
        {
            base.ShowContentDetail(tabButton);
            // All three panels are hidden first, so only the panel chosen below stays visible when
            // the selection moves between building types.
            HideAllContentDetails();

            Building b = ((TabButtonItemBuilding)tabButton).building;
            TabContentDetailBuilding contentDetail = null;

            // Only Terminal, Tower and Hangar are mapped to a panel.
            switch (b)
            {
                case Terminal _:
                    contentDetail = contentDetailTerminal;
                    break;

                case Tower _:
                    contentDetail = contentDetailTower;
                    break;

                case Hangar _:
                    contentDetail = contentDetailHangar;
                    break;
            }

            contentDetail.building = b;
            contentDetail.SetUpgradeStats();
            contentDetail.nameText.text = b.buildingName;
            contentDetail.ShowStars(b.level, b.maxLevel);

            contentDetail.upgradeButton.SetButton(b.GetNextUpgradePrice());
            // The same panel and button serve every selection, so earlier listeners are removed
            // first. Without this, one click would also upgrade every building selected before.
            contentDetail.upgradeButton.button.onClick.RemoveAllListeners();
            contentDetail.upgradeButton.button.onClick.AddListener(() =>
            {
                ((TabButtonItemBuilding)tabButton).UpgradeBuilding();
            });


            contentDetail.gameObject.SetActive(true);

        }

        /// <summary>
        /// Unlike the base version, this hides all three detail panels and then toggles only the
        /// terminal's, so the terminal panel is the one displayed when the tab opens.
        /// </summary>
        public override void ShowContent(bool show)
        {
            if (show && refreshButtonsOnOpen)
            {
                RefreshButtonsOnOpen();
            }
            tab.SetActive(show);
            gameObject.SetActive(show);
            HideAllContentDetails();
            contentDetailTerminal.gameObject.SetActive(show);
        }



        /// <summary>
        /// Updates stats, stars and next price in place. The name and the upgrade listener stay as
        /// ShowContentDetail set them.
        /// </summary>
        public void ReloadDetail(Building building)
        {
            TabContentDetailBuilding contentDetail = null;

            switch (building)
            {
                case Terminal _:
                    contentDetail = contentDetailTerminal;
                    break;

                case Tower _:
                    contentDetail = contentDetailTower;
                    break;
                case Hangar _:
                    contentDetail = contentDetailHangar;
                    break;
            }

            contentDetail.SetUpgradeStats();
            contentDetail.ShowStars(building.level, building.maxLevel);
            contentDetail.upgradeButton.SetButton(building.GetNextUpgradePrice());
        }


        void HideAllContentDetails()
        {
            contentDetailTerminal.gameObject.SetActive(false);
            contentDetailTower.gameObject.SetActive(false);
            contentDetailHangar.gameObject.SetActive(false);
        }

    }

}
