/*
 * Base behaviour for airport vehicles that serve airplanes. It tracks the assigned airplane,
 * selection highlight, upgrades, sound timing, animation tags, waypoint queues and a shared spawn
 * area. Subclasses call OnAwake once to cache components and apply level 1, then call OnUpdate
 * every frame to advance sound timing, the character-collision stop and the animation flags. The
 * static ActiveVehicle allows one selected vehicle at a time, and its setter also drives the input
 * target, the side panel and plane deselection. Movement goes through the PathFollower component
 * via the SetDestination overloads. Handling candidates are taken from the airport's active
 * airplane list.
 */
using System.Collections.Generic;
using UnityEngine;
using UI.Canvas.GameUI;

public abstract class VehicleController : ActivableObject
{
    [HideInInspector]
    public Airplane airplane
    {
        get
        {
            return _airplane;
        }

        set
        {
            _airplane = value;
        }
    }

    /// <summary>
    /// Speed limit given to the path follower on awake, and given back to it again after a
    /// character-collision stop ends.
    /// </summary>
    public float speedLimit = 1f;

    public AudioClip idleSound;
    public AudioClip moveSound;

    public ParticleSystem puffEffect;
    public ParticleSystem upgradePuffEffect;
    public Renderer meshRenderer;

    [HideInInspector]
    public Sprite activeRender;

    public VehiclesManager.VehicleType vehicleType;

    [System.NonSerialized]
    public PathFollower pathFollower;
    public Point startLocation;

    /// <summary>
    /// Seconds counted since the path cleared after a character collision; set to zero when a stop
    /// begins and when the wait completes.
    /// </summary>
    [System.NonSerialized]
    public float characterCollisionDelta = 0f;
    /// <summary>
    /// Seconds the vehicle stays stopped after the character count drops to zero.
    /// </summary>
    public float characterCollisionWaitTime = 2f;
    public bool stopOnCharacterCollision = false;

    /// <summary>
    /// Any value above zero halts the vehicle while stopOnCharacterCollision is on; it is reset to
    /// zero when the wait completes.
    /// </summary>
    public int characterCollisionCount = 0;

    public int level = 1;

    /// <summary>
    /// MaxLevel compares level against this.
    /// </summary>
    [HideInInspector]
    public int maxLevel;

    [System.NonSerialized]
    public Collider collider;

    public SelectRing highliter;

    [System.NonSerialized]
    public GameObject model;
    public GameObject animModel;

    public string vehicleName;
    public int index;

    [System.NonSerialized]
    public bool spawned = true;
    public bool hasPrimaryAction = true;
    /// <summary>
    /// PrepareForNextWork sets this back to true after clearing the airplane.
    /// </summary>
    protected bool checkWork = true;
    protected bool onStartLocation = true;

    protected bool idleAnim = true;

    /// <summary>
    /// Ring tint used while idle (blue) and while an airplane is assigned (orange).
    /// </summary>
    protected Color32 idleHighlightColor = new Color32(12, 182, 238, 255);
    protected Color32 workingHighlightColor = new Color32(238, 140, 12, 255);

    protected Area spawnArea;

    protected AudioSource audioSource;

    protected Animator animator;

    protected Transform midPoint;

    public System.Predicate<Airplane> HandlingCondition;

    /// <summary>
    /// While true, CheckSpawnArea keeps polling until the spawn area is free.
    /// </summary>
    protected bool checkSpawnArea = false;

    protected bool walkAnim = false;
    protected bool actionAnim = false;

    /// <summary>
    /// Length of the current one-shot clip and the time since it started; CheckSound compares them
    /// to raise endOfSound.
    /// </summary>
    protected float clipTime;
    protected float clipTimeDelta;

    protected bool checkSound;
    protected bool endOfSound;

    /// <summary>
    /// Waypoints tracked for this vehicle and the one it entered last; checkWaypointList is true
    /// while this object is not first in that waypoint's queue.
    /// </summary>
    private List<Waypoint> waypointsList;
    private Waypoint checkingWaypoint;
    private bool checkWaypointList;

    /// <summary>
    /// True while halted by a character collision, so the stop step and the resume step each run
    /// only once per collision.
    /// </summary>
    private bool isCharacterCollision = false;

