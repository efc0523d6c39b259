/*
 * MoveFromExitToHolding state: it maps only the state to the airplane's A_MoveFromExitToHolding,
 * and its end is left to AirplaneStateBase.
 */
using UnityEngine;

public class d_APS_MoveFromExitToHolding : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveFromExitToHolding;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveFromExitToHolding();
    }
}
