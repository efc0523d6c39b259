/*
 * Contract for an airplane state: its kind, an action, and end and proceed checks.
 */
using UnityEngine;

public interface IAirplaneState
{
	AirplanesManager.AirplaneState GetAirplaneState();
	void Action(Airplane airplane);

	bool StateEnded(Airplane Airplane);

	bool CanProceed (Airplane Airplane);
}
