/*
 * MoveFromHoldingToGate state: it maps only the state to the airplane's A_MoveFromHoldingToGate,
 * and its end is left to AirplaneStateBase.
 */
using UnityEngine;

public class d_APS_MoveFromHoldingToGate : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveFromHoldingToGate;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveFromHoldingToGate();
    }
}
