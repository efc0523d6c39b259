/*
 * Turns keyboard and left-click input into game actions each frame. Number keys set Time.timeScale
 * and Escape opens the menu modal. A click that misses the UI is raycast into the scene and
 * handled according to the hit collider's tag. Airplane, gate and vehicle clicks select or command
 * objects through the static ActiveAirplane and ActiveVehicle fields. A click on anything else
 * marks an unfocus, which clears both selections on release if the pointer has not moved. The
 * activeObject property swaps banner coroutines when the selection changes, and ToggleUpgradeUI
 * switches the upgrade view on every vehicle in the lists held by VehiclesManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UI.Canvas.GameUI;

public class InputManager : MonoBehaviour
{

    public static InputManager instance = null;
    public bool UpgradeUIActive = false;

    private Vector3 pointerPos = Vector3.zero;
    private bool unfocus;

    public Coroutine ShowBannerCoroutine;
    public Coroutine HideBannerCoroutine;

    private ActivableObject _activeObject;
    /// <summary>
    /// Setting a different object starts HideBanner on the old one and remembers it as
    /// _prevActiveObject, then starts ShowBanner on the new one; assigning the current object again
    /// does nothing. Switching from an airplane to a vehicle clears Airplane.ActiveAirplane, and
    /// switching from a vehicle to an airplane clears VehicleController.ActiveVehicle, so only one
    /// kind stays selected.
    /// </summary>
    public ActivableObject activeObject {get {return _activeObject;} set {
        if(value != this._activeObject) {
            if(this._activeObject) {
                _prevActiveObject = this._activeObject;
                HideBannerCoroutine = StartCoroutine(this._activeObject.HideBanner());
            }
            ActivableObject oldActiveObject = this._activeObject;
            this._activeObject = null;
            if ((value is VehicleController && oldActiveObject is Airplane) ) {
                Airplane.ActiveAirplane = null;
            }
            else if (value is Airplane && oldActiveObject is VehicleController) {
                VehicleController.ActiveVehicle = null;
            }

            this._activeObject = value;
            if(this._activeObject) {
                ShowBannerCoroutine = StartCoroutine(this._activeObject.ShowBanner());
            }
        }
    }}
    private ActivableObject _prevActiveObject;

    private Airplane airplane;

    private float ClickDownTime;

    void Awake()
    {
        InitInstance();
    }

    // Update is called once per frame
    void Update()
    {
        // Z and X repeat the 8x and 1x keypad speeds, and keypad 0 sets the scale to 0, which
        // stops scaled time.
        if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Z)) {
            Time.timeScale = 8f;
            Debug.Log("TimeScale: " + Time.timeScale);
        }
        if (Input.GetKeyDown(KeyCode.Keypad4)) {
            Time.timeScale = 4f;
            Debug.Log("TimeScale: " + Time.timeScale);
        }
        if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.X)) {
            Time.timeScale = 1f;
            Debug.Log("TimeScale: " + Time.timeScale);
        }
        if (Input.GetKeyDown(KeyCode.Keypad0)) {
            Time.timeScale = 0f;
            Debug.Log("TimeScale: " + Time.timeScale);
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GameUICanvas.instance.menuModalsWrapper.menuModal.OpenMenuModal();
        }

        if(Input.GetMouseButtonDown (0)) {
            // A click on a UI element is left to the EventSystem and no scene raycast is made; the
            // overload with 0 checks pointer id 0, the first touch.
            if(EventSystem.current.IsPointerOverGameObject() || EventSystem.current.IsPointerOverGameObject(0)) {
                return;
            }

            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            ClickDownTime = Time.time;

            if (Physics.Raycast(ray, out hit))
            {
                VehicleController _vehicle = null;

                switch(hit.collider.tag)
                {
                    case "Airplane":
                        airplane = hit.collider.GetComponent<Airplane>();
                        // Handling needs three things: a selected vehicle, airplanes highlighted
                        // for vehicle handling, and an airplane enabled for it. When all three
                        // hold, the vehicle is sent to handle the clicked airplane; otherwise the
                        // airplane's card opens.
                        if (VehicleController.ActiveVehicle && AirportManager.instance.airplanesHighlightedForHandlingByVehicle && airplane.EnabledForHandlingFromVehicle) {
                            VehicleController.ActiveVehicle.StartHandle(airplane, true);
                        } else {
                            airplane.AirplaneCard.ActivateCard();
                        }
                        break;
                    case "Gate":
                        // A gate click only counts when an airplane is selected and waiting for a
                        // gate, and the gate is active and free. The gate is then marked taken and
                        // assigned to the airplane, which confirms its state. In any other case
                        // the click is treated as a click on empty space.
                        airplane = Airplane.ActiveAirplane;
                        if(airplane != null)
                        {
                            if(airplane.IsWaitingForGate())
                            {
                                Gate gate = hit.collider.transform.GetComponent<Gate>();
                                if (gate.isActive && gate.isFree){
                                    airplane.gate = gate;
                                    gate.isFree = false;
                                    airplane.airplaneController.ConfirmState();
                                    airplane = null;
                                    AirportManager.instance.HighlightFreeGates(false);
                                }
                                else {
                                    UnFocus();
                                }
                            }
                            else {
                                UnFocus();
                            }
                        }
                        else {
                            UnFocus();
                        }
                        break;
                    case "Character":
                        // Character-tagged colliders may be stairs or baggage vehicles and are
                        // looked up on the collider itself, while fuel and bus parts are searched
                        // for in parents.
                        if (hit.collider.GetComponent<StairVehicle>()) {
                            _vehicle = hit.collider.GetComponent<StairVehicle>();
                        } else if (hit.collider.GetComponent<BaggageVehicle>()) {
                            _vehicle = hit.collider.GetComponent<BaggageVehicle>();
                        }
                        break;
                    case "Fuel":
                        _vehicle = hit.collider.GetComponentInParent<FuelVehicle>();
                        break;
                    case "Bus":
                        _vehicle = hit.collider.GetComponentInParent<BusController>();
                        break;
                    default:
                        UnFocus();
                        break;
                }

                // Only a found vehicle becomes the active one; airplane and gate clicks leave
                // _vehicle null and change nothing here.
                if (_vehicle) {
                    VehicleController.ActiveVehicle = _vehicle;
                }
            }
        }

        if(Input.GetMouseButtonUp (0)) {
            // Selection is cleared only when the button is released at the exact screen position
            // recorded by UnFocus, so a drag that started on empty space keeps it.
            if (unfocus && pointerPos == Input.mousePosition) {
                if (Airplane.ActiveAirplane != null) {
                    Airplane.ActiveAirplane = null;
                }
                if (VehicleController.ActiveVehicle != null) {
                    VehicleController.ActiveVehicle = null;
                }
            }
            unfocus = false;
            pointerPos = Vector3.zero;
        }
    }

    /// <summary>
    /// Flips the flag and applies the new value to the stairs, fuel and bus lists in turn.
    /// </summary>
    public void ToggleUpgradeUI() {
        if (UpgradeUIActive) {
            UpgradeUIActive = false;
            VehicleUpgradeLoop(VehiclesManager.instance.stairsVehiclesList, false);
            VehicleUpgradeLoop(VehiclesManager.instance.fuelVehiclesList, false);
            VehicleUpgradeLoop(VehiclesManager.instance.busesList, false);
        }
        else {
            UpgradeUIActive = true;
            VehicleUpgradeLoop(VehiclesManager.instance.stairsVehiclesList, true);
            VehicleUpgradeLoop(VehiclesManager.instance.fuelVehiclesList, true);
            VehicleUpgradeLoop(VehiclesManager.instance.busesList, true);
        }
    }

    private void VehicleUpgradeLoop(List<VehicleController> list, bool val) {
        foreach(var item in list) {
            VehicleUpgradeSwitch(item, val);
        }
    }

    private void VehicleUpgradeSwitch(VehicleController item, bool val) {
        // While the upgrade UI is on, vehicles not yet spawned are shown with their collider on
        // and their controller disabled; they are hidden again when it turns off. Spawned vehicles
        // only have their highlight ring toggled.
        if (!item.spawned) {
            item.enabled = !val;
            item.gameObject.SetActive(val);
            item.collider.enabled = val;
        }
        item.ShowHighlightRing(val);
    }

    private void UnFocus() {
        unfocus = true;
        // Stores the press position so the release check in Update can tell a click from a drag.
        pointerPos = Input.mousePosition;
    }

    #region Boilerplate and helpers

        private void InitInstance()
        {
            // The first instance wins and later copies destroy their own GameObject.
            if (instance == null) {
                instance = this;
            } else if (instance != this) {
                Destroy(gameObject);
            }
        }

    #endregion
}
