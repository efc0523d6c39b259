/*
 * Level script for a two-stage finale. Stage 1 runs a countdown on a progress bar. Stage 2 starts
 * when the timer ends or when AirplanesCount drops to zero: it clears other airplanes, spawns one
 * scripted airplane on the first runway and swaps the music. After that airplane's pilots (and on
 * level 9, five elves) come out and have all gone inactive, the camera is locked and input is
 * disabled, a flag or Christmas-tree sequence plays, and the level ends. On level 6 a separate
 * coroutine sends terminal passengers to a waving point.
 */
using System.Collections;
using System.Collections.Generic;
using UI.Canvas.GameUI;
using UI.Modals;
using UnityEngine;
using Light = UnityEngine.Light;

public class ScriptingLevel04 : LevelScripting
{

	/// <summary>
	/// Countdown length in seconds. IE_Timer decrements this field, so while it runs the field
	/// holds the remaining time.
	/// </summary>
	public int timerSeconds = 900;
	public AudioClip[] playlist;
	/// <summary>
	/// Remaining airplanes; set it through AirplanesCount so that reaching zero can trigger stage
	/// 2.
	/// </summary>
	public int airplanesCount = 8;
	public ParticleSystem flagsPuff;
	public new Light light;
	public GameObject occupWrapper;
	public UnityEngine.UI.Image occupProgress;
	public Transform stopPoint;

	public StateList airplaneStateList;
	public WavesData.ld_AirplaneSetup airplaneSetup;
	/// <summary>
	/// Set when stage 2 begins; it is not serialized, so it starts false in play.
	/// </summary>
	[System.NonSerialized]
	public bool stopAllAirplaneActions;

	/// <summary>
	/// X and Y are compared with the main camera's world X and Z to tell when the camera has
	/// arrived.
	/// </summary>
	public Vector2 flagsCameraPos = new Vector2(-100.5f, -10.5f);
	public Vector3 flagsCameraRot = new Vector3(24, 50, 0);
	public int flagsCameraSize = 2;

    public Material flagMaterial;
    public Renderer[] flags;
    public GameObject ChristmasTree;
    public Transform charactersPoint;

    private bool stage1Running = false;
	private bool stage2Running = false;
    private Airplane airplane;
    private Coroutine timerCoroutine;

    private System.Collections.Generic.List<_CharacterController> characters = new System.Collections.Generic.List<_CharacterController>();
    /// <summary>
    /// Passengers that IE_Terminal still has to send out.
    /// </summary>
    private int charactersCount = 40;

    public int AirplanesCount
    {
		get { return airplanesCount; }
		set
        {
			airplanesCount = value;

			// Any value of zero or below starts stage 2, but only once, since StartStage2 also
			// guards itself.
			if (airplanesCount <= 0 && !stage2Running)
				StartStage2();
		}
	}

	private void Start()
	{
        // Only level 6 starts the terminal passenger flow here.
        if (GameManager.instance.IsLevel(6))
            StartCoroutine(IE_Terminal());
    }

    public void StartStage1()
    {
        // The guard keeps repeated calls from starting a second timer.
        if (!stage1Running)
        {
            stage1Running = true;

            StartTimer();
        }
    }

    public void StartStage2()
    {
        if (!stage2Running)
        {
            stage2Running = true;
            // Raised before the airport is cleared of airplanes.
            stopAllAirplaneActions = true;
            // Stops the countdown when stage 2 came from the airplane count, and empties the bar.
            SetTimerToZero();

            // The light fade runs only on level 4.
            if (GameManager.instance.IsLevel(4))
                StartCoroutine(IE_Light());
            StartCoroutine(IE_SpawnAirplane());
            AudioManager.instance.Playlist = playlist;
        }
    }

    public void MoveFromExitToHP()
    {
        // Depends on SpawnAirplane having set airplane first.
        airplane.tow.agentController.SetDestination(stopPoint);
    }

    public void PersonsOut()
    {
        StartCoroutine(IE_PersonsOut());
    }

    private void SetTimerToZero()
    {
        // timerCoroutine is null if stage 1 never ran.
        if (timerCoroutine != null)
            StopCoroutine(timerCoroutine);
        occupProgress.fillAmount = 0;
    }

    private void StartTimer()
    {
        occupWrapper.gameObject.SetActive(true);
        timerCoroutine = StartCoroutine(IE_Timer());
    }

    private void SpawnAirplane()
    {
        CameraTargetFollower.instance.FocusOnRunway();
        // The state list must be assigned before StartFirstState, so the scripted airplane runs
        // this level's states.
        airplane = AirplanesManager.instance.InitAirplane(AirportManager.instance.runways[0], airplaneSetup, true, false);
        AirportManager.instance.obstaclesList.Add(airplane.obstacle);
        airplane.states = airplaneStateList.States;
        airplane.StartFirstState();
    }

