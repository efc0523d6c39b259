using UnityEngine;

public class d_APS_WaitForTakeoff : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.WaitForTakeoff;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_WaitForTakeOff();
    }

    public override bool StateEnded(Airplane airplane)
    {
        return true;
    }

    public override bool CanProceed(Airplane airplane)
    {
        // Takes the runway once it is free.
        return airplane.IsWaitingForTakeoff();
    }
}
