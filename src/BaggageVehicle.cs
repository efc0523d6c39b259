/*
 * Drives a baggage vehicle through a two-field state machine. ChangeStateAndEvent sets bagState
 * and bagEvent to the same value. Each frame BagEventController runs the one-time setup for the
 * new value, such as picking a route or teleporting, and clears bagEvent to None once that setup
 * has run. BagStateController then polls bagState for arrival or for a finished step, and picks
 * the next state. StartWork chooses the first leg from whether the airplane's baggage is already
 * out, and emptyCart, set on each arrival, decides whether a finished job goes back to the
 * terminal or to the start location.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class BaggageVehicle: VehicleController
{
	/// <summary>
	/// Seconds between single bag transfers while in the Baggage state; InitLevel overwrites it
	/// with the upgrade's workSpeed.
	/// </summary>
	public float baggageInterval = 1f;
	[System.NonSerialized]
	public bool emptyCart = true;
	public GameObject[] baggageModels;
	private float waitTimeDelta;
	/// <summary>
	/// Seconds the vehicle stays at the terminal dump point before moving on.
	/// </summary>
	private int waitTime = 3;
	public BagState bagState;
	/// <summary>
	/// One-shot setup slot; BagEventController resets it to None, so each setup runs once per state
	/// change.
	/// </summary>
	public BagState bagEvent;
	private float nextBaggageDelta;
	/// <summary>
	/// Bags on the cart; a float, compared against 10 and 20 in CheckBaggageCount to pick a cart
	/// model.
	/// </summary>
	private float baggageCount;
	public bool onBaggagePath;
	[System.NonSerialized]
	public static int currentVehiclesCount = 0;
	
	/// <summary>
	/// The primary action is offered only while no airplane is assigned.
	/// </summary>
	public override bool primaryActionCanBeExecuted => !airplane;
	public override bool primaryActionAvailable => true;
	
	public enum BagState
	{
		None,
		Baggage,
		UnloadBaggageVehicle,
		LoadBaggageVehicle,
		ReturnToStart,
		GoToTerminalFromStart,
		GoToTerminalFromAirplane,
		GoToAirplaneFromTerminal,
		GoToAirplaneFromStart,
		TerminalWaitTime
	}
	
	private void Awake ()
	{
		if (!gameObject.activeSelf)
			return;

		// A plane qualifies if baggage-out is neither done nor in progress, or baggage-in is
		// neither done nor in progress.
		HandlingCondition = plane =>
			!plane.airplaneController.isBaggageOut && !plane.airplaneController.isBaggageOutInProgress ||
			!plane.airplaneController.isBaggageIn && !plane.airplaneController.isBaggageInInProgress;
		vehicleType = VehiclesManager.VehicleType.Baggage;

		OnAwake ();
		maxLevel = DataManager.instance.LevelData.UpgradesData.baggageUpgrades.Length;
		// Indexes the start slot by how many baggage vehicles are listed at this moment, so each
		// new vehicle takes the next slot.
		startLocation = VehiclesManager.instance.baggageStartLocations [VehiclesManager.instance.baggageVehiclesList.Count];
		DisableBaggageModels ();
		midPoint = AirportManager.instance.terminal.baggagePoint.midPoint;
	}
	
	/// <summary>
	/// Events run before states, so a state changed inside BagStateController gets its setup on the
	/// next frame.
	/// </summary>
	private void Update ()
	{
		OnUpdate ();
		BagEventController ();
		BagStateController ();
	}
	
	private void OnEnable ()
	{
		MakePuff ();
	}
	
	private void OnTriggerEnter (Collider other)
	{
		// Set only on the way back to start, so GoToTerminalFromStart can skip the midPoint detour
		// if the vehicle is already on the path.
		if (bagState == BagState.ReturnToStart && other.CompareTag ("BaggagePath"))
			onBaggagePath = true;
	}
	
	private void OnTriggerExit (Collider other)
	{
		if (other.CompareTag ("BaggagePath"))
			onBaggagePath = false;
	}
	
	public override bool CanUpgrade ()
	{
		// Upgrade entries are indexed from zero while level starts at 1, so [level] is the next
		// level's entry; level 1 reads index 1.
		if (!MaxLevel () && GameManager.instance.EnoughMoney (DataManager.instance.LevelData.UpgradesData.baggageUpgrades [level].price))
			return true;
		return false;
	}
	
	public override int GetNextUpgradePrice ()
	{
		if (!MaxLevel ())
			return DataManager.instance.LevelData.UpgradesData.baggageUpgrades [level].price;
		else
			return -1;
	}
	
	public override void StartHandle (Airplane a, bool deselectAirplanes = false)
	{
		a.A_Baggage (this, deselectAirplanes);
	}

	public override void GetPlanesWaitingForHandling(System.Predicate<Airplane> cond)
	{
		// The passed predicate is ignored, and HandlingCondition is always used.
		base.GetPlanesWaitingForHandling(HandlingCondition);
	}

	public override void PurchaseVehicle ()
	{
		if (VehiclesManager.instance.CanBuyVehicle (VehiclesManager.VehicleType.Baggage)) {
			VehiclesManager.instance.BuyVehicle (this);
			currentVehiclesCount++;
			base.PurchaseVehicle ();
		}
	}

	public override int GetPrice ()
	{
		int price = 0;
		// A spawned vehicle reports its next upgrade price, or -1 once level reaches the table
		// length; an unspawned one reports the purchase price.
		if (spawned) {
			if (DataManager.instance.LevelData.UpgradesData.baggageUpgrades.Length > level)
				price = DataManager.instance.LevelData.UpgradesData.baggageUpgrades [level].price;
			else
				price = -1;
		} else
			price = DataManager.instance.LevelData.VariablesData.baggageVehicleBuyPrice;
		return price;
	}

	private void BagStateController ()
	{
		switch (bagState) {
		case BagState.GoToTerminalFromStart:
			if (walkAnim && ReachTarget ()) {
				// Drops the vehicle to y = -10 and shows the loaded cart models for the count
				// StartWork took from airplane.newBaggage.
				HideBaggage (true);
				emptyCart = false;
				CheckBaggageCount ();
				GeneralMethods.SetTransform (gameObject, AirportManager.instance.terminal.baggagePoint.transform);
				AirportManager.instance.terminal.MakePuff (Terminal.PuffLocation.Baggage);
				ChangeStateAndEvent (BagState.TerminalWaitTime);
			}
			break;
		case BagState.GoToTerminalFromAirplane:
			if (walkAnim) {
				if (ReachTarget ()) {
					emptyCart = true;
					baggageCount = 0;
					DisableBaggageModels ();
					GeneralMethods.SetTransform (gameObject, AirportManager.instance.terminal.baggagePoint.transform);
					AirportManager.instance.terminal.MakePuff (Terminal.PuffLocation.Baggage);
					ChangeStateAndEvent (BagState.TerminalWaitTime);
				}
			}
			break;
		case BagState.GoToAirplaneFromStart:
			if (walkAnim && ReachTarget ()) {
				ForceStop ();
				BaggageAnimation (true);
				emptyCart = false;
				ChangeStateAndEvent (BagState.Baggage);
			}
			break;
        case BagState.GoToAirplaneFromTerminal:
            if (walkAnim && ReachTarget ()) {
                ForceStop ();
                BaggageAnimation (true);
                // Coming from the terminal, the cart will be empty after loading the plane, so the
                // Baggage state then sends it to start.
                emptyCart = true;
                ChangeStateAndEvent (BagState.Baggage);
            }
            break;
		case BagState.TerminalWaitTime:
			waitTimeDelta += Time.deltaTime;
			// With waitTime 3 and 60 fps, this fires after about 180 frames; the vehicle is moved
			// back from the dump point to the pickup point first.
			if (waitTimeDelta >= waitTime) {
				waitTimeDelta = 0f;
				GeneralMethods.SetTransform (gameObject, AirportManager.instance.terminal.baggagePoint.transform);
				AirportManager.instance.terminal.MakePuff (Terminal.PuffLocation.Baggage);
				if (emptyCart)
					ChangeStateAndEvent (BagState.ReturnToStart);
				else
					ChangeStateAndEvent (BagState.GoToAirplaneFromTerminal);
			}
			break;
		case BagState.Baggage:
			// Loops until the airplane reports its baggage finished; bags move one at a time in
			// BagEventController.
			if (airplane.CheckBaggages ()) {
				BaggageAnimation (false);
				WalkAnimation (true);
				nextBaggageDelta = 0f;
				if (emptyCart)
					ChangeStateAndEvent (BagState.ReturnToStart);
				else
					ChangeStateAndEvent (BagState.GoToTerminalFromAirplane);
			}
			break;
		case BagState.ReturnToStart:
			if (walkAnim && ReachTarget ()) {
				ForceStop ();
				onStartLocation = true;
				WalkAnimation (false);
				// PrepareForNextWork sets emptyCart to true, and the ReturnToStart setup already
				// calls it when the cart is empty, so here it runs only for a cart still loaded.
				if (!emptyCart)
					PrepareForNextWork ();
				ChangeStateAndEvent (BagState.None);
			}
			break;
		}
	}

	private void BagEventController ()
	{
		switch (bagEvent) {
		case BagState.GoToTerminalFromStart:
			if (walkAnim) {
				// Leaving from the start off the baggage path goes via midPoint; already on the
				// path, it drives straight to the terminal.
				if (onBaggagePath)
					SetDestination (AirportManager.instance.terminal.baggagePoint.transform, null, false);
				else
					SetDestination (AirportManager.instance.terminal.baggagePoint.transform, midPoint, true);
				bagEvent = BagState.None;
			}
			break;
		case BagState.GoToTerminalFromAirplane:
			// Marks the plane's baggage as out as soon as the loaded cart leaves it.
			airplane.airplaneController.isBaggageOut = true;
			SetDestination (AirportManager.instance.terminal.baggagePoint.transform, midPoint, true);
			bagEvent = BagState.None;
			break;
		case BagState.GoToAirplaneFromStart:
		    if (walkAnim) 
		    {
				onStartLocation = false;
				pathFollower.SetDestination (airplane.baggage, airplane.door.midPoint, 0.42f, false, true);
				bagEvent = BagState.None;
			}
			break;
		case BagState.GoToAirplaneFromTerminal:
            GeneralMethods.SetTransform (gameObject, AirportManager.instance.terminal.baggagePoint.transform);
			pathFollower.SetDestination (airplane.baggage, midPoint, airplane.door.midPoint, 0.42f, false, true);
			bagEvent = BagState.None;
			break;
		case BagState.TerminalWaitTime:
            ForceStop ();
            GeneralMethods.SetTransform (gameObject, AirportManager.instance.terminal.baggageDumpPoint);
			bagEvent = BagState.None;
			break;
		case BagState.Baggage:
			if (actionAnim) {
				// The delta is added and compared in one step; with baggageInterval 1, one bag
				// moves per second.
				if ((nextBaggageDelta += Time.deltaTime) >= baggageInterval) {
					nextBaggageDelta = 0f;
					// When the plane unloads, each tick moves one bag from plane to cart;
					// otherwise one bag moves from cart to plane.
					if (airplane.baggageOut) {
						airplane.currentBaggage--;
						baggageCount++;
					} else {
						airplane.currentBaggage++;
						baggageCount--;
					}
					CheckBaggageCount ();
				}
			}
			break;
		case BagState.ReturnToStart:
			if (walkAnim) {
				// After an unload the vehicle leaves from the terminal pickup point via midPoint;
				// after a load it drives straight from the plane and marks baggage-in done.
				if (airplane.baggageOut) {
                    GeneralMethods.SetTransform (gameObject, AirportManager.instance.terminal.baggagePoint.transform);
					SetDestination (startLocation.transform, midPoint, true);
				} else {
					airplane.airplaneController.isBaggageIn = true;
					SetDestination (startLocation.transform, null, false);
				}
				baggageCount = 0f;
				if (airplane.baggageOut)
					airplane.baggageOut = false;
				if (emptyCart)
					PrepareForNextWork ();
				bagEvent = BagState.None;
			}
			break;
		}
	}
	
	private void ChangeStateAndEvent (BagState state)
	{
		// Both fields change together, so one state change triggers both its one-shot setup and
		// its per-frame polling.
		bagState = state;
		bagEvent = state;
	}

	private void HideBaggage (bool hide)
	{
		if (hide) {
			ForceStop ();
			transform.position = new Vector3 (transform.position.x, -10f, transform.position.z);
		}
		// The collider is enabled when hiding and disabled otherwise.
		collider.enabled = hide;
	}
	
	private void DisableBaggageModels ()
	{
		foreach (GameObject go in baggageModels)
			go.SetActive (false);
	}

	private void BaggageAnimation (bool enable)
	{
		if (enable) {
			if (airplane.baggageOut)
				animator.SetBool ("BaggageOut", true);
			else
				animator.SetBool ("BaggageIn", true);
		} else {
			animator.SetBool ("BaggageOut", false);
			animator.SetBool ("BaggageIn", false);
		}
	}

	private void CheckBaggageCount ()
	{
		// Counts 1–10 show model 0, 11–20 model 1, and above 20 model 2; for example 15 shows
		// model 1. A model is switched only if it is not already active.
		if (baggageCount == 0)
			DisableBaggageModels ();
		else if (baggageCount > 0 && baggageCount <= 10 && !baggageModels [0].activeSelf) {
			DisableBaggageModels ();
			baggageModels [0].SetActive (true);
		} else if (baggageCount > 10 && baggageCount <= 20 && !baggageModels [1].activeSelf) {
			DisableBaggageModels ();
			baggageModels [1].SetActive (true);
		} else if (baggageCount > 20 && !baggageModels [2].activeSelf) {
			DisableBaggageModels ();
			baggageModels [2].SetActive (true);
		}
	}
	
	private IEnumerator BaggageChecker ()
	{
		yield return new WaitForSeconds (10f);
		// Ten seconds after StartWork, if the animator still sits in an Idle-tagged state, it is
		// rebound and StartWork runs again, which starts another check.
		if (animator.GetCurrentAnimatorStateInfo (0).IsTag ("Idle")) {
			Debug.Log("Check Failed");
			animator.Rebind ();
			StartWork ();
		}
	}
	
	protected override void PrepareForNextWork ()
	{
		emptyCart = true;
		base.PrepareForNextWork ();
	}

	protected override void StartWork ()
	{
		// If the plane's baggage is not yet out, go unload it; otherwise load newBaggage at the
		// terminal first and deliver it.
		if (!airplane.airplaneController.isBaggageOut)
			ChangeStateAndEvent (BagState.GoToAirplaneFromStart);
		else {
			baggageCount = airplane.newBaggage;
			ChangeStateAndEvent (BagState.GoToTerminalFromStart);
		}
		if (!walkAnim)
			WalkAnimation (true);
		StartCoroutine (BaggageChecker ());
	}

	protected override void InitLevel (int level, bool isUpgrade = false)
	{
		// Levels start at 1, so entry level-1 holds this level's data; the price is charged only
		// for upgrades.
		ld_VehicleUpgrade VU = DataManager.instance.LevelData.UpgradesData.baggageUpgrades [level - 1];
		if (isUpgrade)
			GameManager.instance.Money -= VU.price;
		speedLimit = VU.movementSpeed;
		pathFollower.SetNewSpeed (speedLimit);
		baggageInterval = VU.workSpeed;
		// The material is swapped only if one is set, but the render flag is always taken from the
		// entry.
		if (DataManager.instance.LevelData.GlobalData.baggageUpgradesMaterials [level - 1].material != null) {
			meshRenderer.material = DataManager.instance.LevelData.GlobalData.baggageUpgradesMaterials [level - 1].material;
		}
		activeRender = DataManager.instance.LevelData.GlobalData.baggageUpgradesMaterials [level - 1].render;
	}
}
