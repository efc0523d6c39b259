/*
 * Tab header that switches between active and inactive backgrounds and icon colors.
 */
using UI.Tabs.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs
{
    public class Tab : MonoBehaviour
    {
        public Image iconImage;
        public Image activeBGImage;
        public Image inActiveBGImage;

        public Button button;

        public Color tabIconActiveColor;
        public Color tabIconInActivelColor;
        
        

        /// <summary>
        /// Every tab starts in the inactive look until something activates it.
        /// </summary>
        void Awake()
        {
            SetActive(false);
        }

        public void SetIcon(Sprite icon)
        {
            iconImage.sprite = icon;
        }

        public void SetActive(bool active)
        {
            activeBGImage.gameObject.SetActive(active);
            inActiveBGImage.gameObject.SetActive(!active);

            if(active)
            {
                iconImage.color = tabIconActiveColor;
            }
            else
            {
                iconImage.color = tabIconInActivelColor;
            }
        }
    }
}