    /// <summary>
    /// Shared by all vehicles, so at most one vehicle is selected at any time.
    /// </summary>
    protected static VehicleController _activeVehicle;

    private Airplane _airplane;

    /// <summary>
    /// While true, OnGUI keeps refreshing the ring colour.
    /// </summary>
    protected bool showHighlightCircle = false;

    public bool hasSpecialAction;

    public Sprite specialActionIcon;
    public Sprite specialActionStateIcon;
    public Sprite specialActionBtnBg;

    public static VehicleController ActiveVehicle
    {
        get
        {
            return _activeVehicle;
        }

        // Order matters: the old vehicle's ring is hidden and planes are deselected before the new
        // value is stored. The side panel toggles only when a different vehicle is picked, and
        // assigning null hides the panel.
        set
        {
            if (_activeVehicle)
            {
                _activeVehicle.ShowHighlightRing(false);
                AirportManager.instance.DeselectAllPlanes();
            }

            // Read before the assignment, so selecting the same vehicle again can be detected and
            // does not toggle the panel.
            VehicleController lastActiveVehicle = ActiveVehicle;

            _activeVehicle = value;

            // Input is routed to the new selection, even when it is null.
            InputManager.instance.activeObject = value;

            if (_activeVehicle)
            {
                if (lastActiveVehicle != ActiveVehicle)
                {
                    GameUICanvas.instance.sidePanelWrapper.ToggleVehicleSidePanel();
                }

                _activeVehicle.ShowHighlightRing(true);
            }
            else
            {
                GameUICanvas.instance.sidePanelWrapper.HideSidePanel();
            }
        }
    }

    public bool isActive
    {
        get
        {
            return ActiveVehicle == this ? true : false;
        }
    }

    /// <summary>
    /// These defaults report no available actions and an empty label; subclasses override them.
    /// </summary>
    public virtual bool specialActionCanBeExecuted
    {
        get
        {
            return false;
        }
    }

    public virtual bool primaryActionAvailable
    {
        get
        {
            return false;
        }
    }

    public virtual bool primaryActionCanBeExecuted
    {
        get
        {
            return false;
        }
    }