    private IEnumerator IE_Light()
    {
        // time grows by a tenth of the unscaled frame time, so the fade takes about ten seconds
        // whatever the time scale. Lerp restarts from the current colour each frame, and at t of 1
        // or more it lands exactly on grey.
        Color32 toColor = new Color32(174, 174, 174, 255);
        var time = 0f;

        while (time < 1f)
        {
            time += Time.unscaledDeltaTime * 0.1f;
            light.color = Color.Lerp(light.color, toColor, time);
            yield return null;
        }

        yield return null;
    }

    private IEnumerator IE_Timer()
    {
        // maxValue keeps the starting count: with 900, one tick gives 899/900 ≈ 0.999, and at 0
        // the bar is empty and stage 2 starts.
        var maxValue = (float)timerSeconds;

        while (timerSeconds > 0)
        {
            yield return new WaitForSeconds(1f);
            occupProgress.fillAmount = --timerSeconds / maxValue;
        }

        StartStage2();
    }

    private IEnumerator IE_SpawnAirplane()
    {
        // A non-menu modal is closed first, while menu modals stay open.
        if (Modal.activeModal != null && !Modal.activeModal.menuModal)
            Modal.activeModal.CloseModal();

        // Waits until other airplanes are removed or gone, then one more second before spawning.
        yield return IE_DespawnAirplanes();
        yield return new WaitForSeconds(1f);
        SpawnAirplane();
    }

    private IEnumerator IE_PersonsOut()
    {
        // Pilots walk from the door to the arrivals point by way of its midpoint, one every 0.5 to
        // 1 seconds. Each is recorded in characters so that IE_EndOfLevel can wait for it.
        var source = airplane.door.transform;
        var target = AirportManager.instance.terminal.arrivalsPoint.transform;
        var midPoint = AirportManager.instance.terminal.arrivalsPoint.midPoint.transform;

        for (int i = 0; i < airplane.pilotsCount; i++)
        {
            var character = CharactersManager.instance.GetFreePilot(airplane.pilotType);
            airplane.SpawnCharacter(character, source, target, midPoint);
            airplane.MakeDoorPuff();

            characters.Add(character);

            yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        }

        // Level 9 also sends five elves the same way.
        if (GameManager.instance.IsLevel(9))
        {
            for (int i = 0; i < 5; i++)
            {
                var character = CharactersManager.instance.GenerateElves();
                airplane.SpawnCharacter(character, source, target, midPoint);
                airplane.MakeDoorPuff();

                characters.Add(character);

                yield return new WaitForSeconds(Random.Range(0.5f, 1f));
            }
        }
        StartCoroutine(IE_EndOfLevel());
    }

    private IEnumerator IE_Flags()
    {
        // Clears selections, blocks card activation and input, and locks the camera before the
        // sequence.
        InputManager.instance.enabled = false;

        if (Airplane.ActiveAirplane != null)
            Airplane.ActiveAirplane = null;

        if (VehicleController.ActiveVehicle != null)
            VehicleController.ActiveVehicle = null;

        UI.Cards.AirplaneCard.canActivateCards = false;

        CameraTargetFollower.instance.MTC.enabled = false;
        CameraTargetFollower.instance.canInterruptCamera = false;
        CameraTargetFollower.instance.SetCameraTransform(flagsCameraPos, flagsCameraRot, flagsCameraSize);

        // Checks once a second until the camera's X and Z equal the target.
        while (Camera.main.transform.position.x != flagsCameraPos.x || Camera.main.transform.position.z != flagsCameraPos.y)
            yield return new WaitForSeconds(1f);

        // Each flag gets one puff and the new material, one flag per second.
        for (int i = 0; i < flags.Length; i++)
        {
            flagsPuff.transform.position = flags[i].transform.position;
            flagsPuff.Emit(1);
            flags[i].material = flagMaterial;
            yield return new WaitForSeconds(1f);
        }

        GameManager.instance.EndOfLevel();
    }

