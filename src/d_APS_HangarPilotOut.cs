/*
 * HangarPilotOut state: its action runs the airplane's A_HangarPilotOut, and the state ends once
 * the airplaneController's isHangarDone flag is true.
 */
using UnityEngine;

public class d_APS_HangarPilotOut : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.HangarPilotOut;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_HangarPilotOut();
    }

    public override bool StateEnded(Airplane airplane)
    {
        return airplane.airplaneController.isHangarDone;
    }
}
