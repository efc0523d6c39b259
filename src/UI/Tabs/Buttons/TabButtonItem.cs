/*
 * List entry button in a tab. It shows an icon, an active or inactive background with an arrow,
 * and a row of level stars. Stars are colored using colors taken from the tab content's management
 * modal. Subclasses create the stars and refresh them from the item they show.
 */
using System.Collections.Generic;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.Buttons
{
    public class TabButtonItem : TabButton
    {
        public Image iconImage;
        public Image buttonImage;

        public Sprite bgActiveImage;
        public Sprite bgInActivateImage;

        public HorizontalLayoutGroup starsHorizontalLG;
        public Image arrow;

        /// <summary>
        /// Subclasses fill this in GenerateStars. The index-based star methods need an index below
        /// its count, or the List indexer throws.
        /// </summary>
        protected List<Image> starsList = new List<Image>();

        #region TabContent
        [HideInInspector]
        public TabContent tabContent;
        #endregion

        /// <summary>
        /// Does nothing here. Subclasses override it to redraw from their item.
        /// </summary>
        public virtual void RefreshButton()
        {
            
        }

        public virtual void GenerateStars(Image starPrefab)
        {

        }

        /// <summary>
        /// Reads tabContent.managementModal, so tabContent must be assigned before any star is
        /// colored.
        /// </summary>
        public virtual void ActivateStar(int index)
        {
            starsList[index].color = tabContent.managementModal.starNormalColor;
        }

        public void DisableStar(int index)
        {
            starsList[index].color = tabContent.managementModal.startDisableColor;
        }

        public void DisableAllStars()
        {
            for (int i = 0; i < starsList.Count; i++)
            {
                DisableStar(i);
            }
        }

        /// <summary>
        /// Resets every star to the disabled color. Overrides then recolor the earned ones.
        /// </summary>
        public virtual void RefreshStars()
        {
            DisableAllStars();
        }

       

        /// <summary>
        /// The arrow is shown only for the active button.
        /// </summary>
        public void SetActive(bool active)
        {
            if (active)
            {
                buttonImage.sprite = bgActiveImage;
            }
            else
            {
                buttonImage.sprite = bgInActivateImage;
            }

            ShowArrow(active);
        }

        public void ShowArrow(bool show)
        {
            arrow.gameObject.SetActive(show);
        }

        public virtual void ActivateItemButton()
        {
            gameObject.SetActive(true);
        }
    }
}
