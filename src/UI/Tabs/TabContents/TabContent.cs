/*
 * Base class for one tab page of the management modal: it holds a row of item buttons under
 * horizontalLG and a detail panel for the selected item. Subclasses fill the row through
 * GenerateButtonsRow and the purchase-button hooks, and InitDetail builds the detail panel. A
 * click on an item button calls ShowContentDetail, which goes through ActiveItemButton so only one
 * button is highlighted. ShowContent shows or hides the tab, the page and its detail together, and
 * first refreshes the buttons when refreshButtonsOnOpen is set.
 */
using System.Collections.Generic;

using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;
using UI.Modals;

using UnityEngine;
using UnityEngine.UI;


namespace UI.Tabs.TabContents
{
    public abstract class TabContent : MonoBehaviour
    {
        public HorizontalLayoutGroup horizontalLG;
        public Sprite tabButtonIcon;
        public TabContentDetail tabContentDetail;
        public Sprite tabIcon;

        [HideInInspector]
        public Tab tab;
        [HideInInspector]
        public List<TabButtonItem> itemButtonsList = new List<TabButtonItem>();
        [HideInInspector]
        public ManagementModal managementModal;

        protected TabButtonItem activeItemButton;
        /// <summary>
        /// This field is not serialized, so it is true each time the component loads, whatever the
        /// inspector holds. RefreshButtonsOnOpen clears it, and any caller can set it again to
        /// force a refresh on the next open.
        /// </summary>
        [System.NonSerialized]
        public bool refreshButtonsOnOpen = true;
        /// <summary>
        /// The setter turns off the previous button before it stores and turns on the new one, so
        /// at most one button is highlighted. The value must not be null, because SetActive is
        /// called on it.
        /// </summary>
        public TabButtonItem ActiveItemButton
        {
            get => activeItemButton;
            set
            {

                if (activeItemButton != null)
                {
                    activeItemButton.SetActive(false);
                }
                activeItemButton = value;
                activeItemButton.SetActive(true);
            }
        }


        public virtual void ShowContent(bool show)
        {
            // The refresh runs before the objects are turned on, so the buttons are already up to
            // date when they appear.
            if (show && refreshButtonsOnOpen)
            {
                RefreshButtonsOnOpen();
            }      
            tab.SetActive(show);
            gameObject.SetActive(show);
            tabContentDetail.gameObject.SetActive(show);
        }

        public virtual void GenerateButtonsRow() { }

        public virtual void GeneratePurchaseButton()
        {
            //Instantiate button
            TabButtonPurchase purchaseButton = Instantiate(managementModal.purchaseButtonPrefab, horizontalLG.transform);

            //Add listener
            purchaseButton.button.onClick.AddListener(() =>
            {
                PurchaseItem(purchaseButton);
            });

        }

        public virtual void PurchaseItem(TabButtonPurchase purchaseButton)
        {
            
        }

        public virtual void ShowContentDetail(TabButtonItem tabButton)
        {
            ActiveItemButton = tabButton;

        }

        public virtual void InitDetail()
        {

            //Content Detail
            tabContentDetail = Instantiate(tabContentDetail, managementModal.tabContentDetails.transform);
            tabContentDetail.tabContent = this;

            tabContentDetail.upgradeButton = Instantiate(managementModal.upgradeButtonPrefab, tabContentDetail.upgradeButtonWrapper.transform);


        }

        public virtual void RefreshButtonsOnOpen()
        {
            refreshButtonsOnOpen = false;
        }

        public virtual void RefreshStars()
        {

        }

        /// <summary>
        /// index is a position in itemButtonsList, which follows the order in which the buttons
        /// were added.
        /// </summary>
        public virtual void ActivateItemButton(int index)
        {
            itemButtonsList[index].gameObject.SetActive(true);
        }

    }
}
