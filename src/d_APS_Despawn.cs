/*
 * Airplane state that despawns the airplane in Action and reports itself ended right away instead
 * of waiting for the tow.
 */
using UnityEngine;

public class d_APS_Despawn : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.None;
    }

    public override void Action(Airplane airplane)
    {
        airplane.Despawn();
    }

    public override bool StateEnded(Airplane airplane)
    {
        return true;
    }
}
