using UnityEngine;

public class d_APS_PrepareForHangar : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.PrepareForHangar;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_PrepareForHangar();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // The model's animation event NextAirplaneState moves on to the next state.
        return false;
    }
}
