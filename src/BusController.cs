/*
 * Runs a passenger bus between the bus stop and the terminal. SetPassengers fills it to whichever
 * is smaller, free terminal space or the bus's capacity. Unload reserves that many terminal
 * places, then spawns one walking passenger at a time until it is empty. Once unloading finishes,
 * the bus can be sent: PrepareForSend queues the send, and Update starts SendBus once reserved and
 * current capacity match. The animator's Departure trigger takes it from there.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class BusController : VehicleController
{
	public AudioClip startSound;
	public int maxCapacity;
	public int currentCapacity;
	/// <summary>
	/// Counts along with currentCapacity; SetCurrentCapacity and DecreaseCapacity change both
	/// together, and CanGo waits until they match.
	/// </summary>
	public int reservedCapacity;
	public BusStop busStop;
	private bool _canSend;
	private bool sendBus;
	private int busIndex;
	public bool canLoad = true;
	[System.NonSerialized]
	public static int currentVehiclesCount = 0;
	public bool canSend {
		get { return _canSend; }
		set { _canSend = value; }
	}
    public override string specialActionString => currentCapacity + "/" + maxCapacity;

    private void Awake ()
	{
		audioSource = GetComponentInChildren<AudioSource> ();
		vehicleType = VehiclesManager.VehicleType.Bus;
		canLoad = false;
		animator = GetComponentInChildren<Animator> ();
		collider = GetComponentInChildren<Collider> ();
		// Read before this bus joins the list, so it is the bus's position and selects its
		// animator in Start.
		busIndex = VehiclesManager.instance.busesList.Count;
		maxLevel = DataManager.instance.LevelData.UpgradesData.busUpgrades.Length;
		InitLevel (1);
	}

	private void Start ()
	{
		// A bus without a matching animator entry logs an error and destroys itself.
		if (busIndex < DataManager.instance.LevelData.VehiclesData.busAnimators.Length)
			animator.runtimeAnimatorController = DataManager.instance.LevelData.VehiclesData.busAnimators [busIndex];
		else {
			Debug.LogError ("BusAnimator index out of range");
			Destroy (gameObject);
		}
	}

	private void OnEnable ()
	{
		PlaySound (idleSound, true);
	}

	private void Update ()
	{
		// SendBus clears sendBus before its first yield, and StartCoroutine runs up to that yield
		// at once, so the coroutine starts only once per send.
		if (sendBus && CanGo ())
			StartCoroutine (SendBus ());
	}

	public override bool IsWorking ()
	{
		// A bus counts as working whenever it cannot be sent.
		if (canSend)
			return false;
		return true;
	}
	
	public override string GetAction ()
	{
		if (canSend)
			return Translator.Instance.GetPhrase("idle");
		else
			return Translator.Instance.GetPhrase("working");
	}
	
	public override bool CanUpgrade ()
	{
		if (!MaxLevel () && GameManager.instance.EnoughMoney (DataManager.instance.LevelData.UpgradesData.busUpgrades [level].price))
			return true;
		return false;
	}
	
	public override bool specialActionCanBeExecuted => canSend;

    public override int GetNextUpgradePrice ()
	{
		if (!MaxLevel ())
			return DataManager.instance.LevelData.UpgradesData.busUpgrades [level].price;
		else
			return -1;
	}

	public IEnumerator SendBus ()
	{
		PlaySound (startSound, false);
		sendBus = false;
		yield return new WaitForSeconds (3f);
		PlaySound (idleSound, true);
		animator.SetTrigger ("Departure");
	}
	
	public override void SpecialAction ()
	{
		PrepareForSend ();
	}
	
	public void PrepareForSend ()
	{
		// Sending needs a finished unload, and it blocks both loading and a second send until the
		// next unload completes.
		if (canSend) {
			sendBus = true;
			canLoad = false;
			canSend = false;
		}
	}
	
	public void ReturnBus ()
	{
		canLoad = false;
	}
	
	public void Unload ()
	{
		StopSound ();
		if (currentCapacity > 0) {
			// The terminal reserves places for the whole load up front, before passengers walk in
			// one by one.
			AirportManager.instance.terminal.ReservedIncomingCapacity += currentCapacity;
			StartCoroutine (UnloadCoroutine ());
		} else
			UnloadCompleted ();
	}
	
	public bool FullCapacity ()
	{
		if (currentCapacity >= maxCapacity)
			return true;
		return false;
	}
	
	public bool FullReservedCapacity ()
	{
		if (reservedCapacity >= maxCapacity)
			return true;
		return false;
	}
	
	public bool IsEmpty ()
	{
		if (reservedCapacity <= 0)
			return true;
		return false;
	}
	
	public bool CanGo ()
	{
		if (reservedCapacity == currentCapacity)
			return true;
		return false;
	}
	
	public override void PurchaseVehicle ()
	{
		if (VehiclesManager.instance.CanBuyVehicle (VehiclesManager.VehicleType.Bus)) {
			VehiclesManager.instance.BuyVehicle (this);
			currentVehiclesCount++;
			base.PurchaseVehicle ();
		}
	}
	
	public override int GetPrice ()
	{
		int price = 0;
		if (spawned) {
			if (DataManager.instance.LevelData.UpgradesData.busUpgrades.Length > level)
				price = DataManager.instance.LevelData.UpgradesData.busUpgrades [level].price;
			else
				price = -1;
		} else
			price = DataManager.instance.LevelData.VariablesData.busVehicleBuyPrice;
		return price;
	}
	
	public void SetPassengers ()
	{
		SetCurrentCapacity (0);
		// With 7 free terminal places and capacity 10 the bus takes 7; if the terminal cannot
		// accept even one, it stays at 0.
		if (AirportManager.instance.terminal.CanAcceptPassengers (true, 1)) {
			int freeCapacity = AirportManager.instance.terminal.GetFreeCapacity (true);
			if (freeCapacity < maxCapacity)
				SetCurrentCapacity (freeCapacity);
			else
				SetCurrentCapacity (maxCapacity);
		}
	}

	protected override void InitLevel (int level, bool isUpgrade = false)
	{
		ld_BusUpgrade BU = DataManager.instance.LevelData.UpgradesData.busUpgrades [level - 1];
		if (isUpgrade)
			GameManager.instance.Money -= BU.price;

		maxCapacity = BU.capacity;
		if (DataManager.instance.LevelData.GlobalData.busUpgradesMaterials [level - 1].material != null) {
			meshRenderer.material = DataManager.instance.LevelData.GlobalData.busUpgradesMaterials [level - 1].material;
		}
		activeRender = DataManager.instance.LevelData.GlobalData.busUpgradesMaterials [level - 1].render;
	}

	private void SpawnPassenger ()
	{
		_CharacterController passenger = CharactersManager.instance.GetFreePassenger ();
		GeneralMethods.SetTransform (passenger.gameObject, busStop.transform);
		passenger.gameObject.SetActive (true);
		passenger.WalkAnimation (true);
		passenger.SetDestination (AirportManager.instance.terminal.entry, true, false, _CharacterController.Direction.FromBusToTerminal);
	}

	private void UnloadCompleted ()
	{
		canLoad = true;
		canSend = true;
	}

	private IEnumerator UnloadCoroutine ()
	{
		// Each passenger leaves a puff at the stop, lowers both counters and spawns, then the next
		// one waits 0.5 to 1 second.
		while (currentCapacity > 0) {
			busStop.MakePuff ();
			yield return new WaitForEndOfFrame ();
			DecreaseCapacity ();
			SpawnPassenger ();
			yield return new WaitForSeconds (Random.Range (0.5f, 1f));
		}
		UnloadCompleted ();
	}
	
	private void DecreaseCapacity ()
	{
		currentCapacity--;
		reservedCapacity--;
	}
	
	private void SetCurrentCapacity (int capacity)
	{
		currentCapacity = capacity;
		reservedCapacity = capacity;
	}
}
