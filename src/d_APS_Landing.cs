using UnityEngine;

public class d_APS_Landing : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.Landing;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_Landing();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // The model's animation event NextAirplaneState moves on to the next state.
        return false;
    }

    public override bool CanProceed(Airplane airplane)
    {
        return airplane.runway.isFree;
    }
}
