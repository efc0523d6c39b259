/*
 * Keeps a single game UI canvas that clones each prefab listed in ToInstantiate under itself and
 * exposes the clones by type. Awake swaps the list entries for the clones, then wires the status
 * bar buttons to the vehicles, buildings and menu modals. The two upgrade modals are gated by
 * level.
 */
using System.Collections.Generic;
using UI.Cards;
using UI.Modals;
using UI.SidePanel;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Canvas.GameUI {
	public class GameUICanvas : MonoBehaviour {

		public static GameUICanvas instance;

		//make sure that SPs come after statusbar here so that sp will hide the forced-on-top statusbar
		public List<CanvasChild> ToInstantiate;

		/// <summary>
		/// Each accessor searches the list for the first child of that type and returns null if
		/// there is none; before Awake runs, it returns the prefab.
		/// </summary>
		public CardsWrapper cardsWrapper => (CardsWrapper)ToInstantiate.Find((x) => { return x is CardsWrapper; });
		public StatusBar statusBar => (StatusBar)ToInstantiate.Find ((x) => { return x is StatusBar; });
		public ManagementModal managementModal => (ManagementModal)ToInstantiate.Find ((x) => { return x is ManagementModal; });
		public ModalsWrapper modalsWrapper => (ModalsWrapper)ToInstantiate.Find ((x) => { return x is ModalsWrapper; });
		public SidePanelWrapper sidePanelWrapper => (SidePanelWrapper)ToInstantiate.Find ((x) => { return x is SidePanelWrapper; }); 
		public MenuModalsWrapper menuModalsWrapper => (MenuModalsWrapper)ToInstantiate.Find ((x) => { return x is MenuModalsWrapper; });

		void Awake() {
			if (!instance) {
				instance = this;
			} else if (instance != this) {
				// A duplicate removes only this component, not its GameObject, and skips
				// instantiation.
				Destroy (this);
				return;
			}
            for (var x = 0; x < ToInstantiate.Count; x++)
			{
				// Writing each clone back into the list makes the accessors return scene
				// instances, so the listener wiring must come after this loop.
				ToInstantiate[x] = Instantiate (ToInstantiate[x], transform);
			}
			statusBar.vehiclesButton.onClick.AddListener(() => {
                if(CanOpenUpgradesModal()) {
					modalsWrapper.vehiclesModal.OpenModal();
                }
				return;
			});
			statusBar.buildingsButton.onClick.AddListener(() => {
                if(CanOpenUpgradesModal()) {
					modalsWrapper.buildingsModal.OpenModal();
				}
				return;
			});
			statusBar.menuButton.onClick.AddListener(() => {
				menuModalsWrapper.menuModal.OpenMenuModal();
				return;
			});
		}

        private bool CanOpenUpgradesModal()
        {
			// Levels 4, 6 and 9 block upgrades while the ScriptingLevel04 flag stops airplane
			// actions, and level 1 always blocks; for example, level 6 with the flag false returns
			// true.
			if (GameManager.instance.IsLevel(4) || GameManager.instance.IsLevel(6) || GameManager.instance.IsLevel(9)) {
                if (ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions) {
                    return false;
                }
            }
            if (GameManager.instance.IsLevel(1)) {
                return false;
            }
            return true;
        }
    }
}
