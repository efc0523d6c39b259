/*
 * Orbits the camera around a pivot point. It spins automatically about the vertical axis, lets the
 * user spin it by dragging in a circle around the screen centre, and zooms by changing the
 * orthographic size, optionally tilting to match. Setting Target, or enabling the component, moves
 * the pivot to the target, aims at it and plays a size transition out to MaxZoom. Each LateUpdate
 * clears the state flags and applies rotation; it applies zoom only when nothing rotated that
 * frame. SetZoom keeps zoomPerc in step with the size so AutoTilt can read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EagleCamera : MonoBehaviour
{
    public bool EnableUserRotation;
    [Tooltip("Camera will rotate automatically around target")]
    public bool EnableAutoRotation;
    [Tooltip("Camera will stop rotate automatically after user interaction")]
    public bool AutoRotationInterruption = true;
    public bool EnableZoom;
    public bool EnableTiltingWhileZooming;
    public bool EnableMoving;

    public float MaxZoom = 45;
    public float MinZoom = 5;

    public float MaxTilt = 80;
    public float MinTilt = 45;

    public Vector2 UpperRightCornerBoundary;
    public Vector2 LowerLeftCornerBoundary;

    public Vector3 RotCenter = Vector3.zero;
    
    #region private variables 

    //Target
    private Transform target;
    /// <summary>
    /// Last chosen spin direction, +1 or -1; auto rotation keeps spinning the way the user last
    /// dragged.
    /// </summary>
    private int     RotDir = 1;

    //zoom,tilt
    private Vector3 rotLastMousePos;
    private float   zoomPerc;
    private float   LastTouchZoomDist;

    //Checkers
    private bool zooming, rotating, tilting;

    private Camera Cam;

    #endregion

    #region public bool properties

    public Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
            RotCenterChanged();
        }
    }

    public bool     Zooming
    {
        get { return zooming; }
    }

    public bool     Rotating
    {
        get { return rotating; }
    }

    public bool     Tilting
    {
        get { return tilting; }
    }



    #endregion

    #region standard 

    private void Awake()
    {
            Cam = GetComponent<Camera>();
    }

    void        OnEnable()
    {
        // Awake has already set Cam, so RotCenterChanged can read its size here.
        transform.localPosition = new Vector3(0, 100, 0);
        RotCenterChanged();
    }

    void        LateUpdate ()
    {
        rotating = false;
        zooming = false;
        tilting = false;

        if (Input.touchSupported)
        {
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                rotLastMousePos = new Vector3(touch.position.x, touch.position.y, 0);
            }
            else if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    LastTouchZoomDist = 0;
                }
            }

            // Auto rotation runs when no finger is down, or at all times when
            // AutoRotationInterruption is off; otherwise one finger gives user rotation.
            if (Input.touchCount < 1 && EnableAutoRotation || (EnableAutoRotation && !AutoRotationInterruption) )
            {
                Rotate(RotCenter, Vector3.up, RotDir, 1.0f);
            }
            else if (EnableUserRotation && Input.touchCount == 1)
            {
                UserRotationMobile();
            }

            // Zoom is skipped in any frame that rotated, so one gesture cannot both spin and zoom.
            if (!rotating && EnableZoom)
            {
                TouchZoom();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
                rotLastMousePos = Input.mousePosition;

            if (!Input.GetKey(KeyCode.Mouse0) && EnableAutoRotation || (EnableAutoRotation && !AutoRotationInterruption))
            {
                Rotate(RotCenter, Vector3.up, RotDir, 1.0f);
            }
            else if (EnableUserRotation && Input.GetKey(KeyCode.Mouse0))
            {
                UserRotationMouse();
            }

            if (!rotating && EnableZoom)
            {
                if (Input.mouseScrollDelta.y != 0)
                {
                    MouseZoom();
                }
            }
        }
    }

    #endregion

    #region Target management

    void        RotCenterChanged()
    {
        if (target != null)
        {
            RotCenter = target.position;
            transform.LookAt(RotCenter);
            var zoom = MaxZoom;
            // The transition starts from MaxZoom unless the current size is at or below MinZoom,
            // in which case it starts from the current size.
            if(Cam.orthographicSize <= MinZoom && Cam.orthographicSize <= MaxZoom)
            {
                zoom = Cam.orthographicSize;
            }
            StartCoroutine(SizeTransition(zoom));
        }
    }

    #endregion

    #region mouse and touch processing

    void        UserRotationMouse()
    {
        Vector3     mouseDelta = rotLastMousePos - Input.mousePosition;
        Vector3     toLastMouse = rotLastMousePos - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Vector3     toMouse = Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Vector3     _perpendic = new Vector3(toMouse.y, -toMouse.x, 0);
        // The dot of the perpendicular with the previous vector is the 2D cross product, and its
        // sign gives the drag direction around the screen centre. Previous (100,0) and now (0,100)
        // give perpendicular (100,0) and dot 10000, so RotDir becomes 1. A zero dot keeps the old
        // direction.
        float       _dot = Vector3.Dot(_perpendic, toLastMouse);
       
        if (_dot > 0)
            RotDir = 1;
        else if (_dot < 0)
            RotDir = -1;
        

        Rotate(RotCenter, Vector3.up, RotDir, mouseDelta.magnitude * 2);

        rotLastMousePos = Input.mousePosition;
        rotating = true;
    }


    void        UserRotationMobile()
    {
        Touch touch = Input.GetTouch(0);
        Vector3 mousePosition = new Vector3(touch.position.x, touch.position.y, 0);
        Vector3 mouseDelta = new Vector3(touch.deltaPosition.x, touch.deltaPosition.y,0);
        Vector3     _mousePrev = mousePosition - mouseDelta - new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Vector3     _mouse = mousePosition - new Vector3(Screen.width / 2, Screen.height / 2, 0);

        Vector3     _perpendic = new Vector3(_mouse.y, -_mouse.x, 0);
        float       _dot = Vector3.Dot(_perpendic, _mousePrev);

        if (_dot > 0)
            RotDir = 1;
        else if (_dot < 0)
            RotDir = -1;

        Rotate(RotCenter, Vector3.up, RotDir, mouseDelta.magnitude * 2);
        
        rotating = true;
    }

    void        Rotate(Vector3 target, Vector3 axis, float dir, float magnifier)
    {
        // Degrees per frame are dir × magnifier × 8 × frame time, so auto rotation (magnifier 1)
        // turns 8° per second. A 10-pixel drag at 0.02 s frames turns 10×2×8×0.02 = 3.2°.
        var       deltaAngle = dir * magnifier * 8f * Time.unscaledDeltaTime;
        RotateAround(target, axis, deltaAngle: deltaAngle);
    }

    void        MouseZoom(float newZoom = 0, bool ManualChange = false)
    {
        bool    inRange = true;

        // A zero newZoom means the size is taken from the scroll wheel; one notch at 0.02 s frames
        // adds 1×10×8×0.02 = 1.6, so scrolling up widens the view.
        if (newZoom == 0)
            newZoom = Cam.orthographicSize + (Input.mouseScrollDelta.y * 10) * 8f  * Time.unscaledDeltaTime; 
        
        // A limit is clamped only when the scroll pushes further past it; scrolling back from
        // beyond a limit is applied as computed.
        if (newZoom <= MinZoom)
        {
            if(Input.mouseScrollDelta.y < 0)
            {
                inRange = false;
                SetZoom(MinZoom);
            }
        }
        if (newZoom >= MaxZoom)
        {
            if(Input.mouseScrollDelta.y > 0)
            {
                inRange = false;
                SetZoom(MaxZoom);
            }
        }
        if (inRange)
        {
            zooming = true;
            SetZoom(newZoom);
        }


        if (Input.mouseScrollDelta.y != 0 || ManualChange)
        {
            if (EnableTiltingWhileZooming)
            {
                AutoTilt();
            }
        }
    }

    void        TouchZoom(float newZoom = 0, bool ManualChange = false)
    {
        if (Input.touchCount == 2)
        {
            bool    inRange = true;
            if (newZoom == 0)
            {
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Positive when the fingers move closer; going from 200 to 190 pixels apart adds
                // 10×8 = 80 to the size, which the checks below then cap at MaxZoom.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                newZoom = Cam.orthographicSize + (deltaMagnitudeDiff * 8f);
            }

            if (newZoom < MinZoom)
            {
                inRange = false;
                SetZoom(MinZoom);
            }

            if (newZoom > MaxZoom)
            {
                inRange = false;
                SetZoom(MaxZoom);
            }

            if (inRange)
            {
                zooming = true;
                SetZoom(newZoom);
            }

            // LateUpdate passes ManualChange as false, so touch zoom never tilts from there.
            if (ManualChange && EnableTiltingWhileZooming)
            {
                AutoTilt();
            }
        }
    }

    #endregion

    #region camera effects

    private     void        AutoTilt()
    {
        // Maps the zoom percentage onto MinTilt–MaxTilt; with the defaults, 50% gives 35/100×50+45
        // = 62.5°.
        var tiltAngle = ((MaxTilt - MinTilt) / 100) * GetZoomPerc() + MinTilt;
        var rotAxis = -transform.right;

        // The angle between the horizontal backward direction and the reversed view direction is
        // the camera's downward pitch; RotateAround then turns by current minus wanted.
        var camForwardOnPlane = Vector3.Cross(Vector3.up, transform.right);
        var currTiltAngle = Vector3.Angle(camForwardOnPlane, -transform.forward);

        //TILT CALCULATION
        RotateAround(RotCenter, rotAxis, currTiltAngle, tiltAngle);
    }

    private     IEnumerator SizeTransition(float startZoom)
    {
        Debug.Log(startZoom);
        // At or beyond MaxZoom already, it jumps there, tilts once and finishes.
        if (startZoom >= MaxZoom)
        {
            SetZoom(MaxZoom);
            AutoTilt();
            yield break;
        }

        // The step is fixed from the first frame's time so that the climb takes about 0.2 s; from
        // 5 to 45 at 0.02 s frames that is 4 per frame, or 10 frames.
        var step = (MaxZoom - startZoom) / 0.2f * Time.unscaledDeltaTime;

        while (Cam.orthographicSize + step < MaxZoom)
        {
            Debug.Log((Cam.orthographicSize + step));
            SetZoom(Cam.orthographicSize + step);
            AutoTilt();
            yield return 0;
        }
        // Set directly rather than through SetZoom, so zoomPerc keeps the value from the last loop
        // step.
        Cam.orthographicSize = MaxZoom;
        yield return null;
    }
    #endregion

    #region Methods

    /// <summary>
    /// The angle is chosen in order: a nonzero deltaAngle is used as is; otherwise a zero toAngle
    /// gives toAngle − fromAngle; otherwise it is fromAngle − toAngle, which AutoTilt uses.
    /// </summary>
    void        RotateAround(Vector3 _point, Vector3 _axis, float fromAngle = 0, float toAngle = 0 , float deltaAngle = 0)
    {
        float rotAngle;
        if (deltaAngle != 0)
        {
            rotAngle = deltaAngle;
        }
        else if (toAngle == 0)
        {
            rotAngle = toAngle - fromAngle;
        }
        else
        {
            rotAngle = fromAngle - toAngle ;
        }
        transform.RotateAround(_point, _axis, rotAngle);
    }

    /// <summary>
    /// NaN stands for no argument. Given a size, it returns that size's percentage of the range, so
    /// 25 in 5–45 gives 50; without one it returns the stored zoomPerc.
    /// </summary>
    float        GetZoomPerc(float zoom = float.NaN)
    {
        if(!float.IsNaN(zoom))
        {
            return (zoom - MinZoom) / (MaxZoom - MinZoom) * 100;
        }
        else
        {
            return zoomPerc;
        }
    }

    void        SetZoom(float zoom)
    {
        zoomPerc = GetZoomPerc(zoom);
               
        Cam.orthographicSize = zoom;
    }

    #endregion



}
