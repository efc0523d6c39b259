/*
 * HangarPilotIn state: its action runs the airplane's A_HangarPilotIn, and the state counts as
 * ended only while the airplane's isHangarPilotIn flag reads true.
 */
using UnityEngine;

public class d_APS_HangarPilotIn : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.HangarPilotIn;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_HangarPilotIn();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // Set when the pilot reaches the door.
        return airplane.isHangarPilotIn;
    }
}