    private IEnumerator IE_Tree()
    {
        InputManager.instance.enabled = false;

        if (Airplane.ActiveAirplane != null)
            Airplane.ActiveAirplane = null;

        if (VehicleController.ActiveVehicle != null)
            VehicleController.ActiveVehicle = null;

        UI.Cards.AirplaneCard.canActivateCards = false;

        CameraTargetFollower.instance.MTC.enabled = false;
        CameraTargetFollower.instance.canInterruptCamera = false;
        CameraTargetFollower.instance.SetCameraTransform(flagsCameraPos, flagsCameraRot, flagsCameraSize);

        while (Camera.main.transform.position.x != flagsCameraPos.x || Camera.main.transform.position.z != flagsCameraPos.y)
            yield return new WaitForSeconds(1f);

        // The tree appears, then three puffs rise at 0.2, 0.5 and 0.9 units above its position,
        // 0.3 seconds apart.
        ChristmasTree.SetActive(true);

        flagsPuff.Play();
        flagsPuff.transform.position = new Vector3(ChristmasTree.transform.position.x, ChristmasTree.transform.position.y + 0.2f, ChristmasTree.transform.position.z);
            flagsPuff.Emit(1);
        yield return new WaitForSeconds(0.3f);
        flagsPuff.Play();
        flagsPuff.transform.position = new Vector3(ChristmasTree.transform.position.x, ChristmasTree.transform.position.y + 0.5f, ChristmasTree.transform.position.z);
            flagsPuff.Emit(1);
        yield return new WaitForSeconds(0.3f);
        flagsPuff.Play();
        flagsPuff.transform.position = new Vector3(ChristmasTree.transform.position.x, ChristmasTree.transform.position.y + 0.9f, ChristmasTree.transform.position.z);
            flagsPuff.Emit(1);

        yield return new WaitForSeconds(1f);

        GameManager.instance.EndOfLevel();
    }

    private IEnumerator IE_EndOfLevel()
    {
        // Waits, checking once a second, until each recorded character is inactive; characters
        // that are already inactive are skipped.
        for (int i = 0; i < characters.Count; i++)
        {

            if (!characters[i].gameObject.activeSelf)
                continue;

            while (characters[i].gameObject.activeSelf)            
                yield return new WaitForSeconds(1f);
                
        }

        // yield return on a nested IEnumerator runs it to the end first; level 9 gets the tree and
        // every other level gets the flags.
        if (GameManager.instance.IsLevel(9)) 
            yield return IE_Tree();
        else
            yield return IE_Flags();
    }

    private IEnumerator IE_DespawnAirplanes()
    {
        // Wave spawning stops first, so no new airplanes arrive during the cleanup.
        WavesManager.instance.canSpawnAirplane = false;

        if (Airplane.ActiveAirplane != null)
            Airplane.ActiveAirplane = null;

        if (VehicleController.ActiveVehicle != null)
            VehicleController.ActiveVehicle = null;

        Airplane takeOffAirplane = null;
        List<Airplane> airplanesToDestroy = new List<Airplane>();

        // Loops over a snapshot, so the list can change while the loop yields.
        foreach (var airplane in AirportManager.instance.ActiveAirplanesList.ToArray())
        {
            // Airplanes that are taking off or moving to the runway are left to leave, and only
            // the last one found is kept. Airplanes in the Handle state are skipped entirely.
            if (airplane.airplaneState == AirplanesManager.AirplaneState.Takeoff ||
                airplane.airplaneState == AirplanesManager.AirplaneState.MoveFromStartToRunway)
            {
                takeOffAirplane = airplane;
            }
            else if (airplane.airplaneState != AirplanesManager.AirplaneState.Handle)
            {
                airplanesToDestroy.Add(airplane);
                AirportManager.instance.obstaclesList.Remove(airplane.obstacle);
                GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.DestroyCard(airplane.AirplaneCard);

                // Visible airplanes are hidden with a puff and their despawn coroutine is awaited,
                // one airplane at a time.
                if (airplane.model.activeSelf)
                {
                    airplane.model.SetActive(false);
                    airplane.MakePuffOnAirplaneLocation();

                    yield return airplane.DespawnCoroutine(false);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // Destruction happens after the loop, one airplane per frame.
        foreach (var item in airplanesToDestroy)
        {
            item.DestroyAirplane();
            yield return new WaitForEndOfFrame();
        }

        // Waits, checking once a second, until the departing airplane compares equal to null, so
        // the scripted airplane spawns after it.
        if (takeOffAirplane != null)
            while (takeOffAirplane != null)
                yield return new WaitForSeconds(1f);
    }

    private IEnumerator IE_Terminal()
    {
        // While the terminal has incoming capacity, each passenger uses one unit of current and
        // one of reserved capacity. The passenger starts at the departures point and walks to
        // charactersPoint to wave, with one sent every half second. With no capacity the loop
        // retries after two seconds.
        while (charactersCount > 0)
        {
            if (AirportManager.instance.terminal.CurrentIncomingCapacity > 0)
            {
                var character = CharactersManager.instance.GetFreePassenger();
                GeneralMethods.SetTransform(character.gameObject, AirportManager.instance.terminal.departuresPoint.transform);
                character.WalkAnimation(true);
                character.pathFollower.freezeOnIdle = false;
                character.SetDestination(charactersPoint, true, false, _CharacterController.Direction.Wave);
                AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Departures);
                AirportManager.instance.terminal.CurrentIncomingCapacity--;
                AirportManager.instance.terminal.ReservedIncomingCapacity--;
                charactersCount--;

                yield return new WaitForSeconds(.5f);
            }
            else
                yield return new WaitForSeconds(2f);
        }
    }
}
