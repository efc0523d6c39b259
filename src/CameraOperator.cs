using UnityEngine;
using System.Collections;
using SyvoTra;

//Tato třída zajíšťuje správnou aplikaci pohybu kamery
//V podstatě je jen rozhodovací (která z kamer bude aplikována) 

public class CameraOperator : MonoBehaviour
{
    public enum CameraType { nothing, Eagle, Game }
    public CameraType CamType = CameraType.Eagle;

    public static CameraOperator instance;

    [HideInInspector] public EagleCamera     EagleCamera;
    [HideInInspector] public MobileTouchCamera     GameCamera;
    [HideInInspector] public TouchInputController     GameCameraTIC;
    
    void Awake()
    {
       if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

       EagleCamera = GetComponent<EagleCamera>();
       GameCamera = GetComponent<MobileTouchCamera>();
       GameCameraTIC = GetComponent<TouchInputController>();
    }

    // Update is called once per frame
    void Update ()
    {
       
    }
    
    #region Camera Mode Changing
    public void ChangeCameraTo(CameraType cm = CameraType.nothing, Transform target = null)
    {
        if (cm == CameraType.nothing)                                   //pokud neni urcena kamera, bude se switchovat
        {
            if (CamType == CameraType.Eagle)                           //pokud je současna kamera eagle kamera, bude nastavena game kamera
                cm = CameraType.Game;                                       //kody priradi na hodnotu dane promenne
            else if (CamType == CameraType.Game)                            //pokud je současna kamera 3D kamera, bude nastavena eage kamera
                cm = CameraType.Eagle;
        }
        if (cm == CameraType.Eagle)                                         //nastavení eagle kamery
        {
            GameCameraTIC.enabled = false;                              
            GameCamera.enabled = false;                                 //vypnuti Game skriptu
            EagleCamera.enabled = true;                                 //zapnuti EAGLE skriptu

            if (target)
                EagleCamera.Target = target;                            //priřazení targetu skriptu
            else
            {
                Debug.LogWarning("target variable is empty, may has to be changed manually");      //pokud  se pri volani metody target nezadá, je nutné target přiřadit ručně v EagleCamera.Target
            }

            CamType = CameraType.Eagle;                                 //přiřazení proměnné typu kamery pro další cyklus
        }
        else if (cm == CameraType.Game)                                     //nastavení game kamery
        {
            GameCameraTIC.enabled = true;                               //příslušné zapnuti a vypnutí kamer
            GameCamera.enabled = true;
            EagleCamera.enabled = false;

            CamType = CameraType.Game;
        }
    }

    public void SwitchCameras()
    {
        if (CamType == CameraType.Game)
        {
            GameCameraTIC.enabled = false;                               
            GameCamera.enabled = false;                                 
            EagleCamera.enabled = true;                   

            CamType = CameraType.Eagle;
        }
        else if (CamType == CameraType.Eagle)
        {
            GameCameraTIC.enabled = true;                               
            GameCamera.enabled = true;
            EagleCamera.enabled = false;

            CamType = CameraType.Game;
        }
    }
    #endregion

    public IEnumerator MobileCameraTiltTransition()
    {
        float changedTiltAngle = GameCamera.TiltAngleMax;
        Vector3 camForwardOnPlane = Vector3.Cross(Vector3.up, transform.right);
        float currTiltAngle = Vector3.Angle(camForwardOnPlane, -transform.forward);

        float step = (currTiltAngle - changedTiltAngle) * Time.unscaledDeltaTime / 0.2f;

        Debug.Log(step);
        while (Mathf.Abs(Vector3.Angle(Vector3.Cross(Vector3.up, transform.right), -transform.forward) - changedTiltAngle) > Mathf.Abs(step))
        {
            transform.RotateAround(EagleCamera.RotCenter, -transform.right, step);
            yield return 0;
        }
        transform.RotateAround(EagleCamera.RotCenter, -transform.right, Vector3.Angle(Vector3.Cross(Vector3.up, transform.right), -transform.forward) - changedTiltAngle);
    }
}
