using UnityEngine;

public class d_APS_Takeoff : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.Takeoff;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_TakeOff();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // The model's animation event NextAirplaneState moves on to the next state.
        return false;
    }
}
