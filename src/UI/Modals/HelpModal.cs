/*
 * A Modal that adds nothing to the base class's open and close behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using UI.Tabs.Buttons;
using UI.Modals;
using UI.Tabs.TabContents;

namespace UI.Modals
{
    public class HelpModal : Modal
    {
    }
}
