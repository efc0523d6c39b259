/*
 * A tabbed modal. In Start it wires the close button and, for each TabContent prefab in
 * tabContentsList, instantiates it under tabContents, creates a Tab button that switches to that
 * index, builds its buttons row and hides it. Each list entry is then replaced with its instance.
 * Opening selects tab 0, and ActiveTab's setter hides the old content before showing the new.
 * Closing, and the end of a hide animation, mark every tab to refresh its buttons the next time it
 * opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Tabs.Buttons;
using UI.Modals;
using UI.Tabs.TabContents;

namespace UI.Modals
{
    public class ManagementModal : Modal
    {
        public Tab tabPrefab;
        public Button closeButton;

        public HorizontalLayoutGroup tabPanel;

        public RectTransform tabContents;
        public RectTransform tabContentDetails;

        public Image starPrefab;
        public TabButtonPurchase purchaseButtonPrefab;
        public TabButtonUpgrade upgradeButtonPrefab;
        public Color starNormalColor;
        public Color startDisableColor;

        public List<TabContent> tabContentsList;


        TabContent activeTab;

        /// <summary>
        /// Only one tab content is visible at a time; null on either side is skipped.
        /// </summary>
        public TabContent ActiveTab { get { return activeTab; }
            set {
                if (activeTab != null)
                    activeTab.ShowContent(false);
                activeTab = value;
                if (activeTab != null)
                    activeTab.ShowContent(true);
            } }

        private void Start()
        {
            closeButton.onClick.AddListener(() => { CloseModal(); });

            CreateTabs();
        }

        public override void OpenModal()
        {
            // If this modal was already the active one, base.OpenModal closes it instead, yet tab
            // 0 is still selected.
            base.OpenModal();
            SwitchToTab(0);
        }

        public override void CloseModal()
        {
            ResetRefreshOnOpen();
            base.CloseModal();
        }

        public void SwitchToTab(int i)
        {
            ActiveTab = tabContentsList[i];
            // Each switch also opens the detail of the tab's first item button, so every tab needs
            // at least one entry in itemButtonsList.
            ActiveTab.ShowContentDetail(ActiveTab.itemButtonsList[0]);
        }

        void CreateTabs()
        {
            for (int i = 0; i < tabContentsList.Count; i++) 
            {
                TabContent tabContent = Instantiate(tabContentsList[i], tabContents.transform);
                tabContent.managementModal = this;
                tabContent.InitDetail();
                tabContent.tab = CreateTab(i, tabContent.tabIcon);
                tabContent.GenerateButtonsRow();
                tabContent.ShowContent(false);
                // From here on the list holds scene instances rather than prefabs, and SwitchToTab
                // works on those.
                tabContentsList[i] = tabContent;
            }
        }

        Tab CreateTab(int index, Sprite tabIcon)
        {
            Tab tab = Instantiate(tabPrefab, tabPanel.transform);
            tab.SetIcon(tabIcon);

            // index is this call's own parameter, so each tab's listener keeps its own number
            // instead of the loop's final value.
            tab.button.onClick.AddListener(() => { SwitchToTab(index); });
            return tab;
        }

        void ResetRefreshOnOpen()
        {
            foreach (TabContent tsc in tabContentsList)
                tsc.refreshButtonsOnOpen = true;
        }

        protected override IEnumerator IE_ShowModal(bool show)
        {
            // Waits for the base scale animation to finish; only after a hide does it hide the tab
            // content and set the refresh flags.
            yield return base.IE_ShowModal(show);
            if (!show)
            {
                ActiveTab.ShowContent(false);
                ResetRefreshOnOpen();
            }
        }
    }
}
