/*
 * Tab upgrade button that shows a price or "MAX".
 */
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.Buttons
{
    public class TabButtonUpgrade : TabButton
    {
        #region PriceText
        public Text priceText;
        #endregion

        #region Methods
        /// <summary>
        /// Any non-negative price, including 0, is purchasable and shows as "$ 0". A negative price
        /// marks the max level and disables the button.
        /// </summary>
        public void SetButton(int price)
        {
            if (price >= 0)
            {
                button.interactable = true;
                priceText.text = "$ " + price.ToString();
            }
            else
            {
                button.interactable = false;
                priceText.text = "MAX";
            }
        }
        #endregion
    }
}
