/*
 * A walking character whose movement is delegated to a PathFollower. SetDestination records the
 * target and a direction, and Update calls Despawn once the follower reports it can despawn.
 * Despawn applies the arrival effect chosen by direction and character type, such as counting
 * passengers at the terminal, boarding crew or passengers, filling a bus, or switching to a waving
 * animation. It then clears its links and resets, and it hides the character unless it is waving.
 */
using UnityEngine;

public class _CharacterController : MonoBehaviour
{
    public enum CharacterType { None, Passenger, Pilot, Steward, Mechanic, MilitaryPilot, German, Santa, Elves }
    public CharacterType characterType;
    [HideInInspector] public Animator animator;
    /// <summary>
    /// Set true by Despawn for crew boarding an airplane and for characters entering a bus.
    /// </summary>
    [System.NonSerialized] public bool isFree = false;
    public enum Direction { None, FromAirplaneToTerminal, FromTerminalToAirplane, FromBusToTerminal, FromTerminalToBus, HangarPilotIn, Wave }
    /// <summary>
    /// Chosen by SetDestination and read by Despawn to pick the arrival effect. Despawn resets it
    /// to None.
    /// </summary>
    [System.NonSerialized] public Direction direction;
    [System.NonSerialized] public Airplane airplane;
    [System.NonSerialized] public BusController bus;
    public SkinnedMeshRenderer[] meshRenderers;
    [HideInInspector] public PathFollower pathFollower;
    public Transform finalDestination;
    /// <summary>
    /// WalkAnimation fires a trigger from Walk1 to WalkN. The integer Random.Range excludes its
    /// upper bound, hence the +1. Example: 3 gives Walk1, Walk2 or Walk3.
    /// </summary>
    public int walkAnimCount = 3;

    public Vector3 prevLocation = Vector3.zero;

    /// <summary>
    /// The renderer list is rebuilt from the children here, replacing any inspector value.
    /// </summary>
    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        pathFollower = GetComponent<PathFollower>();
        meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    private void Update()
    {
        // Checked every frame. Despawn clears canDespawn, so it runs once per arrival.
        if (pathFollower.canDespawn)
        {
            Despawn();
        }
    }

    public void WalkAnimation(bool walk)
    {
        if (walk)
            animator.SetTrigger("Walk" + Random.Range(1, walkAnimCount + 1));
        else
            animator.SetTrigger("Idle");
    }

    public void SetMaterial(Material material)
    {
        foreach (var renderer in meshRenderers)
        {
            renderer.material = material;
        }
    }

    /// <summary>
    /// All three overloads record destination and direction before handing the path to the
    /// follower.
    /// </summary>
    public void SetDestination(Transform destination, bool despawn, bool precise, Direction direction)
    {
        finalDestination = destination;
        this.direction = direction;
        pathFollower.SetDestination(destination, despawn, precise);
    }

    public void SetDestination(Transform destination, Transform midpoint, bool despawn, bool precise, Direction direction)
    {
        finalDestination = destination;
        this.direction = direction;
        pathFollower.SetDestination(destination, midpoint, despawn, precise);
    }

    public void SetDestination(Transform destination, Transform midpoint, Transform entryPoint, float entryPointRadius, bool despawn, bool precise, Direction direction)
    {
        finalDestination = destination;
        this.direction = direction;
        pathFollower.SetDestination(destination, midpoint, entryPoint, entryPointRadius, despawn, precise);
    }

    public void Despawn()
    {
        switch (direction)
        {
            // Arriving passengers are counted by the terminal. Crew types only produce the
            // arrivals puff.
            case Direction.FromAirplaneToTerminal:
                if (characterType == CharacterType.Passenger)
                {
                    AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Arrivals);
                    AirportManager.instance.terminal.IncreasePassengers(this, false);
                }
                else if (characterType == CharacterType.Pilot || characterType == CharacterType.MilitaryPilot || characterType == CharacterType.German || characterType == CharacterType.Steward || characterType == CharacterType.Santa || characterType == CharacterType.Elves)
                {
                    AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Arrivals);
                }
                break;
            // Needs airplane set. Crew raise the airplane's crew count and become free, and
            // passengers earn the passenger reward and raise the passenger count. Mechanics and
            // None do nothing.
            case Direction.FromTerminalToAirplane:
                if (characterType == CharacterType.Pilot || characterType == CharacterType.MilitaryPilot || characterType == CharacterType.German || characterType == CharacterType.Steward || characterType == CharacterType.Santa || characterType == CharacterType.Elves)
                {
                    airplane.stairs.MakePuffCharacter();
                    airplane.currentPilotsAndStewards++;
                    isFree = true;
                }
                else if (characterType == CharacterType.Passenger)
                {
                    airplane.stairs.MakePuffCoin();
                    airplane.stairs.MakePuffCharacter();
                    GameManager.instance.Money += DataManager.instance.LevelData.VariablesData.passengerReward;
                    airplane.currentPassengers++;
                }

                break;
            case Direction.FromBusToTerminal:
                AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Entry);
                AirportManager.instance.terminal.IncreasePassengers(this, true);
                break;
            // Needs bus set. Each arrival adds one to the bus's current capacity.
            case Direction.FromTerminalToBus:
                AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Entry);
                bus.busStop.MakePuff();
                bus.currentCapacity++;
                isFree = true;
                break;
            case Direction.HangarPilotIn:
                airplane.MakeDoorPuff();
                airplane.isHangarPilotIn = true;
                break;
            // A waving character switches to a waving controller of its gender and stays active
            // where it stopped.
            case Direction.Wave:
                if (animator.runtimeAnimatorController == DataManager.instance.LevelData.CharactersData.maleCompareAnimator)
                {
                    animator.runtimeAnimatorController = DataManager.instance.LevelData.CharactersData.wavingMaleAnimator;
                }
                else
                {
                    animator.runtimeAnimatorController = DataManager.instance.LevelData.CharactersData.wavingFemaleAnimator;
                }
                break;
        }
        // Cleared only after the switch, because the cases above use these links.
        airplane = null;
        bus = null;
        if(direction != Direction.Wave)
            gameObject.SetActive(false);
        direction = Direction.None;
        // The follower is stopped and its flag reset, so Update does not call Despawn again.
        pathFollower.forceStop();
        pathFollower.canDespawn = false;
    }
}
