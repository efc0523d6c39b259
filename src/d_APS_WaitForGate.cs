using UnityEngine;

public class d_APS_WaitForGate : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.WaitForGate;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_WaitForGate();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // The player picks the gate (InputManager).
        return airplane.gate != null;
    }
}
