/*
 * MoveFromStartToRunway state: it maps only the state to the airplane's A_MoveFromStartToRunway,
 * and its end is left to AirplaneStateBase.
 */
using UnityEngine;

public class d_APS_MoveFromStartToRunway : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveFromStartToRunway;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveFromStartToRunway();
    }
}
