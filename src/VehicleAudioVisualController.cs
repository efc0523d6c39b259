/*
 * Sits on a child object of a vehicle and offers argument-free methods that forward to the parent
 * VehicleController or to AirportManager for fuel refills, bus unloading and sounds. Typed calls
 * cast with as, so calling a fuel or bus method on another vehicle type throws.
 */
using UnityEngine;

public class VehicleAudioVisualController : MonoBehaviour
{
    VehicleController vehicle;
    private void Awake()
    {
        vehicle = GetComponentInParent<VehicleController>();
    }

    #region RefuelStairEvents
    public void RotateAndMoveFuelVehicle()
    {
        // Moves the parent vehicle object, not this child, to the refuel entry point.
        GeneralMethods.SetTransform(transform.parent.gameObject, VehiclesManager.instance.fuelRefuelPointIn);

    }
    /// <summary>
    /// This is how a FuelVehicle leaves its Refueling step, which has no exit of its own.
    /// </summary>
    public void ReturnFromRefuel()
    {
        (vehicle as FuelVehicle).ChangeFuelStateAndEvent(FuelVehicle.FuelState.ReturnFromRefuel);
    }
    public void UnloadBus()
    {
        (vehicle as BusController).Unload();
    }
    #endregion
    public void IdleSound()
    {
        vehicle.PlaySound(vehicle.idleSound, true);
    }

    public void StartSoundBus()
    {
        vehicle.PlaySound((vehicle as BusController).startSound, false);
    }

    /// <summary>
    /// Refills the fuel load before the puff effect.
    /// </summary>
    public void MakeFuelPuffIn()
    {
        (vehicle as FuelVehicle).RefuelUnits();
        AirportManager.instance.MakeFuelPuff(true);
    }

    public void MakeFuelPuffOut()
    {
        AirportManager.instance.MakeFuelPuff(false);
    }
    public void MakeBusPuffIn()
    {
        (vehicle as BusController).SetPassengers();
        AirportManager.instance.MakeBusPuff(true);
    }

    public void MakeBusPuffOut()
    {
        AirportManager.instance.MakeBusPuff(false);
    }
}
