/*
 * Top-level in-game HUD. In Awake it finds each selection banner among its children and hides them
 * all. On every GUI event it refreshes money, airplane progress and the terminal's reserved
 * incoming capacity, while the terminal's maximum incoming capacity is written once in Start.
 * ToggleActiveAirplane keeps the airplane banner's visibility in step with whether an airplane is
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBanner : MonoBehaviour
{
    [System.NonSerialized]
    public ActiveAirplaneBanner activeAirplane;
    [System.NonSerialized]
    public ActiveFuelVehicleBanner activeFuel;
    [System.NonSerialized]
    public ActiveStairsVehicleBanner activeStairs;
    [System.NonSerialized]
    public ActiveBaggageVehicleBanner activeBaggage;
    [System.NonSerialized]
    public ActiveBusVehicleBanner activeBus;
    [System.NonSerialized]
    public ActiveTerminalBuildingBanner activeTerminal;
    [System.NonSerialized]
    public ActiveTowerBuildingBanner activeTower;
    [System.NonSerialized]
    public ActiveHangarBuildingBanner activeHangar;

    public GameObject activeObjectWrapper;

    public Text AirplanesTextMax;
    public Text AirplanesTextCurr;
    public Text TerminalToAirplaneCapMax;
    public Text TerminalToAirplaneCapCurr;
    public Text TerminalToBusCapMax;
    public Text TerminalToBusCapCurr;
    public Text MoneyText;

    void Awake()
    {
        // The wrapper is turned on before the lookups because GetComponentInChildren skips
        // inactive objects by default. Each banner must also be active in the hierarchy at this
        // point, or its field stays null.
        activeObjectWrapper.SetActive(true);
        activeAirplane = GetComponentInChildren<ActiveAirplaneBanner>();
        activeFuel = GetComponentInChildren<ActiveFuelVehicleBanner>();
        activeStairs = GetComponentInChildren<ActiveStairsVehicleBanner>();
        activeBaggage = GetComponentInChildren<ActiveBaggageVehicleBanner>();
        activeBus = GetComponentInChildren<ActiveBusVehicleBanner>();
        activeTerminal = GetComponentInChildren<ActiveTerminalBuildingBanner>();
        activeTower = GetComponentInChildren<ActiveTowerBuildingBanner>();
        activeHangar = GetComponentInChildren<ActiveHangarBuildingBanner>();

        // Every banner starts hidden. Within this class, only ToggleActiveAirplane shows one
        // again.
        activeAirplane.gameObject.SetActive(false);
        activeFuel.gameObject.SetActive(false);
        activeStairs.gameObject.SetActive(false);
        activeBaggage.gameObject.SetActive(false);
        activeBus.gameObject.SetActive(false);
        activeTerminal.gameObject.SetActive(false);
        activeHangar.gameObject.SetActive(false);
        activeTower.gameObject.SetActive(false);
    }

    private void Start()
    {
        // Read once, after all Awake calls. Later changes to the maximum are not shown, unlike the
        // reserved count that OnGUI updates.
        TerminalToAirplaneCapMax.text = AirportManager.instance.terminal.MaxIncomingCapacity.ToString();
    }

    void OnGUI()
    {
        MoneyText.text = GameManager.instance.Money.ToString();
        AirplanesTextCurr.text = WavesManager.instance.AirplaneIndex.ToString();
        AirplanesTextMax.text = WavesManager.instance.CountAirplanes().ToString();
        TerminalToAirplaneCapCurr.text = AirportManager.instance.terminal.ReservedIncomingCapacity.ToString();
    }

    public void ToggleActiveAirplane()
    {
        // Visibility changes only when it disagrees with the selection, so repeated calls do
        // nothing.
        if (Airplane.ActiveAirplane == null && activeAirplane.gameObject.activeSelf == true)
        {
            activeAirplane.gameObject.SetActive(false);
        }
        else if (Airplane.ActiveAirplane != null && activeAirplane.gameObject.activeSelf == false)
        {
            activeAirplane.gameObject.SetActive(true);
        }
    }
}
