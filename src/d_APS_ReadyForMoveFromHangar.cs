/*
 * ReadyForMoveFromHangar state: its action runs the airplane's A_ReadyForMoveFromHangar, and the
 * state ends on the airplaneController's isMovingFromHangar flag, the same flag that ends
 * HangarWork.
 */
using UnityEngine;

public class d_APS_ReadyForMoveFromHangar : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.ReadyForMoveFromHangar;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_ReadyForMoveFromHangar();
    }

    public override bool StateEnded(Airplane airplane)
    {
        return airplane.airplaneController.isMovingFromHangar;
    }
}
