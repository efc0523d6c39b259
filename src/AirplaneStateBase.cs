/*
 * Base airplane state that subclasses override: it reports no state type, does nothing in Action,
 * and always lets the airplane proceed.
 */
using UnityEngine;

public class AirplaneStateBase : MonoBehaviour, IAirplaneState
{
    public virtual AirplanesManager.AirplaneState GetAirplaneState()
    {
        return AirplanesManager.AirplaneState.None;
    }

    public virtual void Action(Airplane airplane) { }

    /// <summary>
    /// A state ends once the airplane's tow agent reports that it reached its target.
    /// </summary>
    public virtual bool StateEnded(Airplane airplane)
    {
        return airplane.tow.agentController.ReachTarget();
    }

    public virtual bool CanProceed(Airplane airplane)
    {
        return true;
    }
}
