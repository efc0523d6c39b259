/*
 * Airplane info block; adds nothing to sp_infoBlock.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SidePanel.AirplaneSidePanel {
    public class AirplaneInfoBlock : sp_infoBlock {
    }
}
