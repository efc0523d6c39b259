/*
 * MoveFromRunwayToExit state: it runs the airplane's A_MoveFromRunwayToExit, and
 * AirplaneStateBase's own StateEnded decides when it ends.
 */
using UnityEngine;

public class d_APS_MoveFromRunwayToExit : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveFromRunwayToExit;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveFromRunwayToExit();
    }
}
