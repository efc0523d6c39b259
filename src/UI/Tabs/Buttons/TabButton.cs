/*
 * Base for tab buttons, holding the Button component they wrap.
 */
using UI.Canvas.GameUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tabs.Buttons {
    public class TabButton : MonoBehaviour {
        public Button button;
    }
}
