using UnityEngine;

public class d_APS_StartEngine : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.StartEngine;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_StartEngine();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // The model's animation event NextAirplaneState moves on to the next state.
        return false;
    }
}
