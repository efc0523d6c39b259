/*
 * ReadyForTakeoff state: its action runs the airplane's A_ReadyForTakeOff, and both StateEnded and
 * CanProceed return the airplane's IsReadyForTakeoff, so the state may proceed under exactly the
 * condition that ends it.
 */
using UnityEngine;

public class d_APS_ReadyForTakeoff : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.ReadyForTakeoff;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_ReadyForTakeOff();
    }

    public override bool StateEnded(Airplane airplane)
    {
        return airplane.IsReadyForTakeoff();
    }

    public override bool CanProceed(Airplane airplane)
    {
        return airplane.IsReadyForTakeoff();
    }
}
