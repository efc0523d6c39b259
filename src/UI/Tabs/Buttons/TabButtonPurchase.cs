/*
 * Tab purchase button that adds a price label to TabButton.
 */
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.Buttons
{
    public class TabButtonPurchase : TabButton
    {
        #region PriceText
        public Text priceText;
        #endregion
    }
}
