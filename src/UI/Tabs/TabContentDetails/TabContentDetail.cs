/*
 * Detail view for a selected tab item. It shows the name, a star row colored from the management
 * modal's star prefab and colors, and an upgrade area whose stats text subclasses fill.
 */
using System;
using System.Collections.Generic;
using UI.Tabs.Buttons;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetail : MonoBehaviour
    {
        public Text nameText;

        #region Stars
        public HorizontalLayoutGroup starsHorizontalLG;
        [HideInInspector]
        public List<Image> starsList;
        #endregion

        #region Upgrade
        public RectTransform upgradeButtonWrapper;

        public Text upgradeStatsText;
        [HideInInspector]
        public TabButtonUpgrade upgradeButton;
        #endregion

        #region TabContent
        [HideInInspector]
        public TabContent tabContent;
        #endregion

        #region Methods
        /// <summary>
        /// Zero or negative counts add nothing.
        /// </summary>
        public virtual void GenerateStars(int count)
        {
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Image star = Instantiate(tabContent.managementModal.starPrefab, starsHorizontalLG.transform);
                    starsList.Add(star);
                }
            }
        }

        /// <summary>
        /// The row only ever grows to max. For example, 2 existing stars with max 4 adds 2, and
        /// current 3 then colors indices 0 to 2 and leaves index 3 disabled.
        /// </summary>
        public virtual void ShowStars(int current, int max)
        {
            // If the list already holds more than max, the extra stars stay and are only disabled.
            GenerateStars(max - starsList.Count);

            DisableAllStars();

            for (int i = 0; i < current; i++)
            {
                ActivateStar(i);
            }
        }

        public virtual void SetUpgradeStats()
        {

        }

        void DisableAllStars()
        {
            foreach (Image star in starsList)
            {
                star.color = tabContent.managementModal.startDisableColor;
            }
        }


        void ActivateStar(int index)
        {
            starsList[index].color = tabContent.managementModal.starNormalColor;
        }
        #endregion
    }
}
