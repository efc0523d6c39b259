/*
 * Handle state: its action runs the airplane's A_Handle, and the state ends once the airplane's
 * IsHandlingDone returns true.
 */
using UnityEngine;

public class d_APS_Handle : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.Handle;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_Handle();
    }

    public override bool StateEnded(Airplane airplane)
    {
        return airplane.IsHandlingDone();
    }
}
