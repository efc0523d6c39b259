using UnityEngine;
using UnityEngine.UI;
using UI.Tabs;
using DG.Tweening;
using UI.Tabs.Buttons;
using UI.Modals;
using UI.Tabs.TabContents;
using Doozy.Engine.UI;

namespace UI.Modals
{
    public class HelpModal : Modal
    {
    }
}
