/*
 * MoveFromHangar state: it runs the airplane's A_MoveFromHangar, and AirplaneStateBase's own
 * StateEnded decides when it ends.
 */
using UnityEngine;

public class d_APS_MoveFromHangar : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveFromHangar;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveFromHangar();
    }
}
