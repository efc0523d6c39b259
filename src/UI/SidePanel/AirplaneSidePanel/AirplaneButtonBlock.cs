/*
 * Airplane button block; adds nothing to sp_buttonBlock.
 */
using UnityEngine;

namespace UI.SidePanel.AirplaneSidePanel {

    public class AirplaneButtonBlock :  sp_buttonBlock {
        
    }

}
