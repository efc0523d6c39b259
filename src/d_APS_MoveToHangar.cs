/*
 * MoveToHangar state: it runs the airplane's A_MoveToHangar, and AirplaneStateBase's StateEnded
 * decides when it ends.
 */
using UnityEngine;

public class d_APS_MoveToHangar : AirplaneStateBase
{
    public override AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.MoveToHangar;
    }

    public override void Action(Airplane airplane)
    {
        airplane.A_MoveToHangar();
    }
}
