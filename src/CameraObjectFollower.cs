/*
 * Moves the main camera around one airplane: it can trail the airplane, or glide to a preset gate
 * view or runway view. The public setters only raise flags. Update reads those flags each frame
 * and acts on them. The gate and runway views are played by the MoveCamera coroutine, which blends
 * position, rotation and orthographic size from the camera's current state to the preset values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraObjectFollower : MonoBehaviour
{
    public static CameraObjectFollower instance = null;

    /// <summary>
    /// Request flags written by the public setters and read by Update; a show flag is cleared as
    /// soon as its transition starts, so each request starts one transition.
    /// </summary>
    private bool haveToFollow = false, haveToShowGate = false, haveToShowRunway = false;
    private GameObject FObject;
    private Transform FObjectStartPos;

    private enum CamTarget { gate, runway };
    public Vector3 DefaultFinalCamPosGate = new Vector3(-72, 32.7f, -10);
    public Quaternion DefaultFinalCamRotGate = Quaternion.Euler(39.993f, 16.98f, -3.36f);
    public float DefaultFinalCamSizeGate = 10;

    public Vector3 DefaultFinalCamPosRunway = new Vector3(-84, 32.7f, -4.79f);
    public Quaternion DefaultFinalCamRotRunway = Quaternion.Euler(39.993f, 16.98f, -3.36f);
    public float DefaultFinalCamSizeRunway = 23.5f;

    void Awake()
    {
        InitInstance(); 
    }

    private void Update()
    {
        if (FObject != null)
        {
            // An airplane waiting for a gate ends trailing and queues the gate view, which the
            // branch below starts in this same frame.
            if(FObject.GetComponent<Airplane>().airplaneState == AirplanesManager.AirplaneState.WaitForGate)
            {
                SetFollowOff();
                haveToShowGate = true;
            }

            if (haveToFollow)
            {
                // Trailing stops on a finger drag, a mouse press, or once the airplane taxis or
                // lands; dropping FObject means nothing more happens for that airplane.
                if ((Input.touchCount > 0 &&
                    Input.GetTouch(0).phase == TouchPhase.Moved) || 
                    FObject.GetComponent<Airplane>().airplaneState == AirplanesManager.AirplaneState.Taxi ||
                    FObject.GetComponent<Airplane>().airplaneState == AirplanesManager.AirplaneState.Landing ||
                    Input.GetMouseButtonDown(0))
                {
                    SetFollowOff();
                    FObject = null;
                }
                //Follow the aiplane
                else
                {
                    // Rotation is kept and the camera is placed 50 units back along its own view
                    // direction from the airplane, so the airplane stays centred.
                    Camera.main.transform.position = FObject.transform.position - (Camera.main.transform.forward * 50);
                }
            }
            else if (haveToShowGate)
            {
                StartCoroutine(MoveCamera(CamTarget.gate));

                haveToShowGate = false;
                FObject = null;
            }
        }

        // Checked outside the FObject test because SetGameObject clears FObject when it requests
        // the runway view.
        if (haveToShowRunway)
        {
           StartCoroutine(MoveCamera(CamTarget.runway));
           haveToShowRunway = false;
        }
    }

    IEnumerator MoveCamera(CamTarget target)
    {
        float transitionDuration = 0.5f;
        float t = 0f;
        Vector3 actualPos = Camera.main.transform.position;
        Vector3 endingPos = Vector3.zero;
        if(target == CamTarget.gate)
        {
            endingPos = DefaultFinalCamPosGate;
        }
        else if(target == CamTarget.runway)
        {
            endingPos = DefaultFinalCamPosRunway;
        }
        Quaternion actualRot = Camera.main.transform.rotation;
        Quaternion endingRot = Quaternion.identity;
        if (target == CamTarget.gate)
        {
            endingRot = DefaultFinalCamRotGate;
        }
        else if(target == CamTarget.runway)
        {
            endingRot = DefaultFinalCamRotRunway;
        }
        float actualSize = Camera.main.orthographicSize;
        float endingSize = 0f;
        if (target == CamTarget.gate)
        {
            endingSize = DefaultFinalCamSizeGate;
        }
        else if(target == CamTarget.runway)
        {
            endingSize = DefaultFinalCamSizeRunway;
        }

        // t advances by real frame time over 0.5 s, so the move also plays while Time.timeScale is
        // 0; with 0.1 s frames it takes 5 steps. Lerp, Slerp and SmoothStep clamp t, so the last
        // step lands exactly on the preset even when t passes 1.
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime / transitionDuration;

            //Camera position transition
            Camera.main.transform.position = Vector3.Lerp(actualPos, endingPos, t);

            //Camera rotation transition
            Camera.main.transform.rotation = Quaternion.Slerp(actualRot, endingRot, t);

            //Camera size transition
            Camera.main.orthographicSize = Mathf.SmoothStep(actualSize, endingSize, t);

            yield return 0;
        }
    }

    public void SetGameObject(GameObject airplane, Transform startPos)
    {
        FObject = airplane;
        FObjectStartPos = startPos;
        Debug.Log(FObject.GetComponent<Airplane>().airplaneState);
        // A taxiing or landing airplane is not kept; the runway view is requested instead.
        if (FObject.GetComponent<Airplane>().airplaneState == AirplanesManager.AirplaneState.Taxi || FObject.GetComponent<Airplane>().airplaneState == AirplanesManager.AirplaneState.Landing)
        {
            FObject = null;
            haveToShowRunway = true;
        }
    }

    public void SetFollowOn()
    {
        haveToFollow = true;
    }

    public void SetFollowOff()
    {
        haveToFollow = false;
    }
    
    public void ShowRunway()
    {
        haveToShowRunway = true;
    }


    void InitInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            // A second copy destroys its whole GameObject, so the first instance stays in use.
            Destroy(gameObject);
        }
    }
}
