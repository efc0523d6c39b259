/*
 * Moves the main camera to follow a chosen object, or glides it to fixed gate and runway views.
 * Assigning FollowingObject turns following on and makes LateUpdate start a zoom-in transition
 * toward the object. When that transition ends, LateUpdate pins the camera to the object every
 * frame, until a drag or a press outside the UI clears the object. The Focus methods clear
 * following and start a fixed-view transition. Both kinds of transition go through
 * StartMoveCameraCoroutine, which stops the running one first so that only one transition drives
 * the camera.
 */
using System.Collections;
using UnityEngine;
using SyvoTra;

public class CameraTargetFollower : MonoBehaviour
{
    public static CameraTargetFollower instance = null;
    [System.NonSerialized]
    public MobileTouchCamera MTC;

    private bool followObject = false;
    private GameObject followingObject;
    private Coroutine moveCoroutine = null;
    /// <summary>
    /// startAnimation asks LateUpdate to launch the zoom-in once; animationEnded tells it the
    /// camera may now be pinned to the object.
    /// </summary>
    private bool startAnimation = false;
    private bool animationEnded = false;
    public float airplaneAnimationZoom = 5;
    [System.NonSerialized]
    public bool canInterruptCamera = true;

    private float transitionDuration = 0.5f;

    #region Properties

    public GameObject FollowingObject
    {
        get
        {
            return followingObject;
        }
        set
        {
            followingObject = value;
            // Assigning an object resets both animation flags so each new object gets its own
            // zoom-in; assigning null only stops following.
            if(followingObject == null)
            {
                FollowObject = false;
            }
            else
            {
                FollowObject = true;
                startAnimation = true;
                animationEnded = false;
            }
        }
    }

    public bool FollowObject
    {
        get
        {
            return followObject;
        }
        set
        {
            followObject = value;
        }
    } 

    #endregion

    private void Awake()
    {
        InitInstance();
        MTC = GetComponent<MobileTouchCamera>();
    }

    // Update is called once per frame
    void LateUpdate ()
    {
	    // Runs in LateUpdate so the camera uses the object's position after this frame's Update
	    // calls have moved it.
	    if(followObject && followingObject != null)
        {
            // A finger drag, or a mouse press not over an EventSystem UI element, hands control
            // back to the user.
            if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) ||
                (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()))
            {
                FollowingObject = null;
            }
            else
            {
                if (startAnimation)
                {
                    startAnimation = false;
                    StartMoveCameraCoroutine(airplaneAnimationZoom, followingObject);
                }

                if (animationEnded)
                {
                    // Same placement as the transition's end point: 50 units back along the
                    // camera's forward direction, with rotation unchanged.
                    Camera.main.transform.position = followingObject.transform.position - (Camera.main.transform.forward * 50);
                }
            }
        }
	}

    #region Interaction Methods
    public void FocusOnGate()
    {
        // The Vector2 gives ground x and z, and MoveCamera fixes the height at 30, so this goes to
        // (-63.3, 30, -8) with Euler angles (40, 15, -4) and size 6.
        SetCameraTransform(new Vector2(-63.3f, -8.0f), new Vector3(40, 15, -4), 6f);
    }

    public void FocusOnGateForTaxi()
    {
        SetCameraTransform(new Vector2(-71.5f, -1.5f), new Vector3(40, 15, -4), 12f);
    }

    public void FocusOnRunway()
    {
        SetCameraTransform(new Vector2(-105.5f, 7.5f), new Vector3(40, 15, -3.5f), 20f);
    } 

    public void SetCameraTransform(Vector2 pos, Vector3 rot, float size)
    {
        // Clearing the object first stops LateUpdate from pulling the camera back to it during the
        // fixed-view move.
        FollowingObject = null;
        StartMoveCameraCoroutine(pos, rot, size);
    }
    #endregion

    #region Init
    void InitInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    } 
    #endregion

    #region Coroutine Callers
    public void StartMoveCameraCoroutine(float size, GameObject o)
    {
        if(moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        moveCoroutine = StartCoroutine(MoveCamera(size, o));
    }

    void StartMoveCameraCoroutine(Vector2 pos, Vector3 rot, float size)
    {
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }
        moveCoroutine = StartCoroutine(MoveCamera(pos, rot, size));
    }
    #endregion

    #region Coroutines

    IEnumerator MoveCamera(float size, GameObject target)
    {
        float t = 0f;
        Vector3 actualPos = Camera.main.transform.position;
        float actualSize = Camera.main.orthographicSize;
        float endingSize = size;

        while (t < 1f)
        {
            // An interrupted transition still falls through to set animationEnded; after that,
            // LateUpdate pins the camera unless the same input has already cleared the object.
            if (canInterruptCamera && ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) || (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())))
            {
                break;
            }
            t += Time.unscaledDeltaTime / transitionDuration;

            // The end point is recomputed at every step from the moving target, so the blend
            // chases the target rather than a fixed spot.
            Vector3 currentPos = target.transform.position - (Camera.main.transform.forward * 50);
            //Camera position transition
            Camera.main.transform.position = Vector3.Lerp(actualPos, currentPos, t);

            //Camera size transition
            Camera.main.orthographicSize = Mathf.SmoothStep(actualSize, endingSize, t);
            
            yield return new WaitForEndOfFrame();
        }
        animationEnded = true;
    }

    IEnumerator MoveCamera(Vector2 pos, Vector3 rot, float size)
    {
        float t = 0f;
        Vector3 actualPos = Camera.main.transform.position;
        Vector3 endingPos = new Vector3(pos.x, 30, pos.y);

        Quaternion actualRot = Camera.main.transform.rotation;
        Quaternion endingRot = Quaternion.Euler(rot);
        float actualSize = Camera.main.orthographicSize;
        float endingSize = size;

        while (t < 1f)
        {
            if (canInterruptCamera && ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) || (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())))
            {
                break;
            }

            t += Time.unscaledDeltaTime / transitionDuration;

            //Camera position transition
            Camera.main.transform.position = Vector3.Lerp(actualPos, endingPos, t);

            //Camera rotation transition
            Camera.main.transform.rotation = Quaternion.Slerp(actualRot, endingRot, t);

            //Camera size transition
            Camera.main.orthographicSize = Mathf.SmoothStep(actualSize, endingSize, t);

            // Called after every step, since position, rotation and size all change during the
            // move.
            MTC.ResetCameraBoundaries();

            yield return new WaitForEndOfFrame();
        }
    } 
    #endregion
}
