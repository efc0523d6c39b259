/*
 * Runs a step-by-step tutorial for one airplane. On every OnGUI pass it picks a single
 * tutorialState, and when that differs from the previous pass it hides all hints and shows the
 * hint indexed by the new state. Informational hints that were triggered but not yet closed take
 * priority in a fixed order. Otherwise the state follows the airplane's AirplanesManager state,
 * the active airplane, the side panel action strip and the baggage, fuel and bus vehicles. Some
 * branches only trigger a hint, and the priority chain picks that hint on a later pass. The same
 * pass also enables or disables buttons and vehicle colliders.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.SidePanel;
using UI.Canvas.GameUI;

public class Tutorial : MonoBehaviour {

	/// <summary>
	/// Trigger scripts reach the tutorial through this; it is set in Awake, and later duplicates
	/// destroy their whole GameObject.
	/// </summary>
	public static Tutorial instance;
	public Airplane airplane;
	public SpriteRenderer gate;
	public SidePanel sidePanel;
	public sp_actionStrip actionStrip;
	public sp_optionPicker optionPicker;
	BaggageVehicle baggage;
	StairVehicle stairs;
	BusController bus;
	/// <summary>
	/// Cleared when the bus note is triggered and set once the bus is seen working, which ends the
	/// pressBus and sendBus steps.
	/// </summary>
	bool busWasRefueled = false;
	FuelVehicle fuel;
	/// <summary>
	/// Colliders of the fuel vehicle and its children, cached in Start so they can all be switched
	/// off and on together.
	/// </summary>
	Collider[] fuelCols;
	public Button baggageOutBtn;
	public Button fuelBtn;
	/// <summary>
	/// Holds the fuel vehicle's working flag from the previous OnGUI pass; starting at true means
	/// the first pass cannot see a rising edge.
	/// </summary>
	bool lastFuelWorking = true;

	/// <summary>
	/// getHint indexes this by tutorialState ordinal, so its order and length must match the enum,
	/// including an entry for none.
	/// </summary>
	public Hint[] hints;
	public tutorialState previousState;
	public tutorialState currentState;
	public enum tutorialState {
		none,
		pressPlaneCard,
		pressLand,
		pressChooseGate,
		pressGate,
		terminalDistance,
		pressTaxi,
		pressTakeOff,
		pressHandling,
		pressStairs,
		chooseStairs,
		pressBaggage,
		choosePlane,
		pressFuel,
		refuel,
		busNote,
		pressBus,
		sendBus,
		money,
		starRating,
		peopleInTerminal,
		welcome,
		planes,
		reverseNote,
		pressReverseHandling,
		greatfinishyourself,
		explainfuel,
	}

	void Awake() {
		InitInstance ();
	}

	void InitInstance() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		// Each vehicle is looked up in the scene once; if any is missing, the lines below throw.
		baggage = FindObjectOfType<BaggageVehicle> ();
		stairs = FindObjectOfType<StairVehicle> ();
		bus = FindObjectOfType<BusController> ();
		fuel = FindObjectOfType<FuelVehicle> ();
		fuelCols = fuel.GetComponentsInChildren<Collider> ();
		// Anchors the three vehicle hints to their vehicles; the bus hint goes on its animated
		// model rather than the bus root.
		getHint (tutorialState.pressBaggage).parent = baggage.transform;
		getHint (tutorialState.pressFuel).parent = fuel.transform;
		getHint (tutorialState.pressBus).parent = bus.animModel.transform;
	}

	void OnGUI() {
		// OnGUI can run several times per frame, so the change check compares consecutive GUI
		// passes, not frames.
		previousState = currentState;
		// While paused the state is none, so resuming counts as a change and shows the current
		// hint again.
		if (Time.timeScale == 0) {
			currentState = tutorialState.none;
		} else if (getHint (tutorialState.welcome).triggered && !getHint (tutorialState.welcome).closed) {
			currentState = tutorialState.welcome;
		} else if (getHint (tutorialState.money).triggered && !getHint (tutorialState.money).closed) {
			currentState = tutorialState.money;
		} else if (getHint (tutorialState.starRating).triggered && !getHint (tutorialState.starRating).closed) {
			currentState = tutorialState.starRating;
		} else if (getHint (tutorialState.peopleInTerminal).triggered && !getHint (tutorialState.peopleInTerminal).closed) {
			currentState = tutorialState.peopleInTerminal;
		} else if (getHint (tutorialState.planes).triggered && !getHint (tutorialState.planes).closed) {
			currentState = tutorialState.planes;
		} else if (getHint (tutorialState.terminalDistance).triggered && !getHint (tutorialState.terminalDistance).closed) {
			currentState = tutorialState.terminalDistance;
		} else if (getHint (tutorialState.reverseNote).triggered && !getHint (tutorialState.reverseNote).closed) {
			currentState = tutorialState.reverseNote;
		} else if (getHint (tutorialState.greatfinishyourself).triggered && !getHint (tutorialState.greatfinishyourself).closed) {
			currentState = tutorialState.greatfinishyourself;
		} else if (getHint (tutorialState.explainfuel).triggered && !getHint (tutorialState.explainfuel).closed) {
			currentState = tutorialState.explainfuel;
		} else if (getHint (tutorialState.busNote).triggered && !getHint (tutorialState.busNote).closed) {
			currentState = tutorialState.busNote;
		} else if (airplane != null) {
			switch (airplane.airplaneState) {
			case AirplanesManager.AirplaneState.Landing:
				if (Airplane.ActiveAirplane != airplane && airplane.CanStateProceed()) {
					currentState = tutorialState.pressPlaneCard;
				} else if (Airplane.ActiveAirplane == airplane && airplane.CanStateProceed()) {
					currentState = tutorialState.pressLand;
				} else {
					currentState = tutorialState.none;
				}
				break;
			case AirplanesManager.AirplaneState.WaitForGate:
				if (Airplane.ActiveAirplane != airplane) {
					currentState = tutorialState.pressPlaneCard;
				} else if (Airplane.ActiveAirplane == airplane && !gate.enabled && airplane.gate == null) {
					currentState = tutorialState.pressChooseGate;
				} else if (Airplane.ActiveAirplane == airplane && gate.enabled) {
					currentState = tutorialState.pressGate;
				} else {
					currentState = tutorialState.none;
				}
				break;
			case AirplanesManager.AirplaneState.Handle:
				// Branches are checked top to bottom, so a later step is reached only after every
				// earlier condition fails; for example, pressStairs needs the action strip shown
				// with its first button in the normal state.
				if (airplane.airplaneController.isPersonsOutInProgress == false && Airplane.ActiveAirplane != airplane) {
					currentState = tutorialState.pressPlaneCard;
				} else if (airplane.airplaneController.isPersonsOutInProgress == false && (Airplane.ActiveAirplane == airplane && actionStrip.state == sp_actionStrip.toggleState.hide)) {
					currentState = tutorialState.pressHandling;
				} else if (actionStrip.btnsList [0].buttonState == sp_actionStripButton.state.normal && actionStrip.state == sp_actionStrip.toggleState.show) {
					currentState = tutorialState.pressStairs;
				} else if (actionStrip.btnsList [0].buttonState == sp_actionStripButton.state.active && actionStrip.state == sp_actionStrip.toggleState.show) {
					currentState = tutorialState.chooseStairs;
				} else if (airplane.airplaneController.isPersonsOut && airplane.airplaneController.isBaggageOutInProgress == false) {
						// Triggering leaves currentState unchanged on this pass, so no hint
						// switches now; on the next pass the reverseNote branch of the priority
						// chain takes over until that hint is closed.
						if (!getHint(tutorialState.reverseNote).triggered) {
							getHint (tutorialState.reverseNote).trigger();
						}
						else if (!baggage.isActive) {
							currentState = tutorialState.pressBaggage;
						} else if (baggage.isActive && !airplane.selectRing.gameObject.activeSelf) {
							currentState = tutorialState.pressReverseHandling;
						} else if (baggage.isActive && airplane.selectRing.gameObject.activeSelf) {
							currentState = tutorialState.choosePlane;
						}
				} else if (airplane.airplaneController.isBaggageOut && !getHint(tutorialState.greatfinishyourself).triggered) {
					getHint (tutorialState.greatfinishyourself).trigger();
				} else if (airplane.airplaneController.isFueledUp && !fuel.IsWorking() && !getHint(tutorialState.explainfuel).triggered) {
					getHint (tutorialState.explainfuel).trigger();
				} else if (airplane.airplaneController.isFueledUp && !fuel.IsWorking() && !fuel.IsRefueling && !fuel.isFuelCapMaxed && !fuel.isActive) {
					currentState = tutorialState.pressFuel;
				} else if (airplane.airplaneController.isFueledUp && !fuel.IsWorking() && !fuel.IsRefueling && !fuel.isFuelCapMaxed && fuel.isActive) {
					currentState = tutorialState.refuel;
				} else if (actionStrip.btnsList [4].buttonState == sp_actionStripButton.state.active && !getHint(tutorialState.busNote).triggered) {
					getHint (tutorialState.busNote).trigger();
					busWasRefueled = false;
				} else if (getHint (tutorialState.busNote).triggered && !bus.isActive && !busWasRefueled) {
					currentState = tutorialState.pressBus;
				} else if (getHint (tutorialState.busNote).triggered && bus.isActive && !busWasRefueled) {
					currentState = tutorialState.sendBus;
				} else if (airplane.IsHandlingDone() && Airplane.ActiveAirplane != airplane) {
					currentState = tutorialState.pressPlaneCard;
				} else if (airplane.IsHandlingDone() && Airplane.ActiveAirplane == airplane) {
					currentState = tutorialState.pressTaxi;
				} else {
					currentState = tutorialState.none;
				}
				break;
			case AirplanesManager.AirplaneState.WaitForTakeoff:
				// These airplaneState tests repeat the switch case, so only the active-airplane
				// test decides here.
				if (airplane.airplaneState == AirplanesManager.AirplaneState.WaitForTakeoff && Airplane.ActiveAirplane != airplane) {
					currentState = tutorialState.pressPlaneCard;
				} else if (airplane.airplaneState == AirplanesManager.AirplaneState.WaitForTakeoff && Airplane.ActiveAirplane == airplane) {
					currentState = tutorialState.pressTakeOff;
				} else {
					currentState = tutorialState.none;
				}
				break;
			default:
				currentState = tutorialState.none;
				break;
			}
		} else {
			currentState = tutorialState.none;
		}
		// showHint hides every hint first, so at most one hint is visible after a change.
		if (stateChanged ()) {
			showHint (getHint (currentState));
		}
		// The buttons are switched only in the normal and working states of the first action strip
		// button; any other state keeps their last setting.
		if(actionStrip.btnsList[0].buttonState == sp_actionStripButton.state.normal) {
			baggageOutBtn.enabled = false;
			fuelBtn.enabled = false;
		}
		if(actionStrip.btnsList[0].buttonState == sp_actionStripButton.state.working) {
			baggageOutBtn.enabled = true;
			fuelBtn.enabled = true;
		}
		if(bus.IsWorking()) {
			busWasRefueled = true;
		}
		// On the rising edge of the fuel vehicle working while refueling, greatfinishyourself is
		// reopened so the priority chain shows it again, even if it was closed before.
		if(lastFuelWorking == false && fuel.IsWorking() && fuel.IsRefueling) {
			getHint (tutorialState.greatfinishyourself).closed = false;
			getHint (tutorialState.greatfinishyourself).trigger();
		}
		lastFuelWorking = fuel.IsWorking();
		if (airplane != null) {
			// While persons are out and baggage is not being taken out, the card shrinks to zero,
			// the side panel closes and the stairs, bus and fuel colliders are disabled. Once the
			// baggage vehicle works, these are restored. If both blocks run in one pass, the
			// restore wins because it comes second.
			if (airplane.airplaneController.isPersonsOut && airplane.airplaneController.isBaggageOutInProgress == false) {
				airplane.AirplaneCard.transform.localScale = Vector2.zero;
				GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel.Close (true);
				stairs.collider.enabled = false;
				bus.collider.enabled = false;
				foreach (Collider col in fuelCols) {
					col.enabled = false;
				}
			}
			if (baggage.IsWorking ()) {
				airplane.AirplaneCard.transform.localScale = Vector2.one;
				stairs.collider.enabled = true;
				bus.collider.enabled = true;
				foreach (Collider col in fuelCols) {
					col.enabled = true;
				}
			}
		}

	}

	/// <summary>
	/// Throws when the array is shorter than the enum value, and can return a null entry.
	/// </summary>
	public Hint getHint(tutorialState hint) {
		return hints[(int)hint];
	}
		
	public void focusOnBaggage() {
		if (baggage != null) {
			// Drops any follow target before starting the camera move to the vehicle.
			CameraTargetFollower.instance.FollowingObject = null;
			CameraTargetFollower.instance.StartMoveCameraCoroutine (2f, baggage.gameObject);
		} else {
			Debug.Log ("Was is das 'baggage'?");
		}
	}
	public void focusOnFuel() {
		if (fuel != null) {
			CameraTargetFollower.instance.FollowingObject = null;
			GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel.Close (true);
			CameraTargetFollower.instance.StartMoveCameraCoroutine (2f, fuel.gameObject);
		} else {
			Debug.Log ("Was is das 'fuel'?");
		}
	}
	public void focusOnBus() {
		// Also skipped while the bus is working, which logs the same message as a missing bus.
		if (bus != null && !bus.IsWorking ()) {
			CameraTargetFollower.instance.FollowingObject = null;
			GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel.Close (true);
			CameraTargetFollower.instance.StartMoveCameraCoroutine (2f, bus.animModel.gameObject);
		} else {
			Debug.Log ("Was is das 'bus'?");
		}
	}
	public void focusOnPlane() {
		// Acts only when the tutorial airplane is not already active: it clears the active
		// vehicle, makes the airplane active and sets up its camera.
		if (Airplane.ActiveAirplane != airplane) {
			VehicleController.ActiveVehicle = null;
			Airplane.ActiveAirplane = airplane;
			airplane.CameraSetup (false);
		}
	}

	bool stateChanged() {
		return previousState != currentState;
	}

	public void showHint(Hint hint) {
		showHint (hint, null);
	}

	/// <summary>
	/// A null parent keeps the hint's current parent, such as the vehicle set in Start.
	/// </summary>
	public void showHint(Hint hint, Transform parent) {
		if (hint != null) {
			if (parent != null) {
				hint.parent = parent;
			}
			DisableAll ();
			hint.show ();
		} else {
			Debug.LogError ("No hint in the hint array!");
		}
	}

	public void parentHint(tutorialState hint, Transform parent) {
		getHint(hint).parent = parent;
	}

	public void DisableAll() {
		// Null entries are reported but do not stop the other hints from hiding.
		foreach(Hint hint in hints) {
			if (hint != null) {
				hint.hide ();
			} else {
				Debug.LogWarning ("No hint in the hint array!");
			}
		}
	}
}
