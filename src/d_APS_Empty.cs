/*
 * Airplane state whose StateEnded always returns false, so it never ends on its own.
 */
using UnityEngine;

public class d_APS_Empty : AirplaneStateBase
{
    public override bool StateEnded(Airplane airplane)
    {
        return false;
    }

    public override bool CanProceed(Airplane airplane)
    {
        return true;
    }
}
