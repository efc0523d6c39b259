/*
 * Tracks one airplane's ground handling and its countdown timer. Each service (passengers out and
 * in, baggage out and in, fuel) has three flags: done, called and in progress; isHandling,
 * isHandlingDone and canGoHangar combine them into the questions other scripts ask. Update drains
 * the airplane's time, or refills it while the hangar timer is on, and tints the select ring from
 * red toward green by the share of time left. A confirmation handshake runs in order:
 * DemandStateConfirmation, then ConfirmState, then StateConfirmed. A coroutine lowers fuel one
 * unit per tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AirplaneController : MonoBehaviour
{
    #region Properties

    [HideInInspector] public Airplane airplane;

    [System.NonSerialized]public bool needConfirmation;

    [System.NonSerialized] public bool stateRunning;

    [System.NonSerialized] public bool ShouldConfirmState;
    [System.NonSerialized] public VehicleController UsedFuelVehicle, UsedBaggageVehicle, UsedStairsVehicle;



    private Coroutine fuelCoroutine;

    public AirplanesManager.AirplaneConfirmPoints _acp;
    /// <summary>
    /// Starts true, so the countdown runs from the first frame until EnableTimer turns it off.
    /// </summary>
    private bool activeTimer = true;
    /// <summary>
    /// While set, Update refills the airplane's time through HangarTimer instead of draining it.
    /// </summary>
    private bool hangarTimer;

    private bool _confirmPointConfirmed;

    /// <summary>
    /// Done flags for each service; the called and in-progress sets below use the same service
    /// order.
    /// </summary>
    private bool personsOut, personsIn, baggageOut, baggageIn, feuledUp;

    private bool personsOutCalled;
    private bool personsInCalled;
    private bool baggageOutCalled;
    private bool baggageInCalled;
    private bool feuledUpCalled;

    private bool personsOutInProgress;
    private bool personsInInProgress;
    private bool baggageOutInProgress;
    private bool baggageInInProgress;
    private bool feuledUpInProgress;

    private bool hangarDone, hangarInProgress, movingToHangar, movingFromHangar, inHangar;

    private float moneyDeltaTime;

    public AirplanesManager.AirplaneConfirmPoints acp
    {
        get
        {
            return _acp;
        }
        set
        {
            _acp = value;
        }
    }

    public bool EnableTimer
    {
        get { return activeTimer; }
        set { activeTimer = value; }
    }

    public bool confirmPointConfirmed
    {
        get
        {
            return _confirmPointConfirmed;
        }
        set
        {
            _confirmPointConfirmed = value;
        }
    }

    public bool isPersonsOut
    {
        get
        {
            return personsOut;
        }
        set
        {
            // Spitfire
            if(GameManager.instance.IsLevel(6) && airplane.airplaneModel == AirplanesManager.AirplaneModel.Spitfire)
            {
                airplane.EnableColliders(false);

                GameManager.instance.Money += airplane.Reward;
                GameManager.instance.Score += airplane.Reward;
                AudioManager.instance.PlayPurchaseSound();

                ScriptingManager.instance.ScriptingLevel04.AirplanesCount--;

                airplane.AirplaneCard.row.DeleteCardFromList(airplane.AirplaneCard);

                Destroy(airplane.AirplaneCard.gameObject);

                if(airplane.isActive)
                {
                    Airplane.ActiveAirplane = null;
                }
            }

            personsOut = value;
            CheckAllOutDone();
        }
    }

    public bool isPersonsIn
    {
        get { return personsIn; }
        set { personsIn = value; }
    }

    public bool isBaggageOut
    {
        get { return baggageOut; }
        set
        {
            baggageOut = value;
            CheckAllOutDone();
        }
    }

    public bool isBaggageIn
    {
        get { return baggageIn; }
        set { baggageIn = value; }
    }

    public bool isFueledUp
    {
        get { return feuledUp; }
        set
        {
            feuledUp = value;
            CheckAllOutDone();
        }
    }


    /// <summary>
    /// True once passengers and baggage are out and fuelling is done.
    /// </summary>
    public bool isAllOutDoneWithFuel
    {
        get
        {
            return isPersonsOut && isBaggageOut && isFueledUp; 
        }
    }

    public bool isPersonsOutCalled
    {
        get { return personsOutCalled; }
        set { personsOutCalled = value; }
    }
    public bool isPersonsInCalled
    {
        get { return personsInCalled; }
        set { personsInCalled = value; }
    }
    public bool isBaggageOutCalled
    {
        get { return baggageOutCalled; }
        set { baggageOutCalled = value; }
    }
    public bool isBaggageInCalled
    {
        get { return baggageInCalled; }
        set { baggageInCalled = value; }
    }
    public bool isFueledUpCalled
    {
        get { return feuledUpCalled; }
        set { feuledUpCalled = value; }
    }


    public bool isPersonsOutInProgress
    {
        get { return personsOutInProgress; }
        set { personsOutInProgress = value; }
    }
    public bool isPersonsInInProgress
    {
        get { return personsInInProgress; }
        set { personsInInProgress = value; }
    }
    public bool isBaggageOutInProgress
    {
        get { return baggageOutInProgress; }
        set { baggageOutInProgress = value; }
    }
    public bool isBaggageInInProgress
    {
        get { return baggageInInProgress; }
        set { baggageInInProgress = value; }
    }
    public bool isFueledUpInProgress
    {
        get { return feuledUpInProgress; }
        set { feuledUpInProgress = value; }
    }


    public bool StateRunning
    {
        get
        {
            if(stateRunning)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// True while any service has started but not finished, or the hangar visit is running. For
    /// example, baggageOutInProgress true with baggageOut still false gives true.
    /// </summary>
    public bool isHandling
    {
        get
        {
            bool isHandle = false;

            if(baggageInInProgress && !isBaggageIn)
            {
                isHandle = true;
            }
            else if(baggageOutInProgress && !isBaggageOut)
            {
                isHandle = true;
            }
            else if(personsInInProgress && !isPersonsIn)
            {
                isHandle = true;
            }
            else if(personsOutInProgress && !isPersonsOut)
            {
                isHandle = true;
            }
            else if(isFueledUpInProgress && !isFueledUp)
            {
                isHandle = true;
            }
            else if(isHangarInProgress)
            {
                isHandle = true;
            }

            return isHandle;
        }
    }

    /// <summary>
    /// Only the loading and fuel flags count here; the unloading flags are not checked.
    /// </summary>
    public bool isHandlingDone
    {
        get
        {
            return isFueledUp && isBaggageIn && isPersonsIn;
        }
    }

    public bool canGoHangar
    {
        get
        {
            // Requires a hangar with at least one upgrade level, no service running, and the plane
            // unloaded but not yet loaded.
            return AirportManager.instance.hangar.maxLevel > 0 && !isHandling && isBaggageOut && !isBaggageIn && isPersonsOut && !isPersonsIn;
        }
    }


    public bool isHangarDone
    {
        get { return hangarDone; }
        set
        {
            hangarDone = value;
            // Finishing the hangar visit also clears hangarInProgress, so isHandling stops
            // reporting the hangar.
            if(value)
            {
                hangarInProgress = false;
            }
        }
    }

    public bool isHangarInProgress
    {
        get { return hangarInProgress; }
        set { hangarInProgress = value; }
    }

    public bool isMovingToHangar
    {
        get { return movingToHangar; }
        set { movingToHangar = value; }
    }

    public bool isInHangar
    {
        get { return inHangar; }
        set { inHangar = value; }
    }

    public bool isMovingFromHangar
    {
        get { return movingFromHangar; }
        set { movingFromHangar = value; }
    }

    #endregion

    void Awake()
    {
        airplane = GetComponent<Airplane>();
    }

    void Start()
    {
        if(airplane.startNormally)
        {
            airplane.PrepareForLanding();
        }
    }

    void Update()
    {
        if(activeTimer || hangarTimer)
        {
            if(hangarTimer)
            {
                HangarTimer();
            }
            else
            {   
                TimerLogic();
            }

            SelectRingColor();
        }
    }

    /// <summary>
    /// None is ignored, so the current confirm point is kept.
    /// </summary>
    public void ChangeACP(AirplanesManager.AirplaneConfirmPoints acp)
    {
        if(acp != AirplanesManager.AirplaneConfirmPoints.None)
        {
            this.acp = acp;
        }
    }

    /// <summary>
    /// Passing true restarts fuelling instead of stacking a second coroutine; passing false stops
    /// any running one.
    /// </summary>
    public void StartFuelCoroutine(bool start)
    {
        if(start)
        {
            if(fuelCoroutine != null)
            {
                StopCoroutine(fuelCoroutine);
                fuelCoroutine = null;
            }

            fuelCoroutine = StartCoroutine(Fuel());
        }
        else if(fuelCoroutine != null)
        {
            StopCoroutine(fuelCoroutine);
            fuelCoroutine = null;
        }
    }

    public void EnableHangarTimer(bool enable)
    {
        hangarTimer = enable;
    }

    /// <summary>
    /// Ignored while a state is already running. Otherwise it flags that confirmation is needed and
    /// clears the confirmed point.
    /// </summary>
    public void DemandStateConfirmation()
    {
        if(!stateRunning)
        {
            ShouldConfirmState = true;
            confirmPointConfirmed = false;
        }
    }

    /// <summary>
    /// Has effect only after DemandStateConfirmation has set ShouldConfirmState.
    /// </summary>
    public void ConfirmState()
    {
        if(ShouldConfirmState)
        {
            stateRunning = true;
        }
    }

    public void StateConfirmed()
    {
        ShouldConfirmState = false;
        confirmPointConfirmed = true;
    }

    /// <summary>
    /// Counts the airplane's time down to 0, clamping any overshoot. Once at 0, every full second
    /// while the reward is positive, the reward drops by ceil(seats × airplaneAfterTimeConst). For
    /// example, 0 seats falls back to 10; with a constant of 0.25 that is ceil(2.5) = 3 per second.
    /// </summary>
    void TimerLogic()
    {
        if(airplane.CurrentTime > 0)
        {
            airplane.CurrentTime -= Time.deltaTime;

            if(airplane.CurrentTime <= 0)
            {
                airplane.CurrentTime = 0;
            }
        }
        else
        {
            if(airplane.Reward > 0)
            {
                moneyDeltaTime += Time.deltaTime;
                if(moneyDeltaTime >= 1)
                {
                    // Reset to 0 rather than reduced by 1, so each frame's overshoot past one
                    // second is dropped.
                    moneyDeltaTime = 0;

                    int seatsCount = 0;

                    if(airplane.seatsCount > 0)
                    {
                        seatsCount = airplane.seatsCount;
                    }
                    else
                    {
                        seatsCount = 10;
                    }

                    airplane.Reward -= Mathf.CeilToInt(seatsCount * DataManager.instance.LevelData.VariablesData.airplaneAfterTimeConst);
                }
            }
        }
    }

    /// <summary>
    /// Adds deltaTime × hangarTimerSpeed to the time until it would reach AirplaneTime. At that
    /// point it clamps to full, flags the move out of the hangar and turns itself off, so Update
    /// returns to TimerLogic. For example, speed 2 over a 0.5 s frame adds 1.
    /// </summary>
    void HangarTimer()
    {
        float value = Time.deltaTime * airplane.hangarTimerSpeed;
        if(value + airplane.CurrentTime < airplane.AirplaneTime)
        {
            airplane.CurrentTime += value;
        }
        else
        {
            airplane.CurrentTime = airplane.AirplaneTime;
            isMovingFromHangar = true;
            hangarTimer = false;
        }
    }

    void SelectRingColor()
    {
        // Hue runs from 0 (red) at no time left to 0.34 (green) at MaxTimer; Mathf.Lerp clamps the
        // ratio to 0–1. Half the time left gives hue 0.17, a yellow.
        airplane.selectRing.spriteRenderer.color = Color.HSVToRGB(Mathf.Lerp(0, 0.34f, airplane.CurrentTime / airplane.MaxTimer), 1, 1);
    }

    void CheckAllOutDone()
    {
    }

    /// <summary>
    /// Waits fuelUnitTick seconds, then removes one unit, and stops once fuel is 1 or less. For
    /// example, fuel 4 takes three ticks and ends at 1. Clearing the handle at the end tells
    /// StartFuelCoroutine nothing is running.
    /// </summary>
    public System.Collections.IEnumerator Fuel()
    {
        while(airplane.currentFuel > 1)
        {
            yield return new WaitForSeconds(airplane.fuelUnitTick);
            airplane.currentFuel--;
        }

        fuelCoroutine = null;
    }
}
