/*
 * Level asset describing airplane arrivals. Start airplanes come with a start state, time and
 * gate, and later groups come with a time offset. Each airplane is set up by model, call sign,
 * airport, airline, country and material.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WavesDataFile", menuName = "Level/Waves", order = 2)]
public class WavesData : ScriptableObject
{
    public List<ld_StartAirplane> StartAirplanes = new List<ld_StartAirplane>();
    public List<ld_Airplane> Airplanes = new List<ld_Airplane>();

    [System.Serializable]
    public struct ld_StartAirplane
    {
        public AirplanesManager.AirplaneStartState state;
        public int airplaneTime;
        public int gateID;
        public List<ld_AirplaneSetup> Airplanes;
    }

    [System.Serializable]
    public struct ld_Airplane
    {
        public float TimeOffset;
        public List<ld_AirplaneSetup> Airplanes;
    }

    /// <summary>
    /// ScriptingLevel04 spawns its scripted airplane from one of these setups.
    /// </summary>
    [System.Serializable]
    public struct ld_AirplaneSetup
    {
        public AirplanesManager.AirplaneModel Model;

        public string CallSign;
        public string Airport;
        public string Airlines;
        public AirportManager.Country Country;

        public Material Material;
    }

    /// <summary>
    /// A wave nests airplane groups under its own time offset.
    /// </summary>
    [System.Serializable]
    public struct ld_Wave
    {
        public List<ld_Airplane> Airplanes;
        public float TimeOffset;
    }
}
