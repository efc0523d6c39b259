/*
 * Level asset of tuning numbers: the playlist, starting money, star score and vehicle prices. It
 * also holds the airsm, airmd and airlg reward, time and fuel values, the vehicle start and max
 * amounts, and terminal and hangar settings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "VariablesDataFile", menuName = "Level/VariablesData", order = 10)]
public class VariablesData : ScriptableObject
{
    public AudioClip[] playlist;
    public int startMoney;

    public int maxStarsScore;

    public int fuelVehicleBuyPrice;
    public int stairVehicleBuyPrice;
    public int baggageVehicleBuyPrice;
    public int busVehicleBuyPrice;

    [Space]
    public int airsm_Reward;
    public int airmd_Reward;
    public int airlg_Reward;
    public int airsm_Time;
    public int airmd_Time;
    public int airlg_Time;

    [Space]
    public int airsm_FuelUnits;
    public int airmd_FuelUnits;
    public int airlg_FuelUnits;
    public int airsm_FuelUnitTick;
    public int airmd_FuelUnitTick;
    public int airlg_FuelUnitTick;

    [Space]
    public int fuelVehicleStartAmount = 1;
    public int stairVehicleStartAmount = 1;
    public int baggageVehicleStartAmount = 1;
    public int busVehicleStartAmount = 1;
    public int fuelVehicleMaxAmount = 3;
    public int stairVehicleMaxAmount = 3;
    public int baggageVehicleMaxAmount = 3;
    public int busVehicleMaxAmount = 3;


    /// <summary>
    /// These defaults apply only to new assets; values saved in an existing asset take their place.
    /// </summary>
    public float airplaneAfterTimeConst = .5f;
    public int passengerReward = 2;
    public int fuelUnitSellPrice = 2;
    public int fuelUnitBuyPrice = 2;

    /// <summary>
    /// This one has no initializer, so it is 0 unless the asset sets it.
    /// </summary>
    public int startTerminalIncomingCapacity;

    /// <summary>
    /// Defaults of 2 hangars and a 500 hangar reward; hangarMaxCapacity starts at 0.
    /// </summary>
    public int hangarsCount = 2;
    public int hangarMaxCapacity;
    public int hangarReward = 500;
}