    public virtual string specialActionString
    {
        get
        {
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Re-tints the ring on every GUI event while it is shown, so its colour switches as soon as an
    /// airplane is assigned or cleared.
    /// </summary>
    protected virtual void OnGUI()
    {
        if (showHighlightCircle)
        {
            RingColor();
        }
    }

    protected virtual void RingColor()
    {
        if (IsWorking())
        {
            highliter.spriteRenderer.color = workingHighlightColor;
        }
        else
        {
            highliter.spriteRenderer.color = idleHighlightColor;
        }
    }

    /// <summary>
    /// Working means an airplane is assigned; IsIdle returns the opposite.
    /// </summary>
    public virtual bool IsWorking()
    {
        if (airplane == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public virtual void SpecialAction()
    {

    }

    public virtual void StartHandle(Airplane a, bool deselectAirplanes = false)
    {

    }

    /// <summary>
    /// Sets the airport's vehicle-highlight flag, then marks every airplane returned by
    /// GetAirplanesToHandle as enabled for handling by a vehicle.
    /// </summary>
    public virtual void GetPlanesWaitingForHandling(System.Predicate<Airplane> cond = null)
    {
        AirportManager.instance.airplanesHighlightedForHandlingByVehicle = true;

        List<Airplane> airplanesToHandle = GetAirplanesToHandle(cond);

        foreach (Airplane a in airplanesToHandle)
        {
            a.EnabledForHandlingFromVehicle = true;
        }
    }

    /// <summary>
    /// An airplane qualifies when it is in the Handle state, is neither being handled nor done, and
    /// passes cond, where a null cond accepts every airplane. The result is an empty list when
    /// nothing matches.
    /// </summary>
    public virtual List<Airplane> GetAirplanesToHandle(System.Predicate<Airplane> cond)
    {
        List<Airplane> airplanesToHandle = new List<Airplane>();

        foreach (Airplane a in AirportManager.instance.ActiveAirplanesList)
        {
            if (a.AirplaneState == AirplanesManager.AirplaneState.Handle &&
                !a.airplaneController.isHandlingDone &&
                !a.airplaneController.isHandling &&
                (cond == null || cond(a)))
            {
                airplanesToHandle.Add(a);
            }
        }

        return airplanesToHandle;
    }

    /// <summary>
    /// Activates the whole GameObject, whereas Despawn only hides the model and disables the
    /// collider, leaving the object and its scripts running.
    /// </summary>
    public void Spawn()
    {
        spawned = true;
        gameObject.SetActive(true);
    }

    public void Despawn()
    {
        model.SetActive(false);

        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Returns a localized "idle" or "working" phrase depending on whether an airplane is assigned.
    /// </summary>
    public virtual string GetAction()
    {
        if (airplane == null)
        {
            return Translator.Instance.GetPhrase("idle");
        }
        else
        {
            return Translator.Instance.GetPhrase("working");
        }
    }

    /// <summary>
    /// Levels up only when the subclass's CanUpgrade allows it; otherwise the call does nothing.
    /// </summary>
    public virtual void UpgradeVehicle()
    {
        if (CanUpgrade())
        {
            LevelUp();
        }
    }

    public virtual void PurchaseVehicle()
    {
        AudioManager.instance.PlayPurchaseSound();
    }

    /// <summary>
    /// Relies on OnAwake having cached the collider.
    /// </summary>
    public void EnableTriggerCollider(bool enable)
    {
        collider.isTrigger = enable;
    }

    public abstract bool CanUpgrade();

    /// <summary>
    /// Delegates to the path follower cached in OnAwake.
    /// </summary>
    public bool ReachTarget()
    {
        return pathFollower.ReachTarget();
    }

    /// <summary>
    /// Levels at or above maxLevel both count: with maxLevel 3, levels 3 and 4 both return true.
    /// </summary>
    public virtual bool MaxLevel()
    {
        return level >= maxLevel;
    }

    /// <summary>
    /// -1 is the price returned when a subclass does not override this.
    /// </summary>
    public virtual int GetPrice()
    {
        return -1;
    }

    public abstract int GetNextUpgradePrice();

    /// <summary>
    /// Expects a child named Model and a PathFollower on this object, because InitNormalSpeed
    /// writes to the path follower straight away. InitLevel(1) runs last, so overrides can use
    /// every cached component.
    /// </summary>
    protected void OnAwake()
    {
        model = transform.Find("Model").gameObject;

        audioSource = GetComponentInChildren<AudioSource>();
        collider = GetComponent<Collider>();

        pathFollower = GetComponent<PathFollower>();

        animator = GetComponentInChildren<Animator>();

        waypointsList = new List<Waypoint>();

        InitNormalSpeed();
        InitLevel(1);
    }

    /// <summary>
    /// Subclasses call this every frame; it updates sound timing, then the collision stop, then the
    /// animation flags.
    /// </summary>
    protected void OnUpdate()
    {
        CheckSound();
        CheckCharacterCollison();
        CheckAnimationState();
    }

    /// <summary>
    /// Remembers the waypoint just entered and, when this vehicle already tracks waypoints, checks
    /// whether it is first in that waypoint's queue.
    /// </summary>
    protected void OnTriggerEnterWaypoint(Collider other)
    {
        checkingWaypoint = other.GetComponent<Waypoint>();

        if (checkingWaypoint != null)
        {
            CheckWaypointList(checkingWaypoint);
        }
    }

    /// <summary>
    /// Leaving a waypoint removes this object from that waypoint's queue and from the tracked list.
    /// </summary>
    protected void OnTriggerExitWaypoint(Collider other)
    {
        Waypoint waypoint = other.GetComponent<Waypoint>();

        if (waypoint != null)
        {
            waypoint.queueList.Remove(gameObject);
            waypointsList.Remove(waypoint);
        }
    }

    protected bool IsIdle()
    {
        if (airplane == null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Reads the tags of base layer 0. A state tagged none of Idle, Walk or Action clears all three
    /// flags; with no animator, or a disabled one, the flags keep their last values.
    /// </summary>
    protected virtual void CheckAnimationState()
    {
        if (animator != null && animator.enabled)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
            {
                idleAnim = true;
                walkAnim = false;
                actionAnim = false;
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Walk"))
            {
                idleAnim = false;
                walkAnim = true;
                actionAnim = false;
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Action"))
            {
                idleAnim = false;
                walkAnim = false;
                actionAnim = true;
            }
            else
            {
                idleAnim = false;
                walkAnim = false;
                actionAnim = false;
            }
        }
    }

    /// <summary>
    /// Refreshes the flags, then fires the Walk or Idle trigger; needs an animator.
    /// </summary>
    protected void WalkAnimation(bool walk)
    {
        CheckAnimationState();

        if (walk)
        {
            animator.SetTrigger("Walk");
        }
        else
        {
            animator.SetTrigger("Idle");
        }
    }

    /// <summary>
    /// Runs only for one-shot clips: it adds each frame's time and raises endOfSound once the total
    /// reaches the clip length. Example: a 2 s clip with 0.5 s frames is flagged on the fourth
    /// frame.
    /// </summary>
    protected void CheckSound()
    {
        if (checkSound)
        {
            if ((clipTimeDelta += Time.deltaTime) >= clipTime)
            {
                clipTimeDelta = 0f;
                checkSound = false;
                endOfSound = true;
            }
        }
    }

    /// <summary>
    /// On the first frame with characters counted, the vehicle stops by setting the path follower's
    /// speed limit to 0. After the count returns to zero, it waits characterCollisionWaitTime
    /// seconds and then restores speedLimit. If a character arrives during the wait, the timer
    /// pauses instead of restarting, because isCharacterCollision is still set.
    /// </summary>
    protected void CheckCharacterCollison()
    {
        if (stopOnCharacterCollision)
        {
            if (characterCollisionCount > 0)
            {
                if (!isCharacterCollision)
                {
                    characterCollisionDelta = 0f;
                    pathFollower.speedLimit = 0f;

                    isCharacterCollision = true;
                }
            }
            else
            {
                if (isCharacterCollision)
                {
                    characterCollisionDelta += Time.deltaTime;

                    if (characterCollisionDelta >= characterCollisionWaitTime)
                    {
                        pathFollower.speedLimit = speedLimit;
                        characterCollisionDelta = 0f;
                        characterCollisionCount = 0;

                        isCharacterCollision = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when no wait was requested. Otherwise it returns true only on the frame the
    /// area is found free, and that same frame also claims the area and stops the polling. A null
    /// spawnArea keeps returning false.
    /// </summary>
    protected bool CheckSpawnArea()
    {
        if (checkSpawnArea)
        {
            if (spawnArea != null && spawnArea.isFree)
            {
                CaptureSpawnArea();
                checkSpawnArea = false;
                return true;
            }

            return false;
        }

        return true;
    }

    protected void WaitForFreeSpawnArea()
    {
        checkSpawnArea = true;
    }

    /// <summary>
    /// Marks the area as taken by this object, so the CheckSpawnArea calls of other vehicles see it
    /// as busy.
    /// </summary>
    protected void CaptureSpawnArea()
    {
        spawnArea.isFree = false;
        spawnArea.capturedByObject = gameObject;
    }

    /// <summary>
    /// Only the capturing object can release the area; a call from any other object leaves it
    /// untouched.
    /// </summary>
    protected void ReleaseSpawnArea()
    {
        if (spawnArea.capturedByObject == gameObject)
        {
            spawnArea.isFree = true;
            spawnArea.capturedByObject = null;
        }
    }

    /// <summary>
    /// Clears the waiting flag once this object is first in the queue of the waypoint it entered
    /// last.
    /// </summary>
    void CheckWaypointList()
    {
        if (checkWaypointList)
        {
            if (checkingWaypoint != null)
            {
                if (checkingWaypoint.queueList.Count > 0)
                {
                    if (checkingWaypoint.queueList[0] == gameObject)
                    {
                        checkWaypointList = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the waiting flag when this vehicle already tracks waypoints and is not first in the
    /// queue of the waypoint just entered.
    /// </summary>
    void CheckWaypointList(Waypoint waypoint)
    {
        if (waypointsList.Count > 0)
        {
            if (waypoint.queueList[0] != gameObject)
            {
                checkWaypointList = true;
            }
        }
    }

    /// <summary>
    /// Passes the queue clean-up to the airport manager, then forgets all waypoints locally.
    /// </summary>
    protected void ReleaseWaypoints()
    {
        AirportManager.instance.ReleaseWaypoints(gameObject, waypointsList);

        waypointsList.Clear();

        checkingWaypoint = null;
    }

    /// <summary>
    /// Each overload passes false and true as the path follower's last two arguments.
    /// </summary>
    public void SetDestination(Transform destination, Transform[] midPoints)
    {
        pathFollower.SetDestination(destination, midPoints, false, true);
    }

    public void SetDestination(Transform destination, Transform midPoint, bool useMP = true)
    {
        pathFollower.SetDestination(destination, midPoint, false, true);
    }

    public void SetDestination(Transform destination, Transform midPoint, float midPointRadius, bool useMP = true)
    {
        pathFollower.SetDestination(destination, midPoint, midPointRadius, false, true);
    }

    public void SetDestination(Transform destination, Transform midPoint, Transform entryPoint, float entryPointRadius, bool useMP = true)
    {
        pathFollower.SetDestination(destination, midPoint, entryPoint, entryPointRadius, false, true);
    }

    /// <summary>
    /// Uses the stored midPoint as the route's midpoint.
    /// </summary>
    public void SetDestination(Transform destination)
    {
        pathFollower.SetDestination(destination, midPoint, false, true);
    }

    /// <summary>
    /// Clearing the airplane makes IsWorking false and IsIdle true; checkWork is set again.
    /// </summary>
    protected virtual void PrepareForNextWork()
    {
        airplane = null;
        checkWork = true;
    }

    /// <summary>
    /// Looping clips never raise endOfSound; a one-shot clip starts the CheckSound timer from zero,
    /// set to the clip's length.
    /// </summary>
    public void PlaySound(AudioClip sound, bool loop)
    {
        clipTime = sound.length;
        clipTimeDelta = 0f;

        endOfSound = false;
        checkSound = loop ? false : true;

        audioSource.loop = loop;
        audioSource.clip = sound;
        audioSource.Play();
    }

    public void StopSound()
    {
        audioSource.Stop();
    }

    protected bool EndOfSound()
    {
        return endOfSound;
    }

    /// <summary>
    /// Stops the path follower before placing the vehicle at startLocation's position and rotation.
    /// </summary>
    protected virtual void SetStartPosition()
    {
        ForceStop();

        transform.position = startLocation.transform.position;
        transform.rotation = startLocation.transform.rotation;
    }

    protected virtual void ForceStop()
    {
        if (pathFollower != null)
        {
            pathFollower.forceStop();
        }
    }

    protected virtual void StartWork()
    {
    }

    /// <summary>
    /// Assigns the airplane before calling the protected StartWork hook, so overrides can read it.
    /// </summary>
    public virtual void StartWork(Airplane airplane)
    {
        this.airplane = airplane;
        StartWork();
    }

    /// <summary>
    /// Increments level, applies it with isUpgrade true, then plays the puff effect and the upgrade
    /// sound.
    /// </summary>
    protected virtual void LevelUp()
    {
        level++;
        InitLevel(level, true);
        MakeUpgradePuff();
        AudioManager.instance.PlayUpgradeSound();
    }

    protected virtual void InitLevel(int level, bool isUpgrade = false)
    {
    }

    /// <summary>
    /// Needs pathFollower to be cached already, so it runs only from OnAwake after GetComponent.
    /// </summary>
    void InitNormalSpeed()
    {
        pathFollower.NormalSpeedLimit = speedLimit;
    }

    /// <summary>
    /// The ring is coloured before it is shown, so it never appears with an old tint.
    /// </summary>
    public void ShowHighlightRing(bool show)
    {
        if (show)
        {
            RingColor();
        }

        showHighlightCircle = show;
        highliter.ShowRing(show);
    }

    public void MakeUpgradePuff()
    {
        upgradePuffEffect.Play();
    }

    /// <summary>
    /// Emits a single particle instead of playing the whole system.
    /// </summary>
    public void MakePuff()
    {
        puffEffect.Emit(1);
    }

    /// <summary>
    /// Checks the current state of base layer 0 only.
    /// </summary>
    protected bool IsAnimation(string tag)
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsTag(tag);
    }
}
