/*
 * MoveFromGateToStart state: it runs the airplane's A_MoveFromGateToStart, and AirplaneStateBase's
 * own StateEnded decides when it ends.
 */
using UnityEngine;

public class d_APS_MoveFromGateToStart : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveFromGateToStart;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveFromGateToStart();
    }
}
