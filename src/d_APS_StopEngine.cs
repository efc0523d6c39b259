using UnityEngine;

public class d_APS_StopEngine : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.StopEngine;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_StopEngine();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // The model's animation event NextAirplaneState moves on to the next state.
        return false;
    }
}
