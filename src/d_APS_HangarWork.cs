using UnityEngine;

public class d_APS_HangarWork : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.HangarWork;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_HangarWork();
    }

    public override bool StateEnded(Airplane airplane)
    {
        // Set once the hangar timer has refilled the airplane's time.
        return airplane.airplaneController.isMovingFromHangar;
    }
}
