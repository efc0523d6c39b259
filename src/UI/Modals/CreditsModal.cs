/*
 * Enables the CreditsScroll before the base open and disables it after the base close starts, so
 * the credits only scroll between opening and closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Tabs.Buttons;
using UI.Modals;
using UI.Tabs.TabContents;

namespace UI.Modals
{
    public class CreditsModal : Modal
    {
        public CreditsScroll scroll;

        public override void OpenModal()
        {
            scroll.enabled = true;
            base.OpenModal();
        }

        public override void CloseModal()
        {
            base.CloseModal();
            scroll.enabled = false;
        }
    }
}
