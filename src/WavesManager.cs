/*
 * Sends the level's wave airplanes to the first runway from one coroutine that Start begins. For
 * each wave entry it waits that entry's TimeOffset, then waits frame by frame until spawning is
 * allowed, the runway is free and a setup that is not in use is left, and then picks one of those
 * setups at random. On the endless levels (-1 and -2) it records each spawned model and call sign
 * until FreeAirplane releases them, and runs the wave list again from the start each time it ends.
 * It also fills the status bar's airplane texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WavesManager : MonoBehaviour
{
    public static WavesManager instance = null;

    /// <summary>
    /// While false, the coroutine stays at its per-frame wait and spawns nothing.
    /// </summary>
    public bool canSpawnAirplane = true;

    private int airplaneIndex;
    private int airplanesCount;

    // model and call sign of each wave airplane still in the level (endless levels only)
    private List<string> usedAirplanes = new List<string>();

    // how many airplanes have come so far, start airplanes included
    public int AirplaneIndex
    {
        get { return airplaneIndex; }
    }

    // airplanes served on the endless levels
    public int AirplanesCount
    {
        get { return airplanesCount; }
        set
        {
            airplanesCount = value;
            UI.Canvas.GameUI.GameUICanvas.instance.statusBar.SetAirplanesCountText(airplanesCount.ToString());
        }
    }

    void Awake()
    {
        InitInstance();
    }

    void Start()
    {
        // Counting starts after the start airplanes, so the first wave airplane raises the index
        // past them.
        airplaneIndex = DataManager.instance.LevelData.WavesData.StartAirplanes.Count;
        // On endless levels this shows int.MaxValue, which prints as 2147483647.
        UI.Canvas.GameUI.GameUICanvas.instance.statusBar.airplanesMaxText.text = CountAirplanes().ToString();
        StartCoroutine(SpawnAirplanes());
    }

    // every airplane of the level; the endless levels never run out
    public int CountAirplanes()
    {
        if (IsEndlessLevel())
            return int.MaxValue;

        WavesData wavesData = DataManager.instance.LevelData.WavesData;
        return wavesData.StartAirplanes.Count + wavesData.Airplanes.Count;
    }

    // the airplane has left an endless level, so it may come again
    public void FreeAirplane(AirplanesManager.AirplaneModel model, string callSign)
    {
        usedAirplanes.Remove(AirplaneKey(model, callSign));
    }

    IEnumerator SpawnAirplanes()
    {
        List<WavesData.ld_Airplane> airplanes = DataManager.instance.LevelData.WavesData.Airplanes;
        Runway runway = AirportManager.instance.runways[0];
        int i = 0;

        while (i < airplanes.Count)
        {
            yield return new WaitForSeconds(airplanes[i].TimeOffset);

            // The free setups are counted again every frame, so a setup that FreeAirplane releases
            // ends the wait.
            while (!canSpawnAirplane || !runway.isFree || FreeSetups(airplanes[i].Airplanes).Count == 0)
                yield return null;

            List<WavesData.ld_AirplaneSetup> setups = FreeSetups(airplanes[i].Airplanes);
            // Random.Range with int arguments leaves out its upper bound, so the pick is one of
            // indexes 0 to Count - 1.
            WavesData.ld_AirplaneSetup setup = setups[Random.Range(0, setups.Count)];

            if (IsEndlessLevel())
                usedAirplanes.Add(AirplaneKey(setup.Model, setup.CallSign));

            AirplanesManager.instance.InitAirplane(runway, setup, true);
            airplaneIndex++;

            // the endless levels start the waves again
            if (++i >= airplanes.Count && IsEndlessLevel())
                i = 0;
        }
    }

    List<WavesData.ld_AirplaneSetup> FreeSetups(List<WavesData.ld_AirplaneSetup> setups)
    {
        return setups.FindAll(s => !usedAirplanes.Contains(AirplaneKey(s.Model, s.CallSign)));
    }

    string AirplaneKey(AirplanesManager.AirplaneModel model, string callSign)
    {
        // The key joins the model's enum name, one space and the call sign.
        return model + " " + callSign;
    }

    bool IsEndlessLevel()
    {
        return GameManager.instance.IsLevel(-1) || GameManager.instance.IsLevel(-2);
    }

    private void InitInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
