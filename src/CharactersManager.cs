/*
 * Pools the passengers, pilots and stewards used at the airport. The GetFree methods return an
 * inactive character from the matching list and instantiate a new one from the level's prefab data
 * when none is available. Update refreshes paths round-robin, one character or vehicle per frame,
 * across these three lists and the stair, fuel and baggage vehicle lists of VehiclesManager. A
 * coroutine started in Start checks active characters every 30 seconds and moves any that have
 * barely moved straight to their final destination. The prefab arrays are loaded in Start, so
 * generation needs Start to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharactersManager : MonoBehaviour
{
    public static CharactersManager instance = null;

    /// <summary>
    /// Generated characters are appended to these lists and reused later while their GameObject is
    /// inactive.
    /// </summary>
    public List<_CharacterController> passengersList;
    public List<_CharacterController> pilotsList;
    public List<_CharacterController> stewardsList;

    enum listType { passengers, pilots, stewards, stair, fuel, baggage };
    /// <summary>
    /// Starts at passengers, the enum's first value, with refreshIndex at 0, so the first cycle
    /// begins with the passenger list.
    /// </summary>
    listType refreshedList;
    int refreshIndex;

    /// <summary>
    /// Parent objects created in Awake: one holds generated passengers, the other pilots, stewards,
    /// Santa and elves.
    /// </summary>
    GameObject emptyPassengersObject;
    GameObject emptyPilotsStewardsObject;

    /// <summary>
    /// Copies of the level's character prefab lists; each entry holds a character prefab and its
    /// optional material variants.
    /// </summary>
    CharactersData.ld_CharacterPrefab[] passengerPrefabs;
    CharactersData.ld_CharacterPrefab[] pilotPrefabs;
    CharactersData.ld_CharacterPrefab[] militaryPilotPrefabs;
    CharactersData.ld_CharacterPrefab[] germanPrefabs;
    CharactersData.ld_CharacterPrefab[] stewardPrefabs;
    CharactersData.ld_CharacterPrefab[] santaPrefabs;
    CharactersData.ld_CharacterPrefab[] elvesPrefabs;

    void Awake()
    {
        InitInstance();

        emptyPassengersObject = GeneralMethods.CreateEmptyObject("Passengers");
        emptyPilotsStewardsObject = GeneralMethods.CreateEmptyObject("PilotsStewards");
    }

    void Start()
    {
        // Reads the level's character data from DataManager once; the generators index these
        // arrays.
        passengerPrefabs = DataManager.instance.LevelData.CharactersData.Passengers.ToArray();
        pilotPrefabs = DataManager.instance.LevelData.CharactersData.Pilots.ToArray();
        militaryPilotPrefabs = DataManager.instance.LevelData.CharactersData.MilitaryPilots.ToArray();
        stewardPrefabs = DataManager.instance.LevelData.CharactersData.Stewards.ToArray();
        germanPrefabs = DataManager.instance.LevelData.CharactersData.Germans.ToArray();
        santaPrefabs = DataManager.instance.LevelData.CharactersData.Santa.ToArray();
        elvesPrefabs = DataManager.instance.LevelData.CharactersData.Elves.ToArray();

        
        // The checker runs for the lifetime of this component, since its loop never exits.
        StartCoroutine(CharactersChecker());
    }

    void Update()
    {
        // Each frame either refreshes one entry of the current list or, once the index has passed
        // its end, resets and moves to the next list, so switching costs a frame. With 10
        // passengers, 2 pilots, 1 steward, no stairs, 3 fuel and no baggage vehicles, one cycle
        // takes 16 refresh frames plus 6 switch frames, 22 in all. Counts are read every frame, so
        // items added mid-cycle are refreshed when the index reaches them.
        switch (refreshedList)
        {
            case listType.passengers:
                if (refreshIndex < passengersList.Count) //refresh one character per frame
                {
                    passengersList[refreshIndex].pathFollower.refreshPath();
                    refreshIndex++;
                }
                else //go to next list
                {
                    refreshIndex = 0;
                    refreshedList = listType.pilots;
                }
                break;
            case listType.pilots:
                if (refreshIndex < pilotsList.Count)  //refresh one character per frame
                {
                    pilotsList[refreshIndex].pathFollower.refreshPath();
                    refreshIndex++;
                }
                else //go to next list
                {
                    refreshIndex = 0;
                    refreshedList = listType.stewards;
                }
                break;
            case listType.stewards:
                if (refreshIndex < stewardsList.Count)  //refresh one character per frame
                {
                    stewardsList[refreshIndex].pathFollower.refreshPath();
                    refreshIndex++;
                }
                else //go to next list
                {
                    refreshIndex = 0;
                    refreshedList = listType.stair;
                }
                break;
            case listType.stair:
                if (refreshIndex < VehiclesManager.instance.stairsVehiclesList.Count)  //refresh one vehicle per frame
                {
                    VehiclesManager.instance.stairsVehiclesList[refreshIndex].pathFollower.refreshPath();
                    refreshIndex++;
                }
                else //go to next list
                {
                    refreshIndex = 0;
                    refreshedList = listType.fuel;
                }
                break;
            case listType.fuel:
                if (refreshIndex < VehiclesManager.instance.fuelVehiclesList.Count)  //refresh one vehicle per frame
                {
                    VehiclesManager.instance.fuelVehiclesList[refreshIndex].pathFollower.refreshPath();
                    refreshIndex++;
                }
                else //go to next list
                {
                    refreshIndex = 0;
                    refreshedList = listType.baggage;
                }
                break;
            case listType.baggage:
                if (refreshIndex < VehiclesManager.instance.baggageVehiclesList.Count)  //refresh one vehicle per frame
                {
                    VehiclesManager.instance.baggageVehiclesList[refreshIndex].pathFollower.refreshPath();
                    refreshIndex++;
                }
                else //go to next list
                {
                    refreshIndex = 0;
                    refreshedList = listType.passengers;
                }
                break;
        }
    }

    /// <summary>
    /// A passenger must be both inactive and flagged free; clearing the flag before returning stops
    /// a second request from taking the same passenger while it is still inactive. A newly
    /// generated passenger is returned directly.
    /// </summary>
    public _CharacterController GetFreePassenger()
    {
        foreach (_CharacterController passenger in passengersList)
        {
            if (passenger.gameObject.activeSelf == false && passenger.isFree) // is passenger disabled and is not occupied?
            {
                passenger.isFree = false;   // occupy passenger, so there will be no other request for this passenger
                return passenger;
            }
        }

        return GeneratePassenger(); // if no free passenger is found, generate new
    }

    /// <summary>
    /// Matches on type as well as inactivity, so a request for a military pilot never receives a
    /// civil one; no flag is set, so the pilot stays eligible while its GameObject is inactive.
    /// </summary>
    public _CharacterController GetFreePilot(_CharacterController.CharacterType type)
    {
        foreach (_CharacterController pilot in pilotsList)
        {
            if (pilot.gameObject.activeSelf == false && pilot.characterType == type) // is pilot disabled and of the requested type?
            {
                return pilot;
            }
        }

        return GeneratePilot(type); // if no free pilot is found, generate new
    }

    /// <summary>
    /// Any inactive steward qualifies; as with pilots, nothing here marks it as taken.
    /// </summary>
    public _CharacterController GetFreeSteward()
    {
        foreach (_CharacterController steward in stewardsList)
        {
            if (steward.gameObject.activeSelf == false) // is steward disabled?
            {
                return steward;
            }
        }

        return GenerateSteward(); // if no free steward is found, generate new
    }

    void InitInstance()
    {
        // Same singleton rule as AirportManager: a later duplicate destroys its GameObject, and
        // the instance is not kept across scene loads.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    _CharacterController GeneratePassenger()
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
        // be picked.
        int index = Random.Range(0, passengerPrefabs.Length);
        _CharacterController newPassenger = Instantiate<_CharacterController>(passengerPrefabs[index].Character, emptyPassengersObject.transform);

        newPassenger.transform.parent = emptyPassengersObject.transform;
        newPassenger.transform.position = Vector3.zero; //move out from sights
        newPassenger.characterType = _CharacterController.CharacterType.Passenger;
        // Added to the pool so later GetFreePassenger calls can reuse it.
        passengersList.Add(newPassenger);

        // A material variant is picked at random only when the prefab lists any; otherwise the
        // prefab's own material stays.
        if (passengerPrefabs[index].Materials.Count > 0)
        {
            newPassenger.SetMaterial(passengerPrefabs[index].Materials[Random.Range(0, passengerPrefabs[index].Materials.Count)]);
        }

        return newPassenger;
    }

    _CharacterController GeneratePilot(_CharacterController.CharacterType type)
    {
        // Elves, Steward, Passenger and any other type not listed here log a message and return
        // null, so GetFreePilot returns null for them when no pooled match exists.
        if(type == _CharacterController.CharacterType.Pilot)
        {
            return GenerateCivilPilot();
        }
        else if(type == _CharacterController.CharacterType.MilitaryPilot)
        {
            return GenerateMilitaryPilot();
        }
        else if(type == _CharacterController.CharacterType.German)
        {
            return GenerateGerman();
        }
        else if (type == _CharacterController.CharacterType.Santa)
        {
            return GenerateSanta();
        }
        else
        {
            Debug.Log("Bad pilot type.");
            return null;
        }
    }

    /// <summary>
    /// Santa is created without material variants and pooled with the pilots.
    /// </summary>
    _CharacterController GenerateSanta()
    {
        int index = Random.Range(0, santaPrefabs.Length);
        _CharacterController newPilot = Instantiate<_CharacterController>(santaPrefabs[index].Character, emptyPilotsStewardsObject.transform);

        newPilot.transform.parent = emptyPilotsStewardsObject.transform;
        newPilot.transform.position = Vector3.zero; //move out from sights
        newPilot.characterType = _CharacterController.CharacterType.Santa;
        pilotsList.Add(newPilot);

        return newPilot;
    }

    /// <summary>
    /// Public, unlike the other generators; elves go into pilotsList even though GeneratePilot
    /// never creates them, so GetFreePilot with the Elves type can reuse only ones made here. No
    /// material variant is applied.
    /// </summary>
    public _CharacterController GenerateElves()
    {
        int index = Random.Range(0, elvesPrefabs.Length);
        _CharacterController newPilot = Instantiate<_CharacterController>(elvesPrefabs[index].Character, emptyPilotsStewardsObject.transform);

        newPilot.transform.parent = emptyPilotsStewardsObject.transform;
        newPilot.transform.position = Vector3.zero; //move out from sights
        newPilot.characterType = _CharacterController.CharacterType.Elves;
        pilotsList.Add(newPilot);

        return newPilot;
    }


    /// <summary>
    /// Civil pilots are typed Pilot, which is what GetFreePilot matches for that request.
    /// </summary>
    _CharacterController GenerateCivilPilot()
    {
        int index = Random.Range(0, pilotPrefabs.Length);
        _CharacterController newPilot = Instantiate<_CharacterController>(pilotPrefabs[index].Character, emptyPilotsStewardsObject.transform);

        newPilot.transform.parent = emptyPilotsStewardsObject.transform;
        newPilot.transform.position = Vector3.zero; //move out from sights
        newPilot.characterType = _CharacterController.CharacterType.Pilot;
        pilotsList.Add(newPilot);

        if (pilotPrefabs[index].Materials.Count > 0)
        {
            newPilot.SetMaterial(pilotPrefabs[index].Materials[Random.Range(0, pilotPrefabs[index].Materials.Count)]);
        }

        return newPilot;
    }

    /// <summary>
    /// Military pilots are typed MilitaryPilot and kept in the same pilotsList as civil pilots; the
    /// type field keeps them apart.
    /// </summary>
    _CharacterController GenerateMilitaryPilot()
    {
        int index = Random.Range(0, militaryPilotPrefabs.Length);
        _CharacterController newPilot = Instantiate<_CharacterController>(militaryPilotPrefabs[index].Character, emptyPilotsStewardsObject.transform);
        newPilot.transform.parent = emptyPilotsStewardsObject.transform;
        newPilot.transform.position = Vector3.zero; //move out from sights
        newPilot.characterType = _CharacterController.CharacterType.MilitaryPilot;
        pilotsList.Add(newPilot);

        if(militaryPilotPrefabs[index].Materials.Count > 0)
        {
            newPilot.SetMaterial(militaryPilotPrefabs[index].Materials[Random.Range(0, militaryPilotPrefabs[index].Materials.Count)]);
        }

        return newPilot;
    }

    /// <summary>
    /// Same pattern as the military pilot, typed German.
    /// </summary>
    _CharacterController GenerateGerman()
    {
        int index = Random.Range(0, germanPrefabs.Length);
        _CharacterController newPilot = Instantiate<_CharacterController>(germanPrefabs[index].Character, emptyPilotsStewardsObject.transform);
        newPilot.transform.parent = emptyPilotsStewardsObject.transform;
        newPilot.transform.position = Vector3.zero; //move out from sights
        newPilot.characterType = _CharacterController.CharacterType.German;
        pilotsList.Add(newPilot);

        if(germanPrefabs[index].Materials.Count > 0)
        {
            newPilot.SetMaterial(germanPrefabs[index].Materials[Random.Range(0, germanPrefabs[index].Materials.Count)]);
        }

        return newPilot;
    }

    /// <summary>
    /// Stewards go into their own list, which GetFreeSteward searches without any type check.
    /// </summary>
    _CharacterController GenerateSteward()
    {
        int index = Random.Range(0, stewardPrefabs.Length);
        _CharacterController newSteward = Instantiate<_CharacterController>(stewardPrefabs[index].Character, emptyPilotsStewardsObject.transform);

        newSteward.transform.parent = emptyPilotsStewardsObject.transform;
        newSteward.transform.position = Vector3.zero; //move out from sights
        newSteward.characterType = _CharacterController.CharacterType.Steward;
        stewardsList.Add(newSteward);

        if (stewardPrefabs[index].Materials.Count > 0)
        {
            newSteward.SetMaterial(stewardPrefabs[index].Materials[Random.Range(0, stewardPrefabs[index].Materials.Count)]);
        }

        return newSteward;
    }

    /// <summary>
    /// Each pass handles active characters that have a final destination in all three lists. The
    /// first check only records prevLocation; on a later check, a character that moved 0.3 units or
    /// less since the last record is placed on its final destination with its waypoint cleared,
    /// marked despawnable and force-stopped. Positions (5, 0, 2) then (5.1, 0, 2.1) are about 0.14
    /// apart, so that character counts as stuck.
    /// </summary>
    IEnumerator CharactersChecker()
    {
        while(true)
        {
            yield return new WaitForSeconds(30.0f);
            
            for (int i = 0; i < passengersList.Count; i++)
            {
                if (passengersList[i].gameObject.activeSelf == true && passengersList[i].finalDestination != null)
                {
                    // prevLocation of Vector3.zero means nothing recorded yet, so a character
                    // recorded exactly at the origin is recorded again instead of compared.
                    if (passengersList[i].prevLocation == Vector3.zero)
                    {
                        passengersList[i].prevLocation = passengersList[i].transform.position;
                    }
                    else if (Vector3.Distance(passengersList[i].prevLocation, passengersList[i].transform.position) <= 0.3f)
                    {
                        // Teleporting skips whatever remains of its path; clearing the waypoint
                        // and forcing a stop keep the path follower from steering it back.
                        passengersList[i].transform.SetPositionAndRotation(passengersList[i].finalDestination.position, passengersList[i].finalDestination.rotation);
                        passengersList[i].pathFollower.wayPoint = null;
                        passengersList[i].pathFollower.canDespawn = true;
                        passengersList[i].pathFollower.forceStop();
                    }
                    else
                    {
                        passengersList[i].prevLocation = passengersList[i].transform.position;
                    }
                }

                // Yields one frame per list entry, active or not, so a scan spreads over as many
                // frames as there are characters and the next 30 s wait starts only after it ends.
                yield return new WaitForEndOfFrame();
            }

            // Same stuck check as for passengers, applied to every pilot type in the list.
            for (int i = 0; i < pilotsList.Count; i++)
            {
                if (pilotsList[i].gameObject.activeSelf == true && pilotsList[i].finalDestination != null)
                {
                    if (pilotsList[i].prevLocation == Vector3.zero)
                    {
                        pilotsList[i].prevLocation = pilotsList[i].transform.position;
                    }
                    else if (Vector3.Distance(pilotsList[i].prevLocation, pilotsList[i].transform.position) <= 0.3f)
                    {
                        pilotsList[i].transform.SetPositionAndRotation(pilotsList[i].finalDestination.position, pilotsList[i].finalDestination.rotation);
                        pilotsList[i].pathFollower.wayPoint = null;
                        pilotsList[i].pathFollower.canDespawn = true;
                        pilotsList[i].pathFollower.forceStop();
                    }
                    else
                    {
                        pilotsList[i].prevLocation = pilotsList[i].transform.position;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            // Same stuck check, applied to stewards.
            for (int i = 0; i < stewardsList.Count; i++)
            {
                if (stewardsList[i].gameObject.activeSelf == true && stewardsList[i].finalDestination != null)
                {
                    if (stewardsList[i].prevLocation == Vector3.zero)
                    {
                        stewardsList[i].prevLocation = stewardsList[i].transform.position;
                    }
                    else if (Vector3.Distance(stewardsList[i].prevLocation, stewardsList[i].transform.position) <= 0.3f)
                    {
                        stewardsList[i].transform.SetPositionAndRotation(stewardsList[i].finalDestination.position, stewardsList[i].finalDestination.rotation);
                        stewardsList[i].pathFollower.wayPoint = null;
                        stewardsList[i].pathFollower.canDespawn = true;
                        stewardsList[i].pathFollower.forceStop();
                    }
                    else
                    {
                        stewardsList[i].prevLocation = stewardsList[i].transform.position;
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }

        
    }
}
