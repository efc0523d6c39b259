/*
 * Detail view holding the building it describes.
 */
using UI.Tabs.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.TabContentDetails
{
    public class TabContentDetailBuilding : TabContentDetail
    {
        #region Building
        [HideInInspector]
        public Building building;
        #endregion

    }
}
